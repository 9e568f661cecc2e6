namespace ClientCore
{
    /// <summary>
    /// Once a move, has every tree and palette dye pieces in its colour, and waits for the flights.
    /// Then goes on to MainState_CheckChocolate. haveChecked is cleared when a move is spent
    /// (GridManager), so after a cascade within the same move the check is passed straight through.
    /// </summary>
    public class MainState_CheckDye : State<LogicMain>
    {
        public static MainState_CheckDye instance = new MainState_CheckDye();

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
                gridManager.checkTrees();
                // Recoloured pieces may match, so the board is read again.
                if (gridManager.checkPalettes())
                {
                    entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                }
                return;
            }

            if (gridManager.IsTreeFly())
            {
                return;
            }

            entity.GetFSM().ChangeState(MainState_CheckChocolate.Instance());
        }

        public static MainState_CheckDye Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckDye();
            }
            return instance;
        }
    }
}
