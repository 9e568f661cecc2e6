using System;
using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// End of level: sets off the special pieces left on the board (bombs, striped, coloring, fish,
    /// wrapped; rainbows are MainState_CheckRainbow's) one at a time, each once the board has
    /// settled and its matches are crushed, then calls onChecked once. The caller assigns onChecked
    /// before changing to this state; entering again re-arms it.
    /// </summary>
    public class MainState_CheckBomb : State<LogicMain>
    {
        public static MainState_CheckBomb instance = new MainState_CheckBomb();

        public Action onChecked;

        private bool m_checked;

        protected override void OnEnter(LogicMain entity)
        {
            m_checked = false;
            gridManager.touchLock = true;
        }

        protected override void OnUpdate(LogicMain entity)
        {
            if (m_checked || !MainState_CheckAndCrush.isBoardSettled())
            {
                return;
            }

            gridManager.cleanSavedSwitchPiece();
            gridManager.getMatchResult();
            if (gridManager.checkNeedToCrush())
            {
                gridManager.goCrush();
                return;
            }

            List<BasePiece> pieces = gridManager.GetPieceList(IsLeftToSetOff);
            for (int i = 0; i < pieces.Count; i++)
            {
                if (!pieces[i].isCrushing)
                {
                    pieces[i].moveable = true;
                    pieces[i].onCrush("Special");
                    return;
                }
            }

            m_checked = true;
            if (onChecked != null)
            {
                onChecked();
            }
        }

        protected virtual bool IsLeftToSetOff(BasePiece piece)
        {
            return Common.isStringBombs(piece.name) && piece.name != "bomb";
        }

        public static MainState_CheckBomb Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckBomb();
            }
            return instance;
        }
    }
}
