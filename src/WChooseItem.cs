/*
 * Lets the player pick one of three reward items for the current story point and previews the pick
 * on the map. OnShow finds the reward in StoryPointTable at the user's progressPlot. Init loads
 * the first three entries of that reward's m_UnlockContent as the choices, defaulting to the
 * first. Each choice button rebuilds the map model for the picked item. OnChange stores the pick
 * in the user's map data, saves and closes, then calls the optional callback passed as the first
 * show parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using System;

public class WChooseItem : BaseWindow {
    public GameObject btnContainer;
    private GameObject modelObj;
    public Image firstImage;
    public Image secondImage;
    public Image thirdImage;
    private int rewardId;
    private int chooseItem;
    private int chooseItemId;
    private Action _onPlayEnd;
    private GameObject curItem;
    private const string animatorPath = "Prefabs/Textures/";
    protected override void OnShow(params object[] param) {
        if(MapCamera.current != null) {
            MapCamera.current.operable = true;
        }
        if (param.Length >= 1) {
            _onPlayEnd = (Action)param[0];
        }
        rewardId = TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_RewardId;
        Init();
        // The reward's map object is looked up with the reward id plus 100; its transform parent
        // is where the first preview model is built.
        curItem = MapObjectManager.instance.GetMapObject(rewardId + 100).gameObject;
    }
    void Init() {
        chooseItem = 0;
        firstImage.sprite = TSingleton<RTexture>.Singleton.LoadItemsSprite(TSingleton<TableDB>.Singleton.ItemsTable[TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[0]].m_PictureName);
        secondImage.sprite = TSingleton<RTexture>.Singleton.LoadItemsSprite(TSingleton<TableDB>.Singleton.ItemsTable[TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[1]].m_PictureName);
        thirdImage.sprite = TSingleton<RTexture>.Singleton.LoadItemsSprite(TSingleton<TableDB>.Singleton.ItemsTable[TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[2]].m_PictureName);
        firstImage.SetNativeSize();
        secondImage.SetNativeSize();
        thirdImage.SetNativeSize();
        // chooseItem starts at 0, so calling OnChange without pressing a choice button keeps the
        // first choice.
        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
    }

    void Update() {

    }
    public void OnChange() {
        // The chosen item's first unlock entry decides which normal map entries it replaces. If
        // that entry is 7, every id in NormalLargeMapData whose NormalItemTable row also starts
        // with 7 is removed.
        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
        GameRecord.User.LargeMapData.Add(chooseItemId);
        List<int> replacedNormalIds = new List<int>();
        foreach (int normalId in GameRecord.User.NormalLargeMapData) {
            if (TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_UnlockContent[0] ==
                TSingleton<TableDB>.Singleton.NormalItemTable[normalId].m_UnlockContent[0]) {
                replacedNormalIds.Add(normalId);
            }
        }
        // Removal happens in a second loop because removing inside the first foreach would change
        // the collection while it is being enumerated.
        foreach (int id in replacedNormalIds) {
            GameRecord.User.NormalLargeMapData.Remove(id);
        }
        GameRecord.User.HaveBuyID.Add(chooseItemId);
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        OnSure();
        if (_onPlayEnd != null) {
            _onPlayEnd();
        }
    }

    public void OnSure() {
        transform.GetComponent<Animator>().SetInteger("state", 1);
        StartCoroutine(MoveEnd());
    }

    IEnumerator MoveEnd() {
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
    }

    public void btnFirst() {
        chooseItem = 0;
        ChooseState();
    }
    public void btnSecond() {
        chooseItem = 1;
        ChooseState();
    }

    public void btnThird() {
        chooseItem = 2;
        ChooseState();
    }
    void ChooseState() {
        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
        // While curItem is non-null, the reward's map object is replaced and the model is built
        // under its parent. Otherwise the previously built modelObj is replaced, under its own
        // parent.
        if (curItem != null) {
            MapObjectManager.instance.RemoveObject(curItem.GetComponent<MapItemObject>());
            modelObj = MapObjectManager.instance.BuildModel(TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_ModleName, curItem.transform.parent);
        }
        else {
            MapObjectManager.instance.RemoveObject(modelObj.GetComponent<MapItemObject>());
            modelObj = MapObjectManager.instance.BuildModel(TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_ModleName, modelObj.transform.parent);
        }
    }
}
