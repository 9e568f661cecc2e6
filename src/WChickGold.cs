/*
 * Popup over the main panel that leads into a level. OnShow raises the main panel mask. If the
 * newbie guide is unfinished and the current guide step has scene 2 and type 1, it sets _hasGuide
 * and starts the guide after 2 seconds; while that flag is set, Escape and OpenStartGame are
 * ignored. Confirming closes the popup and either enters the game scene at the user's level or
 * opens StartLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class WChickGold : BaseWindow
{
    public GameObject Click;
    private bool _hasGuide;
    public WChickGold() {
    }
    protected override void OnShow(object[] param) {
        Click.SetActive(true);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
        if (!PlayerData.instance.IsFinishGuide) {
            var table = TSingleton<TableDB>.Singleton.NewbieGuideTable;
            if (table.ContainsRow(PlayerData.instance.GuideId)) {
                var row = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
                if (row != null) {
                    // Any existing guide row disables this window's Button, even when the guide
                    // step checked below does not match.
                    GetComponent<Button>().interactable = false;
                    if (GuideManager.instance.curGuideCfg.m_Scene == 2 && GuideManager.instance.curGuideCfg.m_GuideType == 1) {
                        _hasGuide = true;
                        StartCoroutine(ShowGuide());
                    }
                }
            }
        }
    }
    void Update()
    {
        // Escape closes the popup only on Android and only while no guide is pending.
        if (!_hasGuide && Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
            Close();
        }
    }
    private IEnumerator ShowGuide() {
        yield return new WaitForSeconds(2f);
        GuideManager.instance.ShowGuide();
        _hasGuide = false;
    }
    public void Close() {
       StartCoroutine(waitForClose());
    }

    IEnumerator waitForClose() {
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        Click.SetActive(false);
    }

    protected override void OnAnimationStateExit(AnimatorStateInfo stateInfo) {
        base.OnAnimationStateExit(stateInfo);
        var window = TSingleton<UIManager>.Singleton.GetWindow("StartLevel");
        if (window != null && window.visible) {
            MapCamera.current.operable = false;
        }
    }
    public void OpenStartGame() {
        if (_hasGuide) {
            return;
        }

        StartCoroutine(waitToStart());
    }
    IEnumerator waitToStart() {
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
        var curGuideCfg = GuideManager.instance.curGuideCfg;
        // A guide config with a positive m_NextId skips StartLevel and enters the level directly.
        // With no config, or an m_NextId of 0 or less, StartLevel is shown instead.
        if (curGuideCfg!= null && curGuideCfg.m_NextId > 0) {
            TSingleton<Scene>.Singleton.EnterScene((int)SceneType.GAME, GameRecord.User.level);
        } else {
            TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0], UILayer.Popup, null);
        }

        TSingleton<UIManager>.Singleton.DestroyWindow("Drama", false);
        Click.SetActive(false);
    }
}
