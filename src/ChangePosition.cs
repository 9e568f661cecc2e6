/*
 * Moves the actor to a fixed position. When the actor's map object has instance id 1, the same
 * position is also saved as PlayerData's mariaPosition.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem("Match3", "ChangePosition", CutsceneItemGenre.ActorItem)]
public class ChangePosition : CinemaActorEvent
{
    public Vector3 position;
    public override void Trigger(GameObject actor)
    {
        actor.transform.position = position;
        if(actor.GetComponent<MapObject>().instanceId == 1)
        {
            PlayerData.instance.mariaPosition = position;
        }
    }
}
