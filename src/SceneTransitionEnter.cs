/*
 * After the base camera trigger, starts a UIBlackScreen fade-in with no completion callback.
 */
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "SceneTransitionEnter", CutsceneItemGenre.GlobalItem)]
public class SceneTransitionEnter : CinemaCamearaEvent
{
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger ()
	{
        base.Trigger();
        UIBlackScreen.FadeIn(null);
	}

}
