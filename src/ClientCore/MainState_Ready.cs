/*
 * Sets up conveyors and the weekly match on entry and marks isReady. Every update moves straight
 * to CheckAndCrush, so play leaves this state on its first update.
 */
using UnityEngine;

namespace ClientCore
{ 
    public class MainState_Ready : State<LogicMain>
    {
        public static MainState_Ready instance;
        public bool isReady;
        protected override void OnEnter(LogicMain Entity)
        {
            GridManager.Instance().conveyorManager.initConveyors();
            GridManager.Instance().weeklyMatch.afterGameInit();
            isReady = true;
        }

        protected override void OnUpdate(LogicMain Entity)
        {
            Entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
        }

        protected override void OnExit(LogicMain Entity)
        {
        }

        public static MainState_Ready Instance()
        {
            if (instance == null)
            {
                instance = new MainState_Ready();
            }
            return instance;
        }
    }
}
