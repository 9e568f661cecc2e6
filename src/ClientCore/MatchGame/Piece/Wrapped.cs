using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// A coloured wrapped special ("red_wrapped"). Its first crush blasts the 3x3 cells around it
    /// and leaves it on the board; anti_crush_lock keeps further hits off it until, a moment later,
    /// it blasts a second time and disappears.
    /// </summary>
    public class Wrapped : NormalPiece
    {
        /// <summary>
        /// Frames between the two blasts.
        /// </summary>
        public const int SECOND_BLAST_FRAMES = 30;

        public bool anti_crush_lock = false;

        private int m_blasts = 0;

        public Wrapped(int _x, int _y, string color) : base(_x, _y, color)
        {
            name = "wrapped";
            specialScore = Constants.score_special_bomb;
            id = 30 + Type();
        }

        public override void onCrush(string origin)
        {
            if (anti_crush_lock || m_blasts >= 2)
            {
                return;
            }
            if (m_blasts == 0)
            {
                m_blasts = 1;
                isCrushing = true;
                anti_crush_lock = true;
                blast();
                // The board counts the wait as a running special, so it does not settle between
                // the blasts.
                GridManager.Instance().runningSpecialCount++;
                FrameScheduler.Instance().add(SECOND_BLAST_FRAMES, () =>
                {
                    GridManager.Instance().runningSpecialCount--;
                    anti_crush_lock = false;
                    if (m_piece != null)
                    {
                        onCrush("Special");
                    }
                });
                return;
            }

            m_blasts = 2;
            anti_crush_lock = true;
            blast();
            // The piece has been crushing since the first blast; it now leaves as a normal piece.
            isCrushing = false;
            base.onCrush(origin);
        }

        private void blast()
        {
            SendEvent.sendEventToRound(x, y, 1, "Wrapped", Common.getPieceColorByType(Type()), haveStream);
            EffectManager.playWrappedEffect(Common.getPiecePosition(x, y));
        }
    }
}
