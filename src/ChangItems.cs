/*
 * Cutscene event that pauses the cutscene and hides the black bar. If the current story point's
 * reward id is positive, it shows HoldBar with a callback that restores the bar and resumes
 * playback; otherwise playback resumes at once.
 */
using System;
using ClientCore;
using CinemaDirector;

[CutsceneItem("Match3", "ChangItems", CutsceneItemGenre.GlobalItem)]
public class ChangItems : CinemaCamearaEvent
{
    public override void Trigger()
    {
        transform.root.GetComponent<Cutscene>().Pause();
        UIManager.instance.HideWindow("BlackBar");
        if(TSingleton<TableDB> .Singleton.StoryPointTable[GameRecord.User.progressPlot].m_RewardId > 0)
        {
            Action showUI = () =>
            {
                UIManager.instance.ShowWindow("BlackBar");
                transform.root.GetComponent<Cutscene>().Play();
            };
            TSingleton<UIManager>.Singleton.ShowWindow("HoldBar", new object[] { true, showUI });
        }
        else
        {
            transform.root.GetComponent<Cutscene>().Play();
        }
    }
}
