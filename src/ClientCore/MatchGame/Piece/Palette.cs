/*
 * Bottom-layer palette that never takes crush damage. When GoPalette is called, it recolours a
 * "normal" middle piece in its own cell to the palette colour.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// Bottom-layer colour source (prefab "red_palette" and so on); it ignores crushes.
    /// </summary>
    public class Palette : BaseObstacle
    {
        public Palette(string color, int _x, int _y) : base (_x, _y, 1)
        {
            name = "palette";
            layer = "bottom";
            moveable = false;
            pieceColor = color;
            // The prefab is built here in the constructor, and createPiece is left empty.
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", color + "_palette");
            setPosition(x, y);
        }

        public override void createPiece()
        {

        }

        public void GoPalette()
        {
            if (getGrid().middlePiece != null && getGrid().middlePiece.name == "normal")
            {
                getGrid().middlePiece.onColoring(pieceColor);
            }
        }
        
        public override void onCrush(string origin)
        {

        }
    }
}
