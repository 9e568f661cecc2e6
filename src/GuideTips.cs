/*
 * Window that only activates its tip object when shown and ignores its parameters.
 */
using ClientCore;
using UnityEngine;

public class GuideTips : BaseWindow
{
    public GameObject tip;

    protected override void OnShow(params object[] param)
    {
        tip.SetActive(true);
    }
}
