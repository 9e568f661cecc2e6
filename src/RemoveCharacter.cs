/*
 * After the base camera trigger, looks up the map object with id ActorID and removes it through
 * MapObjectManager.
 */
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "RemoveCharacter", CutsceneItemGenre.ActorItem)]
public class RemoveCharacter : CinemaCamearaEvent
{
    public int ActorID;
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger ()
	{
        base.Trigger();
        MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(ActorID));
    }

}
