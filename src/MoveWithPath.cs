/*
 * A cutscene actor event. It instantiates the path prefab named in the PlayerMovePath table, sets
 * an Animator integer and starts the actor's splineMove along that path. A handler on the last
 * waypoint's event then switches the animator to NextAnimation, removes that event entry and
 * destroys the path object. For the object with instanceId 1, it also stores the final state,
 * position and rotation in PlayerData.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;
using SWS;

///<Summary>
///MoveWithPath续动画使用此事件
///controlParam require "Animator"
///</Summary>
[CutsceneItem("Match3","Move Path", CutsceneItemGenre.ActorItem)]
public class MoveWithPath : CinemaActorEvent
{
    /// <summary>
    ///   The path to move along.
    /// </summary>
    public int movePathId;
    public string IntName;
    public int IntVale;
    public int NextAnimation;

	[HideInInspector]
    public override void Trigger(GameObject Actor)
    {
        GameObject PathObject = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/",
        TSingleton<TableDB>.Singleton.PlayerMovePath[movePathId].m_PathName);
        Actor.GetComponent<Animator>().SetInteger(IntName, IntVale);
        Actor.GetComponent<splineMove>().pathContainer = PathObject.GetComponent<PathManager>();
        Actor.GetComponent<splineMove>().timeValue = splineMove.TimeValue.time;
        // With timeValue set to time, the table's m_MoveTime is read as the duration of the whole
        // path.
        Actor.GetComponent<splineMove>().speed = TSingleton<TableDB>.Singleton.PlayerMovePath[movePathId].m_MoveTime;
        Actor.GetComponent<SWS.splineMove>().StartMove();

        EventReceiver eventReceiver = Actor.GetComponent<EventReceiver>();
        // This is the index of the last waypoint; a path with 5 waypoints gives 4.
        int endPoint = Actor.GetComponent<splineMove>().pathContainer.GetWaypointCount()-1;
        var Events = Actor.GetComponent<splineMove>().events;
        UnityEngine.Events.UnityEvent isMoveCompleteEvent = Events[endPoint];
        // Clearing earlier listeners means only this trigger's handler runs on arrival.
        isMoveCompleteEvent.RemoveAllListeners();
        isMoveCompleteEvent.AddListener(delegate () {
            Debug.Log("Time:" + Time.time + ",Actor name:" + Actor.name +
                        ",Actor Id:" + movePathId + "," + endPoint);
            Actor.GetComponent<Animator>().SetInteger(IntName, NextAnimation);
            Events.RemoveAt(endPoint);
            UnityEngine.Object.DestroyImmediate(PathObject);
            if(Actor.GetComponent<MapObject>().instanceId == 1)
            {
                PlayerData.instance.mariaState = NextAnimation;
                PlayerData.instance.mariaPosition = Actor.transform.position;
                PlayerData.instance.mariaRotation = Actor.transform.rotation.eulerAngles;
            }
        });
    }
}
