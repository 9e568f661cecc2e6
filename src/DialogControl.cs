/*
 * Shows a text bubble over a chosen map object and keeps it pinned there each frame. ShowMes
 * stores the speaker id, copies the text and activates bgText; while the bubble is shown, Update
 * converts that object's world position to screen space through the map camera and adds a fixed
 * offset. HideMes deactivates it. Start must have found the camera tagged "SceneCamera" before
 * Update can place the bubble.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class DialogControl : MonoBehaviour
{
    public Text bgText;
    public Text showText;
    MapCamera _mapCamera;
    #region Instance
    static DialogControl _instance;
    public static DialogControl instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion
    private bool isShow = false;
    /// <summary>
    /// Screen-space offset in pixels, added to the speaker's projected position so the bubble sits
    /// above and to the right of it.
    /// </summary>
    private Vector3 offset = new Vector3(82.46118f,160.11047f,0);
    private int speakerId = 1;
    void Awake()
    {
        _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        bgText.gameObject.SetActive(false);
        _mapCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>().GetComponent<MapCamera>();
    }

    void Update()
    {
        if (isShow) {
            // The actor with speakerId must still be on the map while the bubble is visible.
            Vector3 speakerScreenPos = _mapCamera.GetComponent<Camera>().WorldToScreenPoint(MapObjectManager.instance.GetMapObject(speakerId).transform.position);
            bgText.transform.position = speakerScreenPos + offset;
        }
    }

    public void ShowMes(int ActorId,string str)
    {
        isShow = true;
        speakerId = ActorId;
        bgText.gameObject.SetActive(true);
        // Both texts get the same string, so the background and foreground copies stay in sync.
        bgText.text = showText.text = str;
    }

    public void HideMes()
    {
        isShow = false;
        bgText.gameObject.SetActive(false);
    }
}
