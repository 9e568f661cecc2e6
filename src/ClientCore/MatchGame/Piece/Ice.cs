namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// Ice under a piece, a bottom-layer obstacle with hp ("ice_2"). Each crush of the piece above
    /// it takes one hp; at hp 0 it melts. Bears under ice stay hidden until it has all gone.
    /// </summary>
    public class Ice : BaseObstacle
    {
        public Ice(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            name = "ice";
            layer = "bottom";
            moveable = false;
            id = 131;
            refreshPiece();
        }

        public override void createPiece()
        {
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "ice");
            base.createPiece();
        }

        public override void onCrush(string origin)
        {
            if (isCrushing)
            {
                return;
            }
            base.onCrush(origin);
            if (hp <= 0)
            {
                isCrushing = true;
                onDisappear();
                GridManager.Instance().hiddenManager.crushHiddens();
            }
            else
            {
                refreshPiece();
            }
        }
    }
}
