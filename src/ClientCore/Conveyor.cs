using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// The belt under one conveyor cell (Grid.conveyorPiece): a straight or a corner piece, turned
    /// by the grid. ConveyorManager moves the pieces; the belt itself only shows and is never
    /// crushed.
    /// </summary>
    public class Conveyor : BasePiece
    {
        public bool isStraight;

        public Conveyor(int _x, int _y, bool straight)
        {
            x = _x;
            y = _y;
            hp = 1;
            name = "conveyor";
            pieceColor = "conveyor";
            layer = "conveyor";
            moveable = false;
            isStraight = straight;
            m_piece = EffectManager.playConveyorEffect(straight, Common.getPiecePosition(x, y));
            createPiece();

            CreateManager board = GridManager.Instance().createManager;
            Vector2 pos = new Vector2(x, y);
            if (board != null && spriteRender != null && !board._dicConveyor.ContainsKey(pos))
            {
                board._dicConveyor.Add(pos, spriteRender);
            }
        }

        public override void onCrush(string origin)
        {
        }
    }
}
