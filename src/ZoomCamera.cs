/*
 * A cutscene camera event whose Trigger only calls the base CinemaCamearaEvent trigger.
 */
using CinemaDirector;
using UnityEngine;

[CutsceneItem("Match3", "ZoomCamera", CutsceneItemGenre.GlobalItem)]
public class ZoomCamera : CinemaCamearaEvent
{
    public float amount = 2.0f;
    public float duration = 2.0f;

    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger ()
	{
		base.Trigger ();
    }

}
