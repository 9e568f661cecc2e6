/*
 * Spawns one path prefab per PathManagers slot in Start, then runs a repeating flight cycle. Each
 * cycle waits five seconds, picks a random path, turns the Animator's Butterfly flag on and starts
 * the spline mover. It then hooks the last waypoint's event so that arriving turns the flag off
 * and starts the next cycle.
 */
using UnityEngine;
using System.Collections;
using ClientCore;

public class ButterflyMoveAi : MonoBehaviour {

    public SWS.PathManager[] PathManagers;
	// Use this for initialization
	void Start () {
        for (int i = 0; i < PathManagers.Length; i++)
        {
            string _path = "ButterMove" + (i + 1);
            GameObject pathObj = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", _path);
            PathManagers[i] = pathObj.GetComponent<SWS.PathManager>();
        }
        StartCoroutine(FlyAi());
		
	}
	
	
	IEnumerator FlyAi()
    {
        
        yield return new WaitForSeconds(5f);
        int ran = Global.Srand.Next(0, PathManagers.Length);
		this.transform.GetComponent<SWS.splineMove> ().pathContainer = PathManagers[ran];
		this.transform.GetComponent<Animator> ().SetBool ("Butterfly", true);
		this.transform.GetComponent<SWS.splineMove> ().StartMove ();

		int endPoint = this.transform.GetComponent<SWS.splineMove> ().pathContainer.GetWaypointCount () - 1;
		var events = this.transform.GetComponent<SWS.splineMove> ().events;
		var myEvent = events [endPoint];
		// Clearing first keeps a single listener on the end waypoint when the same path is picked
		// again. The listener also clears itself before restarting, so handlers never pile up.
		myEvent.RemoveAllListeners ();
		myEvent.AddListener(() =>
			{
				this.transform.GetComponent<Animator> ().SetBool ("Butterfly", false);
				myEvent.RemoveAllListeners ();
				StartCoroutine (FlyAi());
			});
    }
}
