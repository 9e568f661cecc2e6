namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// Jam spread by a chess piece or a strawberry, in the cell's own jam layer. The first crush
    /// of the piece above it wipes it off (Grid.onPieceCrush).
    /// </summary>
    public class Jam : BaseObstacle
    {
        public Jam(int _x, int _y) : base(_x, _y, 1)
        {
            name = "jam";
            layer = "jam";
            moveable = false;
            pieceColor = "jam";
            id = 171;
            setPosition(x, y);
        }

        public override void createPiece()
        {
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "jam");
            base.createPiece();
        }

        public override void onCrush(string origin)
        {
            if (isCrushing)
            {
                return;
            }
            base.onCrush(origin);
            isCrushing = true;
            onDisappear();
        }
    }
}
