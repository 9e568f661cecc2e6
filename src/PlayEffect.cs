/*
 * A cutscene actor event that activates the assigned items object, then enables and plays its
 * Animation component.
 */
using CinemaDirector;
using UnityEngine;

[CutsceneItem("Match3", "Play Effect", CutsceneItemGenre.ActorItem)]
public class PlayEffect : CinemaActorEvent
{
    public GameObject items;
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger(GameObject Actor)
    {
        items.SetActive(true);
        items.GetComponent<Animation>().enabled = true;
        items.GetComponent<Animation>().Play();
    }
}
