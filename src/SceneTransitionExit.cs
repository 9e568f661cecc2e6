/*
 * After the base camera trigger, starts a UIBlackScreen fade-out with no completion callback.
 */
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "SceneTransitionExit", CutsceneItemGenre.GlobalItem)]
public class SceneTransitionExit : CinemaCamearaEvent
{
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger ()
	{
        base.Trigger();
        UIBlackScreen.FadeOut(null);
	}

}
