/*
 * Drives the newbie guide using PlayerData.instance.GuideId and the NewbieGuide table.
 * CheckTutorial opens the guide window when the current row exists, its unlock level is reached
 * and its scene matches. finishTutorial clears the grid's click and drag delegates and calls
 * checkNext. checkNext either advances to the next step and refreshes the window, or jumps to the
 * next round's id and destroys the window.
 */
using UnityEngine;
using MatchGame.MapEditor;
using ClientCore;
namespace ClientCore
{
    public class TutorialManager : TSingleton<TutorialManager>
    {
        private bool onTutorial = false;

        private TutorialManager(){}

        public bool isOnTutorial()
        {
            return onTutorial;
        }

        public void finishTutorial() 
        {
            onTutorial = false;
            GridManager.Instance().clickDeleaget = null;
            GridManager.Instance().dragDelegate = null;
            checkNext();
        }

        public void checkNext() 
        {
            TableNewbieGuide gt = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];

            // -1 marks the last step of a round; in that case onTutorial stays false, as
            // finishTutorial left it.
            if (gt.m_NextId != -1)
            {
                onTutorial = true;
                PlayerData.instance.GuideId = gt.m_NextId;
                TSingleton<UIManager>.Singleton.OnDataChange("NewbieGuide");
            }
            else {
                PlayerData.instance.GuideId = gt.m_NextRound;
                TSingleton<UIManager>.Singleton.DestroyWindow("NewbieGuide");
            }
        }

        public void CheckTutorial()
        {
            int id = PlayerData.instance.GuideId;
            if (TSingleton<TableDB>.Singleton.NewbieGuideTable.ContainsRow(id))
            {
                TableNewbieGuide gt = TSingleton<TableDB>.Singleton.NewbieGuideTable[id];

                if (gt.m_UnlockLevel > GameRecord.User.level)
                {
                    return;
                }		
			    if((int)TSingleton<Scene>.Singleton.SceneType != gt.m_Scene)
				{
					return;
				}
                onTutorial = true;
                TSingleton<UIManager>.Singleton.ShowWindow("NewbieGuide");
            }
        }
    }
}
