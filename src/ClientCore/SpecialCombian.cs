using System.Collections.Generic;
using ClientCore.MatchGame.Piece;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// The special combination of a swap: two specials swapped together, or a rainbow swapped with
    /// any piece, set off a combined effect even when no line is matched.
    /// </summary>
    public class SpecialCombian
    {
        /// <summary>
        /// Frames between turning the pieces of a colour into specials and setting them off.
        /// </summary>
        private const int CONVERT_FRAMES = 30;

        private BasePiece m_first;
        private BasePiece m_second;
        private bool m_haveSpecial;

        public BasePiece firstPiece
        {
            get { return m_first; }
        }

        public BasePiece secondPiece
        {
            get { return m_second; }
        }

        public void resetVars()
        {
            m_first = null;
            m_second = null;
            m_haveSpecial = false;
        }

        /// <summary>
        /// Reads the two swapped pieces; a rainbow is any piece whose colour is "bomb".
        /// </summary>
        public void getSpecialTypes(BasePiece first, BasePiece second)
        {
            resetVars();
            if (first == null || second == null)
            {
                return;
            }
            m_first = first;
            m_second = second;
            bool rainbow = first.pieceColor == "bomb" || second.pieceColor == "bomb";
            bool bothSpecial = Common.isStringASpecial(first.name) && Common.isStringASpecial(second.name);
            m_haveSpecial = rainbow || bothSpecial;
        }

        public bool haveSpecialInExchange()
        {
            return m_haveSpecial;
        }

        /// <summary>
        /// Sets off the combined effect of the two pieces: two rainbows crush the whole board, a
        /// rainbow and a coloured piece every piece of that colour, a rainbow and a bomb or fish turn
        /// the pieces of one colour into that special and set them off, and two other specials blast
        /// the 5x5 cells round the pair.
        /// </summary>
        public void goSpecialCrush()
        {
            if (m_first == null || m_second == null)
            {
                return;
            }
            GridManager manager = GridManager.Instance();
            BasePiece rainbow = m_first.pieceColor == "bomb" ? m_first : m_second;
            BasePiece other = rainbow == m_first ? m_second : m_first;
            int x = rainbow.x;
            int y = rainbow.y;
            bool haveStream = manager.m_grids[x, y].haveStream();
            if (rainbow.pieceColor != "bomb")
            {
                EffectManager.playDoubleWrappedEffect(Common.getPiecePosition(x, y));
                SendEvent.sendEventToRound(x, y, 2, "Bomb", string.Empty, haveStream);
            }
            else if (other.pieceColor == "bomb")
            {
                rainbow.noEffect = true;
                other.noEffect = true;
                manager.runningSpecialCount++;
                EffectManager.playDoubleBombEffect(Common.getPiecePosition(x, y), () =>
                {
                    manager.runningSpecialCount--;
                    SendEvent.sendEventToRound(x, y, Mathf.Max(manager.getLevelConfig().getColumn(), manager.getLevelConfig().getRow()), "Bomb", string.Empty, haveStream);
                });
            }
            else if (Common.isStringAColor(other.pieceColor))
            {
                ((Rainbow)rainbow).crushColor = other.pieceColor;
                rainbow.onCrush("Special");
            }
            else
            {
                turnColourInto(rainbow, other.name == "fish" ? "ToFish" : SendEvent.composeEventName("ToStriped"));
                other.onCrush("Special");
            }
            resetVars();
        }

        /// <summary>
        /// The plain pieces of a random colour become the special the event names; the rainbow goes
        /// and, a moment later, the new specials go off.
        /// </summary>
        private static void turnColourInto(BasePiece rainbow, string eventName)
        {
            GridManager manager = GridManager.Instance();
            string color = manager.pieceControl.getRandomType();
            List<Grid> grids = new List<Grid>();
            for (int i = 0; i < manager.getLevelConfig().getColumn(); i++)
            {
                for (int j = 0; j < manager.getLevelConfig().getRow(); j++)
                {
                    Grid grid = SendEvent.getGrid(new Vector2(i, j));
                    if (grid != null && grid.getHighestPiece() != null && grid.getHighestPiece().name == "normal" && grid.getHighestPiece().pieceColor == color)
                    {
                        SendEvent.sendEventToGrid(grid, eventName, string.Empty, color, false, 0);
                        grids.Add(grid);
                    }
                }
            }
            rainbow.noEffect = true;
            rainbow.onCrush("Special");
            manager.runningSpecialCount++;
            FrameScheduler.Instance().add(CONVERT_FRAMES, () =>
            {
                manager.runningSpecialCount--;
                for (int i = 0; i < grids.Count; i++)
                {
                    if (grids[i].getHighestPiece() != null)
                    {
                        SendEvent.sendEventToGrid(grids[i], "Bomb", string.Empty, color, false, 0);
                    }
                }
            });
        }
    }
}
