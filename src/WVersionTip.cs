using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player a newer version is out. param[0] is the title and param[1] the text. Either
/// button plays the close animation and runs onClose once; Update opens the store page first.
/// </summary>
public class WVersionTip : BaseWindow
{
    public Text title;
    public Text tips;

    public Action onClose;

    private string StoreUrl = "https://play.google.com/store/apps/details?id=com.example.puzzlegame";

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        if (param != null && param.Length >= 2)
        {
            title.text = param[0].ToString();
            tips.text = param[1].ToString();
        }
    }

    public void OnClickUpdate()
    {
        Application.OpenURL(StoreUrl);
        Close();
    }

    public void OnClickClose()
    {
        Close();
    }

    private void Close()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetInteger("state", 1);
        }
        else
        {
            Hide();
        }
        Action close = onClose;
        onClose = null;
        if (close != null)
        {
            close();
        }
    }
}
