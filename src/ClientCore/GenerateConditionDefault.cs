/*
 * A default piece-generation condition for a grid that is always met and always sets up
 * successfully. GenerateElementPrototype creates a piece of the type that PieceDropManager chooses
 * for the grid, placed at the grid's coordinates.
 */
using UnityEngine;
namespace ClientCore
{
    public class GenerateConditionDefault : IGenerateCondition
    {
        public GenerateConditionDefault()
        {
        }
        public BasePiece GenerateElementPrototype(Grid grid)
        {
            string type = PieceDropManager.getDropPieceType(grid);
            return PieceCreater.createPieceByConfigName(type, grid.x, grid.y);
        }

        public int priority
        {
            get;
            set;
        }

        public bool IsConditionMet()
        {
            return true;
        }

        public void OnDestroy()
        {
        }

        public bool Setup()
        {
            return true;
        }
    }
}
