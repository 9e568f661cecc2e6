namespace ClientCore
{
    /// <summary>
    /// Once a move, lets black and white chocolate spread (each only when none of it was crushed
    /// this move), and waits for the black spread. Then goes on to MainState_CheckBees. haveChecked
    /// is cleared when a move is spent (GridManager), so after a cascade within the same move the
    /// check is passed straight through.
    /// </summary>
    public class MainState_CheckChocolate : State<LogicMain>
    {
        public static MainState_CheckChocolate instance = new MainState_CheckChocolate();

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
                gridManager.chocManager.checkBlackChoc();
                gridManager.chocManager.checkWhiteChoc();
                return;
            }

            if (gridManager.chocManager.isBlackChoc)
            {
                return;
            }

            entity.GetFSM().ChangeState(MainState_CheckBees.Instance());
        }

        public static MainState_CheckChocolate Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckChocolate();
            }
            return instance;
        }
    }
}
