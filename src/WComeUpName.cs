/*
 * Name entry popup. OnShow raises the main panel mask and clears the field. It takes an optional
 * callback in param[0] and an optional bool in param[1] that shows the close button. OnClickOK
 * accepts the name only if it is 1 to 10 bytes long, stores it in PlayerData and closes, which
 * hides the mask and runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using System.Text;
using System;

public class WComeUpName : BaseWindow {
    public InputField nameInput;
    public Text notText;
    private Action _onPlayEnd;
    public GameObject CloseButton;
    private bool isOpenClose;
    public void OnClickOK() {
        // Length is counted in bytes of Encoding.Default, not in characters, so a character that
        // encodes to several bytes uses up more of the 10.
        byte[] byteArr = System.Text.Encoding.Default.GetBytes(nameInput.text);
        if (byteArr.Length > 0 && byteArr.Length < 11) {
            PlayerData.instance.playerName = nameInput.text;
            Close();
        }
        else {
            nameInput.text = string.Empty;
            notText.text = "1 - 10 Char";
        }
    }
    protected override void OnShow(params object[] param) {
        MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
        CloseButton.gameObject.SetActive(false);
        nameInput.text = string.Empty;
        notText.text = string.Empty;
        if (param.Length > 0) {
            _onPlayEnd = (Action)param[0];
            if (param.Length > 1) {
                isOpenClose = (bool)param[1];
                if (isOpenClose)
                {
                    CloseButton.gameObject.SetActive(true);
                }
            }
        }
    }
    public void Close() {
        GetComponent<Animator>().SetInteger("state", 1);
        OnDestroy();
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        if (_onPlayEnd != null) {
            _onPlayEnd();
        }
    }
}
