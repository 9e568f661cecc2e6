/*
 * A cutscene global event that passes its guideId to GuideManager.SetGuide when triggered.
 */
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "PlayNewGuide", CutsceneItemGenre.GlobalItem)]
public class PlayNewGuide : CinemaGlobalEvent
{
    public int guideId;
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger()
    {
        GuideManager.instance.SetGuide(guideId);
    }
}
