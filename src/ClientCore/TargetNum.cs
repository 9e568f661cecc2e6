namespace ClientCore
{
    /// <summary>
    /// One level goal: how many pieces of a kind to collect (targetVal) and how many are collected
    /// (curVal). Its text is the count still left, so a finished goal shows "0".
    /// </summary>
    public class TargetNum
    {
        public int targetVal;
        public int curVal;
        /// <summary>
        /// Slot of the goal in the panel, in target order.
        /// </summary>
        public int index;
        /// <summary>
        /// Set when the goal's pieces fly to the panel by themselves, so the panel plays no
        /// collect animation for them.
        /// </summary>
        public bool isFly;

        public TargetNum(int target)
        {
            targetVal = target;
            curVal = 0;
        }

        public int leftValue
        {
            get { return curVal >= targetVal ? 0 : targetVal - curVal; }
        }

        public bool finish
        {
            get { return curVal >= targetVal; }
        }

        /// <summary>
        /// Counts one collected piece; collecting past the goal keeps counting but leaves 0.
        /// </summary>
        public void AddValue()
        {
            curVal++;
        }

        public override string ToString()
        {
            return leftValue.ToString();
        }
    }
}
