namespace ClientCore
{
    /// <summary>
    /// Once a move, tells every coom to jump to a free neighbour cell, and waits for the jumps (a
    /// coom that lands sends the game back to MainState_CheckAndCrush). Then goes on to
    /// MainState_CheckDye. haveChecked is cleared when a move is spent (GridManager), so after a
    /// cascade within the same move the check is passed straight through.
    /// </summary>
    public class MainState_CheckCoom : State<LogicMain>
    {
        public static MainState_CheckCoom instance = new MainState_CheckCoom();

        public bool haveChecked;

        protected override void OnUpdate(LogicMain entity)
        {
            if (!MainState_CheckAndCrush.isBoardSettled())
            {
                return;
            }
            if (!haveChecked)
            {
                haveChecked = true;
                gridManager.checkCooms();
                return;
            }

            if (gridManager.IsJumpCooms())
            {
                return;
            }

            entity.GetFSM().ChangeState(MainState_CheckDye.Instance());
        }

        public static MainState_CheckCoom Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckCoom();
            }
            return instance;
        }
    }
}
