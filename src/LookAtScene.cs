/*
 * Tweens the actor's rotation to (0, 45, 0) over half a second.
 */
using UnityEngine;
using ClientCore;
using CinemaDirector;

[CutsceneItem("Match3", "Look At Scene", CutsceneItemGenre.ActorItem)]
public class LookAtScene : CinemaActorEvent
{
	public override void Trigger(GameObject Actor)
	{
        LeanTween.rotate(Actor, new Vector3(0, 45, 0), 0.5f);
	}
}
