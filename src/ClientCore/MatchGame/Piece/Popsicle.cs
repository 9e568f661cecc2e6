/*
 * Under-layer obstacle with hit points whose prefab and pieceColor are chosen by hp at creation,
 * e.g. hp 2 gives "popsicle_2".
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    public class Popsicle : BaseObstacle
    {
        public Popsicle(int _x, int _y, int _hp) : base (_x, _y, _hp)
        {
            name = "popsicle";
            layer = "under";
            id = 361;
        }

        public override void createPiece()
        {
            pieceColor = "popsicle_" + hp;
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "popsicle_" + hp);
            setPosition(x, y);
        }
    }
}
