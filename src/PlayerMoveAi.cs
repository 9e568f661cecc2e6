/*
 * Keeps background characters walking the map in waves. Start loads one path prefab per
 * PathManagers slot. Update starts a new wave whenever none is running, and keeps trying to place
 * a sitting character until story progress allows it. A wave picks a random number of walkers,
 * each a distinct character from a fixed id list, on its own distinct random path. The last
 * waypoint's event removes the walker, and once all walkers in the wave have arrived the next wave
 * may start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SWS;
using ClientCore;
using UnityEngine.Events;

public class PlayerMoveAi : MonoBehaviour
{
    public PathManager[] PathManagers;
    static private PlayerMoveAi _instance;
    public static PlayerMoveAi instance
    {
        get { return _instance; }
    }
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }
    void Start()
    {
        // The inspector only sets the array length; slot i is filled with the prefab "AiMove" plus
        // i+1, for example "AiMove1" for slot 0.
        for (int i = 0; i < PathManagers.Length; i++)
        {
            string path = "AiMove" + (i + 1);
            GameObject pathObj = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", path, null);
            PathManagers[i] = pathObj.GetComponent<PathManager>();
        }
        // Capping walkers at the path count lets every walker get a path of its own.
        aiMaxCount = PathManagers.Length;
    }

    void Update()
    {
        if (!isInPlayerMoveAI)
        {
            // The flag is set before the coroutine starts so only one wave runs at a time; the
            // end-of-path listener clears it.
            isInPlayerMoveAI = true;
            StartCoroutine(MoveAi());
        }
        // Starts a new SitAi every frame until progress reaches 13, because the flag is set only
        // once the character is placed.
        if (!isInPlayerSitAI)
        {
            StartCoroutine(SitAi());
        }

    }

    bool isInPlayerMoveAI, isInPlayerSitAI;
    List<int> AiList;
    int aiMaxCount;

    private List<int> AiPlayerID = new List<int>() {12,13,14,15 };

    int walkerCount;
    int finishedCount ;

    IEnumerator MoveAi()
    {
        yield return new WaitForSeconds(0f);
        finishedCount = 0;
        // The upper bound is exclusive, so with 3 paths this gives 1, 2 or 3 walkers.
        walkerCount = Global.Srand.Next(1, aiMaxCount + 1);
        AiList = new List<int>();
        // With fewer walkers than ids, distinct indexes are drawn by retrying; for example, 2
        // walkers take two different ids out of 12..15. Otherwise all ids walk.
        if (AiPlayerID.Count>walkerCount)
        {
            var pickedIndexes = new List<int>();
            while (pickedIndexes.Count != walkerCount)
            {
                int index = Global.Srand.Next(0, AiPlayerID.Count);
                while (pickedIndexes.Contains(index))
                {
                    index = Global.Srand.Next(0, AiPlayerID.Count);
                }
                pickedIndexes.Add(index);
            }
            foreach (var item in pickedIndexes)
            {
                AiList.Add(AiPlayerID[item]);
            }
        }
        else
        {
            // This makes AiList the same list object as AiPlayerID, not a copy.
            AiList = AiPlayerID;
        }
        List<int> usePathList = new List<int>();
        foreach (var aiId in AiList)
        {
            string objName = TSingleton<TableDB>.Singleton.Characters[aiId].m_CharacterName;
            GameObject pAi = RPrefab.instance.Instantiate("Prefabs/Person/", objName, null);
            int pathIndex = Global.Srand.Next(0, PathManagers.Length);
            // A free path always exists here, because AiList never has more entries than
            // PathManagers has paths.
            while (usePathList.Contains(pathIndex))
            {
                pathIndex = Global.Srand.Next(0, PathManagers.Length);
            }
            usePathList.Add(pathIndex);
            pAi.GetComponent<splineMove>().pathContainer = PathManagers[pathIndex];
            pAi.GetComponent<splineMove>().timeValue = splineMove.TimeValue.speed;
            pAi.GetComponent<Animator>().SetBool("PlayerWalk", true);
            pAi.GetComponent<splineMove>().StartMove();
            // Index of the path's last waypoint; any listeners already on that waypoint's event
            // are replaced below.
            int endPoint = pAi.GetComponent<splineMove>().pathContainer.GetWaypointCount()-1;
            var unityEvents = pAi.GetComponent<splineMove>().events;
            UnityEvent ue = unityEvents[endPoint];
            ue.RemoveAllListeners();
            ue.AddListener(() =>
            {
                unityEvents.RemoveAt(endPoint);
                finishedCount++;
                // Looks up the registered map object whose instanceId equals the character id;
                // RemoveObject also destroys it.
                MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(aiId));
                // Only the last walker of the wave clears the flag, so the next Update can start a
                // new wave.
                if (finishedCount == walkerCount)
                {
                    isInPlayerMoveAI = false;
                    finishedCount = 0;
                }
                return;
            });
        }
    }

    IEnumerator SitAi()
    {
        // Places character 11 at a fixed position and heading, and sets its ConneryInt animator
        // parameter to 3.
        if (GameRecord.User.progressPlot >= 13)
        {
            string objName = TSingleton<TableDB>.Singleton.Characters[11].m_CharacterName;
            var obj = RPrefab.instance.Instantiate("Prefabs/Person/", objName, null);
            obj.GetComponent<Animator>().SetInteger("ConneryInt", 3);
            obj.GetComponent<Transform>().position = new Vector3(-43.62f, 0f, 0.93f);
            obj.GetComponent<Transform>().rotation = Quaternion.Euler(0, -90, 0);
            isInPlayerSitAI = true;
            yield return new WaitForSeconds(0f);
        }
    }
}
