using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// Makes the new pieces that drop in at the ports, through the level's generate conditions:
    /// the highest priority condition that is met and gives a piece wins.
    /// </summary>
    public class PieceGenerator
    {
        private List<IGenerateCondition> conditions;

        public PieceGenerator(List<IGenerateCondition> _conditions)
        {
            conditions = _conditions != null ? new List<IGenerateCondition>(_conditions) : new List<IGenerateCondition>();
        }

        /// <summary>
        /// Orders the conditions by priority, highest first, and drops those whose Setup fails.
        /// False when none is left.
        /// </summary>
        public bool Setup()
        {
            // A stable sort keeps the given order among equal priorities.
            List<IGenerateCondition> sorted = new List<IGenerateCondition>();
            for (int i = 0; i < conditions.Count; i++)
            {
                int at = sorted.Count;
                while (at > 0 && sorted[at - 1].priority < conditions[i].priority)
                {
                    at--;
                }
                sorted.Insert(at, conditions[i]);
            }
            conditions = new List<IGenerateCondition>();
            for (int i = 0; i < sorted.Count; i++)
            {
                if (sorted[i].Setup())
                {
                    conditions.Add(sorted[i]);
                }
            }
            return conditions.Count > 0;
        }

        /// <summary>
        /// The new piece for the port grid, or null when no condition gives one.
        /// </summary>
        public BasePiece GenerateElementPrototype(Grid grid)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                if (!conditions[i].IsConditionMet())
                {
                    continue;
                }
                BasePiece piece = conditions[i].GenerateElementPrototype(grid);
                if (piece != null)
                {
                    return piece;
                }
            }
            return null;
        }

        public void OnDestroy()
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                conditions[i].OnDestroy();
            }
            conditions.Clear();
        }
    }
}
