/*
 * Starts a film sequence. After the base camera trigger it shows the "BlackBar" window, hides
 * "MainPanel" and sets GoodsManager's isPlayFilm flag, which StopFilm clears.
 */
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "PlayFilm", CutsceneItemGenre.GlobalItem)]
public class PlayFilm : CinemaCamearaEvent
{
    public int ActorID;
    public bool stay = true;
    public float easeInDuration = 0.3f;

    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger ()
	{
        base.Trigger();
        UIManager.instance.ShowWindow("BlackBar", null);
        TSingleton<UIManager>.Singleton.HideWindow("MainPanel");
        TSingleton<GoodsManager>.Singleton.isPlayFilm = true;
    }

}
