namespace ClientCore
{
    /// <summary>
    /// Once a move, flips the flip doors and waits for them to finish flipping. Then goes on to
    /// MainState_CheckJellyMachine. hasChanged is cleared when a move is spent (GridManager), so
    /// after a cascade within the same move the check is passed straight through.
    /// </summary>
    public class MainState_CheckFlipDoor : State<LogicMain>
    {
        public static MainState_CheckFlipDoor instance = new MainState_CheckFlipDoor();

        public bool hasChanged;

        protected override void OnUpdate(LogicMain entity)
        {
            if (!MainState_CheckAndCrush.isBoardSettled())
            {
                return;
            }
            if (!hasChanged)
            {
                hasChanged = true;
                gridManager.doorManager.flipDoors();
                return;
            }

            if (gridManager.IsDoor())
            {
                return;
            }

            entity.GetFSM().ChangeState(MainState_CheckJellyMachine.Instance());
        }

        public static MainState_CheckFlipDoor Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckFlipDoor();
            }
            return instance;
        }
    }
}
