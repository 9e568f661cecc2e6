/*
 * Loads item model prefabs from Resources under "Prefabs/Models/" and instantiates them. On Start,
 * a coroutine walks the user's LargeMapData item ids. For each id it looks up the model name in
 * ItemsTable and calls setModel, which places the instance at the prefab's own position and
 * rotation. BuildModel does the same, but it parents the result under CoffeeShop and returns it.
 * Awake publishes the component through the static instance field.
 */
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;

public class ModelControl : MonoBehaviour
{
    public GameObject CoffeeShop;
    private const string modelPath = "Prefabs/Models/";
    private const string aniPath = "Prefabs/Models/";
    public static ModelControl instance;
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        InitItem();
    }
    // Update is called once per frame
    void Update()
    {
    }

    public void InitItem()
    {
        StartCoroutine(CreateModel());
    }

    IEnumerator CreateModel()
    {
        foreach (int itemId in GameRecord.User.LargeMapData)
        {
            setModel(TSingleton<TableDB>.Singleton.ItemsTable[itemId].m_ModleName,itemId);
            // Waiting for the end of the frame spreads the loading, so each frame instantiates one
            // model.
            yield return new WaitForEndOfFrame();
        }
    }

    public void setModel(string name,int itemId)
    {
        TableItems itemsTable = TSingleton<TableDB>.Singleton.ItemsTable[itemId];
        string modelName = string.Format("{0}{1}", modelPath, name);
        GameObject obj = Resources.Load(modelName, typeof(GameObject)) as GameObject;
        var Item = GameObject.Instantiate(obj, obj.transform.position, obj.transform.rotation);
        Item.transform.position = obj.transform.position;
    }

    public GameObject BuildModel(string name,int itemId)
    {
        TableItems itemsTable = TSingleton<TableDB>.Singleton.ItemsTable[itemId];
        string modelName = string.Format("{0}{1}", modelPath, name);
        GameObject obj = Resources.Load(modelName, typeof(GameObject)) as GameObject;
        var Item = GameObject.Instantiate(obj, obj.transform.position, obj.transform.rotation);
        // SetParent keeps the world pose, so the model stays where the prefab placed it inside
        // CoffeeShop.
        Item.transform.SetParent(CoffeeShop.transform);
        return Item;
    }
    void CreateItemsAni(string name,Transform parentTra)
    {
        string itemName = string.Format("{0}{1}", aniPath, name);
        GameObject obj = Resources.Load(itemName, typeof(GameObject)) as GameObject;
        // The prefab's local pose is used as the world pose here. After parenting, that world
        // value is copied back as the local value, so the instance ends up with the prefab's local
        // offset relative to parentTra.
        var Item = GameObject.Instantiate(obj, obj.transform.localPosition, obj.transform.localRotation);
        Item.transform.SetParent(parentTra);
        Item.transform.localPosition = Item.transform.position;
        Item.transform.localRotation = Item.transform.rotation;
    }

    /// <summary>
    /// Uses the same placement steps as CreateItemsAni, but loads from modelPath.
    /// </summary>
    void SetItems(string name, Transform parentTra)
    {
        string itemName = string.Format("{0}{1}", modelPath, name);
        GameObject obj = Resources.Load(itemName, typeof(GameObject)) as GameObject;
        var Item = GameObject.Instantiate(obj, obj.transform.localPosition, obj.transform.localRotation);
        Item.transform.SetParent(parentTra);
        Item.transform.localPosition = Item.transform.position;
        Item.transform.localRotation = Item.transform.rotation;
    }
}
