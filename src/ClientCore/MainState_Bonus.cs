using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// Bonus crushing: on entry Bonus.crushPieceInList starts setting off the specials on the
    /// board, one every six frames; crushList holds the pieces Bonus.crushPiece sets off by index.
    /// When the board has settled with no special left, the game goes back to
    /// MainState_CheckAndCrush.
    /// </summary>
    public class MainState_Bonus : State<LogicMain>
    {
        public static MainState_Bonus instance = new MainState_Bonus();

        public List<BasePiece> crushList = new List<BasePiece>();

        protected override void OnEnter(LogicMain entity)
        {
            gridManager.touchLock = true;
            Bonus.crushPieceInList();
        }

        protected override void OnUpdate(LogicMain entity)
        {
            if (!MainState_CheckAndCrush.isBoardSettled())
            {
                return;
            }
            List<BasePiece> specials = gridManager.GetSpecialPieceList();
            for (int i = 0; i < specials.Count; i++)
            {
                if (!specials[i].isCrushing)
                {
                    return;
                }
            }
            crushList.Clear();
            MainState_CheckAndCrush.Instance().haveCrushed = true;
            entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
        }

        public static MainState_Bonus Instance()
        {
            if (instance == null)
            {
                instance = new MainState_Bonus();
            }
            return instance;
        }
    }
}
