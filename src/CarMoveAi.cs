/*
 * On Start, instantiates the path prefab named by PathName and gives it to this object's spline
 * mover with the given speed. The move starts once and nothing here restarts it.
 */
using UnityEngine;

using ClientCore;
public class CarMoveAi : MonoBehaviour {

    public string PathName;
    public int speed;
	// Use this for initialization
	void Start () {
        MoveCar();

    }

    void MoveCar()
    {
        GameObject pathObj = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", PathName);
        transform.GetComponent<SWS.splineMove>().pathContainer = pathObj.GetComponent<SWS.PathManager>();
        transform.GetComponent<SWS.splineMove>().speed = speed;
        transform.GetComponent<SWS.splineMove>().StartMove();
    }

}
