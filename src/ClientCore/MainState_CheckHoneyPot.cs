namespace ClientCore
{
    /// <summary>
    /// Once a move, lets every honey pot check whether it breaks, and waits for the flying honey.
    /// The last check: the game then rests in MainState_Idle.
    /// haveCheck is cleared when a move is spent (GridManager), so after a cascade within the same
    /// move the check is passed straight through.
    /// </summary>
    public class MainState_CheckHoneyPot : State<LogicMain>
    {
        public static MainState_CheckHoneyPot instance = new MainState_CheckHoneyPot();

        public bool haveCheck;

        protected override void OnUpdate(LogicMain entity)
        {
            if (!MainState_CheckAndCrush.isBoardSettled())
            {
                return;
            }
            if (!haveCheck)
            {
                haveCheck = true;
                gridManager.checkHoneyPot();
                return;
            }

            if (gridManager.IsHoneyPotFly())
            {
                return;
            }

            entity.GetFSM().ChangeState(MainState_Idle.Instance());
        }

        public static MainState_CheckHoneyPot Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckHoneyPot();
            }
            return instance;
        }
    }
}
