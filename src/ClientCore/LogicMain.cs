namespace ClientCore
{
    /// <summary>
    /// The match game of one level. Made by Scene.PreLoadObject when the game scene has loaded: it
    /// loads the level, resets GridManager for it and has the scene's CreateManager build the board.
    /// The state machine starts (in MainState_Ready) once the board is built, and runs one step a
    /// tick.
    /// </summary>
    public class LogicMain
    {
        private StateMachine<LogicMain> m_fsm;
        private Level m_level;
        private bool m_boardCreated;

        public LogicMain(int level)
        {
            m_fsm = new StateMachine<LogicMain>(this);
            m_boardCreated = false;

            GridManager manager = GridManager.Instance();
            m_level = new Level(level, manager.weeklyLevelJsonStr);
            manager.setGame(this, m_level);
            manager.CreateConnectedGraphs();
            TSingleton<OperationLogger>.Singleton.Clear();

            // Nothing is checked or crushed before the first move: the flags are cleared when a
            // move is spent.
            MainState_CheckAndCrush.Instance().haveCrushed = true;
            MainState_CheckCoom.Instance().haveChecked = true;
            MainState_CheckDye.Instance().haveChecked = true;
            MainState_CheckChocolate.Instance().haveChecked = true;
            MainState_CheckBees.Instance().haveCheck = true;
            MainStata_CheckDigitalBomb.Instance().haveCheck = true;
            MainState_CheckFlipDoor.Instance().hasChanged = true;
            MainState_CheckJellyMachine.Instance().hasChecked = true;
            MainState_CheckHoneyPot.Instance().haveCheck = true;

            if (manager.createManager != null)
            {
                manager.createManager.CreateBoard();
            }
            else
            {
                UnityEngine.Debug.LogError("LogicMain: the game scene has no CreateManager (board/pieces)");
            }
        }

        public Level level
        {
            get { return m_level; }
        }

        public bool boardCreated
        {
            get { return m_boardCreated; }
        }

        public StateMachine<LogicMain> GetFSM()
        {
            return m_fsm;
        }

        /// <summary>
        /// Called by CreateManager when every grid and piece exists: places the bought start bomb,
        /// shows the goal hint and starts the game in MainState_Ready.
        /// </summary>
        public void waitForCreateBoard()
        {
            if (m_boardCreated)
            {
                return;
            }
            m_boardCreated = true;
            GridManager manager = GridManager.Instance();
            manager.specialCombian.resetVars();
            manager.initOpeningByItem();
            manager.initTargetNotice();
            m_fsm.ChangeState(MainState_Ready.Instance());
        }

        /// <summary>
        /// Nothing runs until the board is built; then the pieces fall and the state machine runs.
        /// </summary>
        public void Tick(long deltaTimeInMillisecond)
        {
            if (!m_boardCreated)
            {
                return;
            }
            PieceDropManager.Update(deltaTimeInMillisecond / 1000f);
            m_fsm.Update();
        }
    }
}
