/*
 * Guide overlay window. OnShow lays out text, head, finger or arrow from the row GuideManager
 * passes in; when the row names a window element, it moves that element under this overlay so it
 * stays clickable and hooks its first button. Completion comes back through OnClickTapBtn for tap
 * steps or OnClick for the moved button: both return the element to its saved parent, complete the
 * step through GuideManager and may load m_NextId. For board steps, SetDeleaget hands clickCheck
 * and dragCheck to GridManager so only moves on the row's pieces2 cells are accepted. _lastTrans
 * and _lastParent carry state from showing to clicking.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using ClientCore;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 新手引导板
/// 1.通过点击其他按钮的形式展开引导
/// 2.创建UI并引导
/// 3.可交互UI
/// </summary>
public class NewbieGuideControl : BaseWindow,DataDirtyInterface
{
    /// <summary>
    /// 手指指示
    /// </summary>
    public RectTransform finger;

    /// <summary>
    /// 引导人物头像
    /// </summary>
    [SerializeField]
    private Image HeadImage;

    /// <summary>
    /// 引导文本
    /// </summary>
    [SerializeField]
    private Text guideText;
    /// <summary>
    /// Text used with the right head; guideTemp gets the same content.
    /// </summary>
    [SerializeField]
    private Text guideText2;
    [SerializeField]
    private Text guideTemp;
    /// <summary>
    /// 引导材质（决定引导覆盖层的区域）
    /// </summary>
    [SerializeField]
    private Image GuideMask;

    /// <summary>
    /// 任意点击区域UI
    /// </summary>
    [SerializeField]
    private Button tapBtn;

    /// <summary>
    /// 所有可以运动的阴影
    /// </summary>
    [SerializeField]
    private RectTransform[] ResizeShadow;
    /// <summary>
    /// 任意点击提示
    /// </summary>
    [SerializeField]
    private GameObject TapCon;
    /// <summary>
    /// 点击截止提示
    /// </summary>
    [SerializeField]
    private GameObject Tips;
    /// <summary>
    /// 引导区域位置
    /// </summary>
    public RectTransform guideRectTrans;
    public GameObject leftHeadImg;
    public GameObject rightHeadImg;
    public RectTransform arrowImg;
    /// <summary>
    /// 引导模式下是否可交互。
    /// </summary>
    private bool isIntractive;
    /// <summary>
    /// Set in Awake; GuideManager reaches the overlay through it, so it refers to the instance that
    /// woke most recently.
    /// </summary>
    public static NewbieGuideControl instance;
    private Transform _curTrans;
    /// <summary>
    /// 最后的父节点
    /// </summary>
    private Transform _lastParent;
    /// <summary>
    /// Element moved out of its window by OnShow, returned to _lastParent on click; null when
    /// nothing is moved.
    /// </summary>
    private Transform _lastTrans;
    void Awake()
    {
        instance = this;
        // All pointers start hidden; OnShow decides which one to show.
        finger.gameObject.SetActive(false);
        leftHeadImg.SetActive(false);
        rightHeadImg.SetActive(false);
        arrowImg.gameObject.SetActive(false);
    }

    void Start()
    {
    }
    /// <summary>
    /// 引导图片初始化
    /// </summary>
    private void ImageInit()
    {
        // Reads the row through PlayerData.GuideId, so SetGuide must have run; after
        // SetNativeSize, each ResizeShadow is widened to the mask width and keeps its own height.
        TableNewbieGuide newGuideCfg = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
        GuideMask.sprite = TSingleton<RTexture>.Singleton.LoadSprite(newGuideCfg.m_transformPath);
        // Position fields are three-element string arrays parsed as x, y, z.
        GuideMask.transform.localPosition = new Vector3(float.Parse(newGuideCfg.m_OperationContentPos[0]), float.Parse(newGuideCfg.m_OperationContentPos[1]), float.Parse(newGuideCfg.m_OperationContentPos[2]));
        GuideMask.transform.localEulerAngles = new Vector3(0, 0, newGuideCfg.m_Rotation);
        GuideMask.SetNativeSize();
        for (int i = 0; i < ResizeShadow.Length; i++)
            ResizeShadow[i].sizeDelta = new Vector2(GuideMask.rectTransform.sizeDelta.x, ResizeShadow[i].sizeDelta.y);
    }


    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        // param[0] is the row sent by GuideManager.ShowGuide.
        var guideCfg=param[0] as TableNewbieGuide;
        guideText.text = guideText2.text = guideTemp.text = guideCfg.m_GuideContent;
        // Type 2 is a board step: the full-screen image is turned off so the board shows through,
        // and the settings button is disabled until OnHide turns it back on in GameScene. Other
        // steps show the image again.
        if (guideCfg.m_GuideType == 2)
        {
            gameObject.GetComponent<Image>().enabled = false;
            if (GamePanelControl.instance != null)
            {
                GamePanelControl.instance.SettingButton.GetComponent<Button>().enabled = false;
            }
        }
        else
        {
            gameObject.GetComponent<Image>().enabled = true;
        }
        // The tap-anywhere button is shown only when m_needTap2 is 1.
        if (guideCfg.m_needTap2 == 1)
        {

            tapBtn.gameObject.SetActive(true);
        }
        else
        {

            tapBtn.gameObject.SetActive(false);
        }
        //文本&头像
        if (guideCfg.m_HeadSide == 0)
        {
            // Head side 0 pairs the left head with guideText and 1 pairs the right head with
            // guideText2; any other value leaves both as they were last set.
            leftHeadImg.SetActive(true);
            rightHeadImg.SetActive(false);
            guideText.gameObject.SetActive(true);
            guideText2.gameObject.SetActive(false);
        }
        else if (guideCfg.m_HeadSide == 1)
        {
            leftHeadImg.SetActive(false);
            rightHeadImg.SetActive(true);
            guideText.gameObject.SetActive(false);
            guideText2.gameObject.SetActive(true);
        }

        //文本位置
        guideRectTrans.anchoredPosition = new Vector3(float.Parse(guideCfg.m_GuideContentPos[0])
            , float.Parse(guideCfg.m_GuideContentPos[1]), float.Parse(guideCfg.m_GuideContentPos[2]));

        //箭头
        if (guideCfg.m_ShowArrowImg == 0)
        {
            // m_ShowArrowImg 0 shows the animated finger, with the Animator integer "Shouzhi"
            // taken from m_fingerAnimation, and 1 shows the static arrow; both are placed at
            // m_OperationContentPos.
            arrowImg.gameObject.SetActive(false);
            finger.gameObject.SetActive(true);
            finger.anchoredPosition = new Vector3(float.Parse(guideCfg.m_OperationContentPos[0]), float.Parse(guideCfg.m_OperationContentPos[1]), float.Parse(guideCfg.m_OperationContentPos[2]));
            //行为图片
            finger.GetComponentInChildren<Animator>().SetInteger("Shouzhi", guideCfg.m_fingerAnimation);
        }
        else if (guideCfg.m_ShowArrowImg == 1)
        {
            finger.gameObject.SetActive(false);
            arrowImg.gameObject.SetActive(true);
            arrowImg.anchoredPosition = new Vector3(float.Parse(guideCfg.m_OperationContentPos[0]), float.Parse(guideCfg.m_OperationContentPos[1]), float.Parse(guideCfg.m_OperationContentPos[2]));
        }        
        else
        {
            finger.gameObject.SetActive(false);
            arrowImg.gameObject.SetActive(false);
        }
        //需要设置的挪过去
        if (!string.IsNullOrEmpty(guideCfg.m_WindowName)
        && !string.IsNullOrEmpty(guideCfg.m_transformPath))
        {
            // Example: path "Panel/Grid/PlayBtn" splits into three parts, parentPath builds
            // "/Panel/Grid", and Substring(1) drops the leading slash so Find resolves
            // "Panel/Grid" under the window; a one-part path uses the window itself as the parent.
            var win = UIManager.instance.GetWindow(guideCfg.m_WindowName);
            var path = guideCfg.m_transformPath.Split('/');
            if (path.Length > 1)
            {
                string parentPath = string.Empty;
                for (int i = 0; i < path.Length - 1; i++)
                    parentPath += "/" + path[i];
                _lastParent = win.transform.Find(parentPath.Substring(1));
            }
            else
            {
                _lastParent = win.transform;
            }

            var trans = win.transform.Find(guideCfg.m_transformPath);
            // Reparenting under the overlay draws the element above it until OnClick or
            // OnClickTapBtn puts it back under _lastParent.
            trans.SetParent(transform);
            _lastTrans = trans;
            var buttons = trans.GetComponentsInChildren<Button>();
            // Only the first Button found on the element or its children gets OnClick, and OnClick
            // removes that same listener.
            if (buttons.Length > 0)
                buttons[0].onClick.AddListener(OnClick);

            // Placing the finger inside the element makes m_OperationContentPos relative to it;
            // both click handlers move the finger back under this transform.
            finger.SetParent(trans);
            Vector3 pos = new Vector3(float.Parse(guideCfg.m_OperationContentPos[0])
            , float.Parse(guideCfg.m_OperationContentPos[1]), float.Parse(guideCfg.m_OperationContentPos[2]));
            finger.anchoredPosition = pos;
            finger.gameObject.SetActive(guideCfg.m_ShowArrowImg == 0);
        }
    }
    protected override void OnHide()
    {
        // Turns the settings button, disabled for board steps in OnShow, back on, but only in
        // GameScene.
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            if (GamePanelControl.instance != null)
            {
                GamePanelControl.instance.SettingButton.GetComponent<Button>().enabled = true;
            }
        }

        base.OnHide();
    }
    /// <summary>
    /// 引导任意点击按钮交互
    /// </summary>
    public void OnClickTapBtn()
    {
        finger.gameObject.SetActive(false);
        finger.SetParent(transform);
        // A tap step without a window element has moved nothing here.
        if (_lastTrans != null)
        {
            _lastTrans.SetParent(_lastParent);
            _lastTrans = null;
        }

        // guideCfg is read before CompleteGuide, which clears the current row.
        Hide();
        var guideCfg = GuideManager.instance.curGuideCfg;
        GuideManager.instance.CompleteGuide(guideCfg.m_ID);
        if (guideCfg != null && guideCfg.m_NextId > 0)
        {
            GuideManager.instance.SetGuide(guideCfg.m_NextId);
			// The next step is shown at once only if it is a UI step (type 1) or a board step
			// whose m_Scene equals the current scene type as an int; otherwise it stays loaded for
			// a later ShowGuide.
			if(GuideManager.instance.curGuideCfg.m_GuideType == 1 || (GuideManager.instance.curGuideCfg.m_GuideType == 2 && (int)TSingleton<ClientCore.Scene>.Singleton.SceneType == GuideManager.instance.curGuideCfg.m_Scene) )
                GuideManager.instance.ShowGuide();
        }
        else 
        {
            //消除教学结束
            GridManager.Instance().createManager.guide.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 点击交互
    /// </summary>
    private void OnClick()
    {
        // Undoes the move made in OnShow and unhooks the button before completing the step; it
        // relies on _lastTrans having been set there.
        finger.gameObject.SetActive(false);
        finger.SetParent(transform);
        _lastTrans.SetParent(_lastParent);
        var buttons = _lastTrans.GetComponentsInChildren<Button>();
        if (buttons.Length > 0)
            buttons[0].onClick.RemoveListener(OnClick);
        _lastTrans = null;

        var guideCfg = GuideManager.instance.curGuideCfg;
        GuideManager.instance.CompleteGuide(guideCfg.m_ID);
        if (guideCfg != null && guideCfg.m_NextId > 0)
        {
            GuideManager.instance.SetGuide(guideCfg.m_NextId);
        }
        // Step 22 goes straight on to the step SetGuide just loaded; other steps hide the overlay
        // and leave any next step for a later ShowGuide.
        if(guideCfg.m_ID == 22)
        {
            GuideManager.instance.ShowGuide();
        }
        else
        {
            Hide();
        }
    }
    public void SetDeleaget()
    {
        //发送点击委托
        if (GuideManager.instance.curGuideCfg.m_GuideType == 2)
        {
            GridManager.Instance().clickDeleaget = new ClientClickDeleaget(clickCheck);
            GridManager.Instance().dragDelegate = new ClientDragDelegate(dragCheck);
        }
    }
    public void CleanDeleaget()
    {
        GridManager.Instance().clickDeleaget = null;
        GridManager.Instance().dragDelegate = null;
    }
    /// <summary>
    /// Runs through OnDataChange, reading the row by PlayerData.GuideId, and sets isIntractive,
    /// which TapClick checks.
    /// </summary>
    void init()
    {

        TableNewbieGuide newGuideCfg = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
        HeadImage.transform.localPosition = new Vector3(float.Parse(newGuideCfg.m_GuideContentPos[0])
            , float.Parse(newGuideCfg.m_GuideContentPos[1]), float.Parse(newGuideCfg.m_GuideContentPos[2]));
        guideText.text = guideText2.text = guideTemp.text = newGuideCfg.m_GuideContent;

        if (newGuideCfg.m_GuideType == 1 && !string.IsNullOrEmpty(newGuideCfg.m_WindowName))
        {
            if (newGuideCfg.m_ID == 13)
            {
                // Step 13 shows the Tips prompt and leaves the overlay interactive.
                Tips.SetActive(true);
                isIntractive = true;
            }
            else
            {
                if (!newGuideCfg.m_WindowName.Equals(""))
                {
                    TapCon.SetActive(false);
                    // Sends the element path with "Tutorial" to UIManager and clears isIntractive,
                    // so a later TapClick ends the tutorial.
                    TSingleton<UIManager>.Singleton.OnDataChange(newGuideCfg.m_transformPath, "Tutorial");
                    isIntractive = false;
                }
                else
                {
                    TapCon.SetActive(true);
                    isIntractive = true;
                }
            }
        }
        else if (newGuideCfg.m_GuideType == 2)
        {
            isIntractive = true;
            TapCon.SetActive(false);
            //发送点击委托
            if (newGuideCfg.m_PiecePos2.Length == 1)
            {
                GridManager.Instance().clickDeleaget = new ClientClickDeleaget(clickCheck);
            }
            //发送滑动委托
            if (newGuideCfg.m_PiecePos2.Length == 2)
            {
                GridManager.Instance().dragDelegate = new ClientDragDelegate(dragCheck);
            }

        }
    }
    public void OnDataChange(params object[] os)
    {
        init();
    }
    /// <summary>
    /// 点击任意地屏幕，发送教学结束
    /// </summary>
    public void TapClick()
    {
        // Acts only when not interactive: reports event 2 and finishes the tutorial.
        if (!isIntractive)
        {
			StatManager.instance.OperateEvent(2);
            TSingleton<TutorialManager>.Singleton.finishTutorial();
        }
    }
    //点击委托控制
    private bool clickCheck(int x,int y)
    {
        TableNewbieGuide guideCfg = GuideManager.instance.curGuideCfg;
        // Accepts only the first pieces2 cell; with pieces2[0] at (2,3), a click on (2,3) passes
        // and one on (2,4) is refused.
        if (guideCfg.pieces2[0].x==x&& guideCfg.pieces2[0].y==y)
        {
            return true;
        }
        return false;
    }
    //滑动委托控制
    private bool dragCheck(int x, int y,Point direction)
    {
        List<Point> pieces=GuideManager.instance.curGuideCfg.pieces2;
        // Both the source and target cells must be in pieces2; with (2,3) and (3,3), a drag from
        // (2,3) in direction (1,0) passes, the reverse from (3,3) in direction (-1,0) passes, and
        // direction (0,1) to (2,4) is refused.
        if (isExist(pieces, x, y)&& isExist(pieces, x+direction.x, y+direction.y))
        {
            return true;
        }
        return false;
    }
    bool isExist(List<Point> sample, int x, int y)
    {

        for (int i = 0; i < sample.Count; i++)
        {
            if (sample[i].x == x && sample[i].y == y)
            {
                return true;
            }
        }
        return false;
    }
}
