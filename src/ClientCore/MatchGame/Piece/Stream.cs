/*
 * Bottom-layer stream whose visual is the object returned by playStreamCreateEffect; it ignores
 * crushes.
 */
namespace ClientCore.MatchGame.Piece
{
    public class Stream : BaseObstacle
    {
        public Stream(int _x, int _y) : base(_x, _y, 1)
        {
            name = "stream";
            layer = "bottom";
            moveable = false;
            pieceColor = "stream";
            setPosition(x, y);
            id = 161;
        }

        public override void createPiece()
        {
            m_piece = EffectManager.playStreamCreateEffect(Common.getPiecePosition(x, y));
            base.createPiece();
        }

        public override void onCrush(string origin)
        {
        }
    }
}
