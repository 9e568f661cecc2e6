namespace ClientCore
{
    /// <summary>
    /// Resolves a move. Entered with haveCrushed false after a swap: a swap that matches (or pairs
    /// two specials) is crushed, one that does not is swapped back. Then, each time the board has
    /// settled, the whole board is matched again and crushed until nothing matches; the conveyors
    /// take their one step of the turn, and the obstacle checks follow, starting with
    /// MainState_CheckCoom. Entered with haveCrushed true (an item, a tapped special, a jump that
    /// ended) it only waits and re-checks.
    /// </summary>
    public class MainState_CheckAndCrush : State<LogicMain>
    {
        /// <summary>
        /// Frames to wait after starting a crush before reading the board again, so the delayed
        /// special combination (6 frames) and the crush tweens have begun.
        /// </summary>
        private const int CRUSH_WAIT_FRAMES = 10;

        public static MainState_CheckAndCrush instance = new MainState_CheckAndCrush();

        public bool haveCrushed;

        private int m_waitFrames;

        /// <summary>
        /// True when nothing on the board moves: no drop, swap or running special, and no middle
        /// piece moving, landing, crushing, dropping or tweening.
        /// </summary>
        public static bool isBoardSettled()
        {
            GridManager manager = GridManager.Instance();
            return !manager.dropLock && !manager.isSwaping && manager.runningSpecialCount == 0
                && manager.IsAllPieceStable() && manager.isAllPieceStopTweening();
        }

        protected override void OnEnter(LogicMain entity)
        {
            gridManager.touchLock = true;
            m_waitFrames = 0;
        }

        protected override void OnUpdate(LogicMain entity)
        {
            if (!haveCrushed)
            {
                haveCrushed = true;
                if (gridManager.m_selectedPiece != null && gridManager.m_targetPiece != null)
                {
                    if (gridManager.checkNeedToCrush())
                    {
                        gridManager.logOperation();
                        gridManager.goCrush();
                    }
                    else
                    {
                        gridManager.changebackPiece();
                    }
                }
                m_waitFrames = CRUSH_WAIT_FRAMES;
                return;
            }

            if (m_waitFrames > 0)
            {
                m_waitFrames--;
                return;
            }

            if (!isBoardSettled())
            {
                return;
            }

            // From here on matches are looked for on the whole board, not around a swap.
            gridManager.cleanSavedSwitchPiece();
            gridManager.getMatchResult();
            if (gridManager.checkNeedToCrush())
            {
                gridManager.goCrush();
                m_waitFrames = CRUSH_WAIT_FRAMES;
                return;
            }

            // Conveyors move once a turn; what they bring may match, so the board is read again.
            if (!gridManager.conveyorManager.haveMovedThisTurn)
            {
                gridManager.conveyorManager.moveConveyor();
                m_waitFrames = CRUSH_WAIT_FRAMES;
                return;
            }

            entity.GetFSM().ChangeState(MainState_CheckCoom.Instance());
        }

        protected override void OnExit(LogicMain entity)
        {
            m_waitFrames = 0;
        }

        public static MainState_CheckAndCrush Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckAndCrush();
            }
            return instance;
        }
    }
}
