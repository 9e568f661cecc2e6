/*
 * Settings popup. Sound and music toggles are stored in PlayerData, and each shows an open or
 * closed sprite. The popup also has FB login and logout buttons, a share button, outside links for
 * support and rating, and an entry to the rename window. OnShow syncs both icons with the stored
 * flags and calls InitFbState, and a successful login calls InitFbState again. Pressing Escape or
 * calling Clsoe plays the closing animation and then hides the main panel mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
public class WGameSetting : BaseWindow {
    /// <summary>
    /// Index 0 is shown when logged out and index 1 when logged in, so the array needs two entries.
    /// </summary>
    public Button[] FbState;
    public Button ShareButton;
    public Image SoundButton;
    public Sprite soundOpen;
    public Sprite soundClose;
    public Image MusiceButton;
    public Sprite musicOpen;
    public Sprite musicCloese;
   
    private string RateUrl = "https://play.google.com/store/apps/details?id=com.sample.matchpuzzle";
    private string SupportUrl = "https://www.facebook.com/sample.puzzle.studio";


    protected override void OnShow(params object[] param)
    {
        if (PlayerData.instance.isSoundOpen)
        {
            SoundButton.sprite = soundOpen;
        }
        else if (!PlayerData.instance.isSoundOpen)
        {
            SoundButton.sprite = soundClose;
        }
        if (PlayerData.instance.IsMusicOpen)
        {
            MusiceButton.sprite = musicOpen;
        }
        else if(!PlayerData.instance.IsMusicOpen)
        {
            MusiceButton.sprite = musicCloese;
        }
        InitFbState();
    }
    void InitFbState()
    {
        // Hidden first; the login check below then sets it to match the state.
        ShareButton.gameObject.SetActive(false);
        
        if (LoginGame.instance.isFBLogin())
        {
            FbState[0].gameObject.SetActive(false);
            FbState[1].gameObject.SetActive(true);
            ShareButton.gameObject.SetActive(true);
        }
        else
        {
            FbState[0].gameObject.SetActive(true);
            FbState[1].gameObject.SetActive(false);
            ShareButton.gameObject.SetActive(false);
        }
    }
    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Clsoe();
        }
    }

    public void SoundSetting()
    {
        // Only the stored flag and the icon change here; music also starts or stops its audio
        // source at once.
        if (PlayerData.instance.isSoundOpen)
        {
            PlayerData.instance.isSoundOpen = false;
            SoundButton.sprite = soundClose;
        }
        else if (!PlayerData.instance.isSoundOpen)
        {
            PlayerData.instance.isSoundOpen = true;
            SoundButton.sprite = soundOpen;
        }
        
    }
    public void MusicSetting()
    {
        if (PlayerData.instance.IsMusicOpen)
        {
            PlayerData.instance.IsMusicOpen = false;
            // Stops the SoundManager music source right away rather than waiting for the next
            // track.
            SoundManager.instance.music.Stop();
            MusiceButton.sprite = musicCloese;
        }
        else if(!PlayerData.instance.IsMusicOpen)
        {
            PlayerData.instance.IsMusicOpen = true;
            SoundManager.instance.music.Play();
            MusiceButton.sprite = musicOpen;
        }
    }
    public void Clsoe()
    {
        StartCoroutine(waitClose());
    }
    IEnumerator waitClose()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
    }
    public void LoginFb()
    {
        // The callback refreshes the login buttons and the share button once login completes.
        LoginGame.instance.Login(delegate
        {
            InitFbState();
        });
    }
    public void LoginOutFb()
    {
        LoginGame.instance.OnClickFBLoginOut();
        // After logout the window closes rather than refreshing its buttons.
        Clsoe();
    }

    public void Support()
    {
        Application.OpenURL(SupportUrl);
    }
    public void RateUs()
    {
        Application.OpenURL(RateUrl);
    }
    public void ChangeName()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        // Starts the closing animation, and when the 0.5 s tween completes it opens the rename
        // window, passing an empty action and true as its parameters.
        LeanTween.moveZ(gameObject, 0, 0.5f).setOnComplete(
            ()=>{
                System.Action action = delegate
                {
                };
                TSingleton<UIManager>.Singleton.ShowWindow("ComeUPName", new object[] { action, true }, UILayer.Popup, null);
            }
            );
    }
    public void FBShare()
    {
        LoginGame.instance.OnClickFBShare();
    }
    public void FBCheckMyInfo()
    {
       
    }
    public void FBCheckFriendInfo()
    {
        
    }
    public void FBCheckFriendInviteInfo()
    {
        
    }
}
