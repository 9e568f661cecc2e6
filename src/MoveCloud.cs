using CinemaDirector;
using UnityEngine;
using ClientCore;

/// <summary>
///   Cinema Event
///   Move a map object to a position, then remove it.
/// </summary>
[CutsceneItem("Match3", "MoveCloud", CutsceneItemGenre.GlobalItem)]
public class MoveCloud : CinemaCamearaEvent
{
    /// <summary>
    ///   The object to move.
    /// </summary>
    public int objectID;
    public Vector3 MovePosition;
    public float moveTime;

    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger()
    {
        MapObject Actor = MapObjectManager.instance.GetMapObject(objectID);
        // Direction is flattened to the ground plane, so a target straight above or below the
        // cloud gives zero length.
        Vector3 targetDir = MovePosition - Actor.transform.position;
        targetDir.y = 0;
        targetDir.Normalize();
        // A target at the cloud's own horizontal position exits here, so the cloud is neither
        // moved, recorded nor removed.
        if (targetDir.magnitude == 0) return;
        Quaternion targetRotation = Quaternion.LookRotation(targetDir);
        // The cloud is recorded as cleared and removed only once the tween finishes; a cutscene
        // that stops mid-move leaves it in place.
        LeanTween.move(Actor.gameObject, MovePosition, moveTime).setOnComplete(delegate () {
            GameRecord.User.CloudOfLargeMapData.Add(objectID);
            MapObjectManager.instance.RemoveObject(Actor);
        });
    }
}
