using System;
using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// End of level: sets off the rainbow pieces left on the board one at a time, each once the
    /// board has settled and its matches are crushed, then calls onChecked once. The caller assigns
    /// onChecked before changing to this state; entering again re-arms it.
    /// </summary>
    public class MainState_CheckRainbow : State<LogicMain>
    {
        public static MainState_CheckRainbow instance = new MainState_CheckRainbow();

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

            List<BasePiece> pieces = gridManager.GetPieceList(piece => piece.name == "bomb");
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

        public static MainState_CheckRainbow Instance()
        {
            if (instance == null)
            {
                instance = new MainState_CheckRainbow();
            }
            return instance;
        }
    }
}
