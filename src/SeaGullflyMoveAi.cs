/*
 * Flies a seagull along randomly chosen spline paths. Start instantiates one path prefab for each
 * array slot, named SeaGullMove1, SeaGullMove2 and so on. A coroutine then waits five seconds,
 * picks a path, starts the move and hooks the last waypoint's event so the bird lands and the loop
 * starts again.
 */
using ClientCore;
using SWS;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SeaGullflyMoveAi : MonoBehaviour
{
    public PathManager[] pathManages;
    void Start()
    {
        for(int i = 0; i< pathManages.Length; i++)
        {
            string PathName = "SeaGullMove" + (i + 1);
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", PathName);
            pathManages[i] = obj.GetComponent<PathManager>();
        }

        StartCoroutine(FlyAi());
    }

    IEnumerator FlyAi()
    {
        yield return new WaitForSeconds(5.0f);
        // Next(0, Length) excludes the upper bound, so with three paths the index is 0, 1 or 2.
        int pathIndex = Global.Srand.Next(0, pathManages.Length);
        this.transform.GetComponent<splineMove>().pathContainer = pathManages[pathIndex];
        this.transform.GetComponent<Animator>().SetInteger("IntSeagul", 1);
        this.transform.GetComponent<splineMove>().StartMove();
        int endPoint = this.transform.GetComponent<splineMove>().pathContainer.GetWaypointCount()- 1;
        var events = this.transform.GetComponent<splineMove>().events;
        // The listener clears itself before restarting the coroutine, so each flight keeps exactly
        // one listener on the end waypoint.
        UnityEvent myEvent = events[endPoint];
        myEvent.RemoveAllListeners();
        myEvent.AddListener(() => {
            this.transform.GetComponent<Animator>().SetInteger("IntSeagul", 2);
            myEvent.RemoveAllListeners();
            StartCoroutine(FlyAi());
        });
    }
}
