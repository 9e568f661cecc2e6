/*
 * Defines a movable chess piece on the middle layer that is spawned in its constructor. Its first
 * crush at hp 0 shrinks it and sends the crush origin plus Affect to its neighbours. Once the
 * crush effect ends, it removes itself, notifies its grid cell and creates jam there.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Chess : BaseObstacle
    {
        public Chess(int _x, int _y) : base(_x, _y, 1)
        {
            name = "chess";
            pieceColor = "chess";
            layer = "middle";
            moveable = true;

            setType(111);
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("chess", PREFAB_TYPE.PIECE, 1);
            _spriteRender = m_piece.GetComponent<SpriteRenderer>();
            setPosition(x, y);

            id = 111;
        }


        private void createJam()
        {
            getGrid().createJam();
        }

        /// <summary>
        /// The object already exists from the constructor, so nothing is created here.
        /// </summary>
        public override void createPiece()
        {

        }
        public override void playDisappearEffect()
        {
        }
        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            if (hp <= 0 && !isCrushing)
            {
                isCrushing = true;
                LeanTween.scale(m_piece, new Vector3(0f, 0f, 1f), 0.2f);
                EffectManager.playChessCrushEffect(Common.getPiecePosition(x, y), () =>
                {
                    onDisappear();
                    GridManager.Instance().m_grids[x, y].onPieceCrush(layer);
                    createJam();
                });
                // Sent right away, before the effect ends; for example, origin Special becomes
                // SpecialAffect.
                SendEvent.sendEventToNeighbors(x, y, origin + "Affect");
            }
        }
    }
}
