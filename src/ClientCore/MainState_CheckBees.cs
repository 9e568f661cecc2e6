namespace ClientCore
{
    /// <summary>
    /// Once a move, turns crushed bees into cooms and makes the bees jump, and waits for the jumps
    /// and the splits. Then goes on to MainStata_CheckDigitalBomb. haveCheck is cleared when a move
    /// is spent (GridManager), so after a cascade within the same move the check is passed straight
    /// through.
    /// </summary>
    public class MainState_CheckBees : State<LogicMain>
    {
        public static MainState_CheckBees instance = new MainState_CheckBees();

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
                gridManager.beesManager.SplitCoom();
                gridManager.checkBeesJump();
                return;
            }

            if (gridManager.IsJumpBees() || gridManager.beesManager.isBeesSplit)
            {
                return;
            }

            entity.GetFSM().ChangeState(MainStata_CheckDigitalBomb.Instance());
        }

        public static MainState_CheckBees Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckBees();
            }
            return instance;
        }
    }
}
