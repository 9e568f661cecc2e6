/*
 * Single registry of map objects, keyed by instanceId, that calls Step on each registered object
 * every frame. PreLoad places the lead character from saved player data. Then, for each unlocked
 * entry in the user's map data, it replaces a placeholder object with a model under the same
 * parent, and it removes each cloud object the data lists. Story loading spawns any listed
 * characters not yet registered, then plays the first animation after half a second. RemoveObject
 * destroys the GameObject as well as dropping the entry.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore;

public class MapObjectManager : MonoBehaviour
{
    /// <summary>
    /// instanceId must be positive and unique; AddObject logs and ignores any object that breaks
    /// either rule.
    /// </summary>
    public Dictionary<int, MapObject> _objects = new Dictionary<int, MapObject>();
    private Transform parentObj = null;
    public static MapObjectManager instance
    {
        get
        {
            return _instance;
        }
    }
    private static MapObjectManager _instance = null;
    const string modelPath = "Prefabs/Models/";
    void Awake()
    {
        // A second manager destroys its own GameObject and leaves the first as instance.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }
    public void PreLoad()
    {
        CreateModel();
    }
    public bool HaveMapObject(int mapId)
    {
        if (_objects.ContainsKey(mapId))
        {
            return true;
        }
        return false;
    }
    public void AddObject(MapObject mapObject)
    {
        if (mapObject.instanceId <= 0)
        {
            Debug.LogError("MapObject instanceId错误");
            return;
        }
        if (_objects.ContainsKey(mapObject.instanceId))
        {
            Debug.LogError("MapObject instanceId重复" + mapObject.instanceId);
            return;
        }
        _objects[mapObject.instanceId] = mapObject;
    }
    public void RemoveObject(MapObject mapObject)
    {
        if (mapObject.instanceId <= 0)
        {
            Debug.LogError("MapObject instanceId错误");
            return;
        }
        if (!_objects.ContainsKey(mapObject.instanceId))
        {
            Debug.LogError("instanceId MapObject 不存在");
            return;
        }
        Destroy(mapObject.gameObject);
        _objects.Remove(mapObject.instanceId);
    }

    /// <summary>
    /// Only the dictionary is cleared; the GameObjects stay in the scene.
    /// </summary>
    public void RemoveAllObject()
    {
        _objects.Clear();
    }

    void Start()
    {
    }

    void Update()
    {
        var iter = _objects.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.Step();
        }
    }
    /// <summary>
    /// Logs the id and returns null when nothing is registered under it.
    /// </summary>
    public MapObject GetMapObject(int instanceId)
    {
        if (!_objects.ContainsKey(instanceId))
        {
            Debug.LogError(instanceId);
            return null;
        }
        MapObject mapObj = _objects[instanceId];
        return mapObj;
    }

    public void LoadStoryPersonWithStoryID(int storyID)
    {
        // Both arrays come from the same story row; only the first animation name is played.
        string[] aniNameList = TSingleton<TableDB>.Singleton.StoryPointTable[storyID].m_AniName;
        int[] characterIds = TSingleton<TableDB>.Singleton.StoryPointTable[storyID].m_DialogId;
        foreach (var characterId in characterIds)
        {
            if (!_objects.ContainsKey(characterId))
            {
                string characterName = TSingleton<TableDB>.Singleton.Characters[characterId].m_CharacterName;
                RPrefab.instance.Instantiate("Prefabs/Person/", characterName, null);
            }
        }
        StartCoroutine(PlayStory(aniNameList[0]));
    }

    System.Collections.IEnumerator PlayStory(string storyName)
    {
        yield return new WaitForSeconds(0.5f);
        CutsceneManager.instance.Play(storyName);
    }

    public GameObject BuildModel(string name, Transform parentTar)
    {
        string buildPath = string.Format("{0}{1}", modelPath, name);
        GameObject modelObj = Resources.Load(buildPath, typeof(GameObject)) as GameObject;
        GameObject modelItemObj = GameObject.Instantiate(modelObj, modelObj.transform.localPosition, modelObj.transform.localRotation);
        modelItemObj.transform.SetParent(parentTar);
        // Because SetParent keeps the world position, copying it into localPosition offsets the
        // object by the parent. For example, a prefab at (1,0,0) under an unrotated, unscaled
        // parent at (5,0,0) ends at world (6,0,0).
        modelItemObj.transform.localPosition = modelItemObj.transform.position;
        modelItemObj.transform.localRotation = modelItemObj.transform.rotation;
        return modelItemObj;
    }

    void CreateModel()
    {
        // The lead character must be placed before any placeholders are swapped.
        SetLeadingActorState();
        foreach (var item in GameRecord.User.LargeMapData)
        {
            // The item's first unlock content plus 100 is the placeholder's instanceId; for
            // example, content 5 gives 105. The parent is read first because RemoveObject destroys
            // the placeholder.
            parentObj = GetMapObject(TSingleton<TableDB>.Singleton.ItemsTable[item].m_UnlockContent[0] + 100).transform.parent;
            RemoveObject(GetMapObject(TSingleton<TableDB>.Singleton.ItemsTable[item].m_UnlockContent[0] + 100));
            setModel(TSingleton<TableDB>.Singleton.ItemsTable[item].m_ModleName, parentObj, false);
        }
        foreach (var item in GameRecord.User.NormalLargeMapData)
        {
            parentObj = GetMapObject(TSingleton<TableDB>.Singleton.NormalItemTable[item].m_UnlockContent[0] + 100).transform.parent;
            RemoveObject(GetMapObject(TSingleton<TableDB>.Singleton.NormalItemTable[item].m_UnlockContent[0] + 100));
            setModel(TSingleton<TableDB>.Singleton.NormalItemTable[item].m_ModleName, parentObj, false);
        }
        // Cloud entries are instanceIds themselves, with no offset.
        foreach (var item in GameRecord.User.CloudOfLargeMapData)
        {
            RemoveObject(GetMapObject(item));
        }
    }

    void SetLeadingActorState()
    {
        // The lead character is registered under instanceId 1.
        MapObject mapObjMaria = GetMapObject(1);
        mapObjMaria.transform.position = PlayerData.instance.mariaPosition;
        mapObjMaria.transform.rotation = Quaternion.Euler(PlayerData.instance.mariaRotation);
        Animator mariaAni = mapObjMaria.GetComponent<Animator>();
        // Without an Animator the saved pose is skipped and the camera is not moved.
        if (mariaAni == null)
        {
            return;
        }

        mariaAni.SetInteger("MairaInt", PlayerData.instance.mariaState);
        MapCamera mapCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>().GetComponent<MapCamera>();
        // The camera follows the character with an argument of 1000, and a coroutine releases the
        // follow one second later.
        mapCamera.FollowTarget(mapObjMaria.transform, 1000.0f);
        StartCoroutine(ResetMapCamera(mapCamera));
    }

    System.Collections.IEnumerator ResetMapCamera(MapCamera camera)
    {
        yield return new WaitForSeconds(1.0f);
        camera.FollowTarget(null, 10f);
    }

    /// <summary>
    /// Works like BuildModel but creates the copy at the prefab's world pose. When isfirst is true
    /// it also enables the first Animator found in the children.
    /// </summary>
    public void setModel(string name, Transform parentTar, bool isfirst)
    {
        string buildPath = string.Format("{0}{1}", modelPath, name);
        GameObject modelObj = Resources.Load(buildPath, typeof(GameObject)) as GameObject;
        GameObject modelItemObj = GameObject.Instantiate(modelObj, modelObj.transform.position, modelObj.transform.rotation);
        modelItemObj.transform.position = modelObj.transform.position;
        modelItemObj.transform.SetParent(parentTar);
        modelItemObj.transform.localPosition = modelItemObj.transform.position;
        modelItemObj.transform.localRotation = modelItemObj.transform.rotation;
        if (isfirst == true)
        {
            if (modelItemObj.GetComponentInChildren<Animator>() != null)
            {
                modelItemObj.GetComponentInChildren<Animator>().enabled = true;
            }
        }
    }
}
