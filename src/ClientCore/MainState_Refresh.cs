/*
 * A state whose enter, update and exit hooks do nothing, so entering it only runs callbacks
 * attached through the base State. Instance() creates its shared object on first use.
 */
namespace ClientCore
{ 
  
    public class MainState_Refresh : State<LogicMain>
    {
        public static MainState_Refresh instance;
        protected override void OnEnter(LogicMain Entity)
        {

        }

        protected override void OnUpdate(LogicMain Entity)
        {

        }

        protected override void OnExit(LogicMain Entity)
        {

        }

        public static MainState_Refresh Instance()
        {
            if (instance == null)
            {
                instance = new MainState_Refresh();
            }
            return instance;
        }
    }
}
