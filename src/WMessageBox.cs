/*
 * A message box. OnShow takes the title and tip text from its first two parameters. Sure only
 * invokes onSure. Continue invokes onContinue, plays close state 1 and destroys the window 0.33 s
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class WMessageBox : BaseWindow
{
    public Text title;
    public Text tips;

    public Action onSure;
    public Action onContinue;

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        // With fewer than two parameters the texts keep whatever they last showed.
        if (param.Length >= 2)
        {
            title.text = param[0].ToString();
            tips.text = param[1].ToString();
        }
    }

    public void OnClickSure()
    {
        if (onSure != null)
        {
            onSure();
        }
    }

    IEnumerator waitForClose()
    {
        transform.GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
    }

    public void OnClickContinue()
    {
        if (onContinue != null)
        {
            onContinue();
        }
        StartCoroutine(waitForClose());
    }
}
