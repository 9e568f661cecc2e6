/*
 * Drives a loading screen through a sequence of flags checked in Update. First it waits for the
 * intro animation to finish, then starts an async load of Scene.SceneName and shows a tip. When
 * the load is done, it preloads objects once and then calls OperationDone once after the scene
 * reports m_LoadObjectEnd. Scene.OnLoadingEnd and music are called until Scene.IsLoadingEnd
 * reports true. After that, waitForClose plays the closing animation, preloads UI, opens the
 * follow-up window and destroys the loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using ClientCore;
using Scene = ClientCore.Scene;

public class WLoader : BaseWindow
{
    public static WLoader current;

    public ClientVoidDelegate onLoadingEnd;

    private bool loadingEnd;
    private bool preloadObj;
    private bool preloadUI;
    private bool callIsDone;
    AsyncOperation sceneLoad;
    private bool isAniEnd;
    [SerializeField]
    private Text loadText;
    private string[] loadStr = new string[4]{ "Loading", "Loading.", "Loading..", "Loading..."};

    private Animator animator;
    private AnimatorStateInfo stateInfo;
    public RectTransform[] PicTips;
    public Text TipsText;
    int tipIndex = 0;
    void Awake()
    {
        current = this;
    }

    protected override void OnShow(params object[] param)
    {
        loadingEnd = false;
        callIsDone = false;
        StartCoroutine(LoadTextAni());
        animator = GetComponent<Animator>();
        // Random.Range with int bounds excludes 4, so tipIndex is 0 to 3. That picks LoadingTable
        // rows 1 to 4 and one of four PicTips entries.
        tipIndex = UnityEngine.Random.Range(0, 4);
        TipsText.text = TSingleton<TableDB>.Singleton.LoadingTable[tipIndex + 1].m_Text;
        SoundManager.instance.PlayAudio(6, 0);
    }

    void Update()
    {
        try
        {
            if (!isAniEnd)
            {
                stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                // The scene load starts only after the animation on layer 0 has played through
                // once.
                if (stateInfo.normalizedTime >= 1)
                {
                    sceneLoad = SceneManager.LoadSceneAsync(TSingleton<Scene>.Singleton.SceneName);
                    PicTips[tipIndex].gameObject.SetActive(true);
                    isAniEnd = true;
                }
            }
            else if (!loadingEnd)
            {
                if (!TSingleton<Scene>.Singleton.IsLoadingEnd())
                {

                    if (sceneLoad.isDone)
                    {
                        // The object preload and the OperationDone call are each guarded by a
                        // flag, so each happens once even though this branch runs every frame.
                        if (!preloadObj)
                        {
                            preloadObj = true;
                            SoundManager.instance.SwitchScene(TSingleton<Scene>.Singleton.SceneType);
                            TSingleton<Scene>.Singleton.PreLoadObject();
                        }
                        if (!callIsDone && TSingleton<Scene>.Singleton.m_LoadObjectEnd)
                        {
                            callIsDone = true;
                            OperationDone();
                        }
                        // This block repeats every frame until Scene.IsLoadingEnd reports true,
                        // calling OnLoadingEnd and PlayMusic on each of those frames.
                        if (callIsDone && sceneLoad.isDone )
                        {
                            TSingleton<Scene>.Singleton.OnLoadingEnd();
                            if (SceneManager.GetActiveScene().name == "MainScene")
                                UIBlackScreen.FadeIn();
                            switch (TSingleton<ClientCore.Scene>.Singleton.SceneType)
                            {
                                case SceneType.GAME:
                                    SoundManager.instance.PlayMusic("bgm_Game", true);
                                    break;
                                case SceneType.HALL:
                                    SoundManager.instance.PlayMusic("bgm_main", true);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    loadingEnd = true;
                    PicTips[tipIndex].gameObject.SetActive(false);
                    TipsText.gameObject.SetActive(false);
                    loadText.gameObject.SetActive(false);
                    StartCoroutine(waitForClose());
                }
            }
        }
        catch (Exception e)
        {
            // An exception is logged and the frame ends; the next frame retries from the same
            // flags.
            ToolsFunctions.Log(e);
            return;
        }
    }

    /// <summary>
    /// In the hall scene, a set isShowFoodActive flag opens the Gourmetfestival window. current is
    /// cleared before the loader destroys its own window.
    /// </summary>
    private void OnLoadingEnd()
    {
        switch (TSingleton<Scene>.Singleton.SceneType)
        {
            case SceneType.GAME:
                break;
            case SceneType.HALL:
                if (TSingleton<ItemManager>.Singleton.isShowFoodActive)
                {
                    TSingleton<UIManager>.Singleton.ShowWindow("Gourmetfestival");
                }
                break;
        }

        current = null;
        TSingleton<UIManager>.Singleton.DestroyWindow(gameObject.name);
    }

    IEnumerator waitForClose()
    {
        if(TSingleton<Scene>.Singleton.SceneType == SceneType.HALL)
        {
            MapObjectManager.instance.PreLoad();
        }
        GetComponent<Animator>().SetBool("isClose", true);
        SoundManager.instance.PlayAudio(7, 0);
        // Waits 0.967 s after starting the closing animation before the UI preload and teardown.
        yield return new WaitForSeconds(0.967f);
        TSingleton<Scene>.Singleton.PreLoadUI();
        OnLoadingEnd();
    }

    private void OperationDone()
    {
        // Unloads unreferenced assets, tells the scene the operation is done, then forces a
        // garbage collection.
        Resources.UnloadUnusedAssets();
        TSingleton<Scene>.Singleton.OperationIsDone();
        GC.Collect();
    }

    protected override void OnDestroy()
    {
        // Stops LoadTextAni, whose loop never exits on its own, and any pending waitForClose.
        StopAllCoroutines();
        base.OnDestroy();
    }

    IEnumerator LoadTextAni()
    {
        int i = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            // Cycles the four strings every 0.2 s: for example, i = 5 shows "Loading.".
            loadText.text = loadStr[i % 4];
            i++;
        }
    }
}
