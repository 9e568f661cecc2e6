namespace ClientCore
{
    /// <summary>
    /// Once a move, collects the active jelly machines, and waits while any makes chocolate. Then
    /// goes on to MainState_CheckHoneyPot. hasChecked is cleared when a move is spent
    /// (GridManager), so after a cascade within the same move the check is passed straight through.
    /// </summary>
    public class MainState_CheckJellyMachine : State<LogicMain>
    {
        public static MainState_CheckJellyMachine instance = new MainState_CheckJellyMachine();

        public bool hasChecked;

        protected override void OnUpdate(LogicMain entity)
        {
            if (!MainState_CheckAndCrush.isBoardSettled())
            {
                return;
            }
            if (!hasChecked)
            {
                hasChecked = true;
                gridManager.checkJellyMachine();
                return;
            }

            if (gridManager.IsCreateChoc())
            {
                return;
            }

            entity.GetFSM().ChangeState(MainState_CheckHoneyPot.Instance());
        }

        public static MainState_CheckJellyMachine Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckJellyMachine();
            }
            return instance;
        }
    }
}
