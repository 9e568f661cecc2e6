namespace ClientCore
{
    /// <summary>
    /// Once a move, counts every digital bomb down. Then goes on to MainState_CheckFlipDoor.
    /// haveCheck is cleared when a move is spent (GridManager), so after a cascade within the same
    /// move the check is passed straight through.
    /// </summary>
    public class MainStata_CheckDigitalBomb : State<LogicMain>
    {
        public static MainStata_CheckDigitalBomb instance = new MainStata_CheckDigitalBomb();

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
                gridManager.checkDigital();
                return;
            }

            entity.GetFSM().ChangeState(MainState_CheckFlipDoor.Instance());
        }

        public static MainStata_CheckDigitalBomb Instance()
        {
            if (instance == null)
            {
                instance = new MainStata_CheckDigitalBomb();
            }
            return instance;
        }
    }
}
