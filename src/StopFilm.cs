/*
 * Ends a film sequence started by PlayFilm. It saves the user record, stops the map camera
 * following a target, hides "BlackBar", shows "MainPanel" and clears isPlayFilm. When isShowDrama
 * is set, it also opens the "Drama" window.
 */
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "StopFilm", CutsceneItemGenre.GlobalItem)]
public class StopFilm : CinemaCamearaEvent
{
    public int ActorID;
	public bool isShowDrama = true;
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger ()
	{
        base.Trigger();
        TSingleton<GameRecord>.Singleton.SaveUser (true);
        mainCamera.GetComponent<MapCamera>().FollowTarget(null);
        UIManager.instance.HideWindow("BlackBar");
        TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null);
        TSingleton<GoodsManager>.Singleton.isPlayFilm = false;
		if (isShowDrama) {
			TSingleton<UIManager>.Singleton.ShowWindow ("Drama", new UnityEngine.Object[0]);
		}
    }

}
