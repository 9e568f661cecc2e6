namespace ClientCore
{
    /// <summary>
    /// End of level: sets off the rainbow pieces left on the board one at a time, each once the
    /// board has settled and its matches are crushed, then calls onChecked once, as
    /// MainState_CheckBomb does for the other specials.
    /// </summary>
    public class MainState_CheckRainbow : MainState_CheckBomb
    {
        public static new MainState_CheckRainbow instance = new MainState_CheckRainbow();

        protected override bool IsLeftToSetOff(BasePiece piece)
        {
            return piece.name == "bomb";
        }

        public static new MainState_CheckRainbow Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckRainbow();
            }
            return instance;
        }
    }
}
