/*
 * Looks up the map object with id ActorID and hands its transform to the cached MapCamera's
 * FollowTarget at moveSpeed, which defaults to 100.
 */
using CinemaDirector;
using ClientCore;
using UnityEngine;

[CutsceneItem("Match3", "MoveCamera", CutsceneItemGenre.GlobalItem)]
public class MoveCamera : CinemaCamearaEvent
{
	public int ActorID;

	public Vector2 offset;

	public float moveTime;

	public float moveSpeed = 100f;
	public override void Trigger()
	{
		base.Trigger();

		Transform target = MapObjectManager.instance.GetMapObject(ActorID).transform;
		_mapCamera.FollowTarget(target, moveSpeed);
	}
}
