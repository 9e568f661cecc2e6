/*
 * Fetches the "Drama" window and, when UIManager returns it, initializes its reward display for
 * dayId; otherwise it does nothing.
 */
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "ShowDailyReward", CutsceneItemGenre.GlobalItem)]
public class ShowDailyReward : CinemaCamearaEvent
{
	public int dayId;

    public override void Trigger()
    {
        var window = (WDrama)TSingleton<UIManager>.Singleton.GetWindow ("Drama");
        if (window != null) {
            window.InitReward (dayId);
        }
    }
}
