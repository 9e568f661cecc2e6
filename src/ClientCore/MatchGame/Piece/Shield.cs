/*
 * Movable middle-layer obstacle with hit points, crushed alike by direct hits and by neighbour
 * matches. It redraws while hp remains and vanishes at zero.
 */
namespace ClientCore.MatchGame.Piece
{
    public class Shield : BaseObstacle
    {
        public Shield(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            name = "shield";
            layer = "middle";
            moveable = true;
            disappearTime = 0f;
            isObstacle = true;

            pieceColor = "shield";

            createSprite();
            setPosition(x, y);
            id = 221;
        }

        private void createSprite()
        {
            // The prefab name comes from pieceColor, which the constructor sets before calling
            // this.
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", pieceColor);
        }

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // At exactly zero hp, if not already crushing, the shield scales to zero and
            // onDisappear runs; any other hp just redraws.
            if (hp == 0 && !isCrushing)
            {
                isCrushing = true;
                LeanTween.scale(m_piece, new UnityEngine.Vector3(0, 0, 1), 0.01f);
                onDisappear();
            }
            else
            {
                refreshPiece();
            }
        }

        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }
    }
}
