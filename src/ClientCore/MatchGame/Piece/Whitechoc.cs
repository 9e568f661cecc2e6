using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// White chocolate, a middle-layer obstacle of hp 1 or 2 ("whitechoc_1", "whitechoc_2"). The
    /// prefab's SpriteList holds one sprite per hp. A hit takes one hp (the chocolate shrinks a
    /// level) and tells ChocManager that white chocolate was hit this move, so it does not spread;
    /// at hp 0 it disappears. ChocManager spreads it and raises hp 1 pieces back to 2.
    /// </summary>
    public class Whitechoc : BaseObstacle
    {
        public Whitechoc(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            name = "whitechoc";
            layer = "middle";
            moveable = false;
            disappearTime = 0;
            id = 241;
            refreshPiece();
        }

        public override void createPiece()
        {
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "whitechoc");
            base.createPiece();
        }

        public override void onCrush(string origin)
        {
            if (isCrushing)
            {
                return;
            }
            base.onCrush(origin);
            GridManager.Instance().chocManager.haveWhiteChocCrushed = true;
            if (hp <= 0)
            {
                isCrushing = true;
                LeanTween.scale(m_piece, new Vector3(0f, 0f, 1f), 0.01f);
                EffectManager.playWhitechocDisappearEffect(Common.getPiecePosition(x, y), () =>
                {
                    onDisappear();
                });
            }
            else
            {
                refreshPiece();
                EffectManager.playWhitechocChangeEffect(Common.getPiecePosition(x, y), false, () => { });
            }
        }

        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }

        public override void onSpecialAffect()
        {
            onCrush(string.Empty);
        }

        /// <summary>
        /// Shows the sprite for the current hp and names the colour after it ("whitechoc_2").
        /// </summary>
        public override void refreshPiece()
        {
            if (hp <= 0 || m_piece == null)
            {
                return;
            }
            pieceColor = "whitechoc_" + hp;
            if (spriteList != null && spriteRender != null && spriteList.sprites.Length >= hp)
            {
                spriteRender.sprite = spriteList.sprites[hp - 1];
            }
        }
    }
}
