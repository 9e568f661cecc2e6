/*
 * Shows a food's name and picture from FoodsTable for the id in param[0]. An optional Action in
 * param[1] runs on Close. The main panel's mask is shown while the window is open and hidden again
 * on Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class WShowFoods : BaseWindow
{
    public Image foodImg;
    public Text foodName;
    private Action _onPlayEnd;
    protected override void OnShow(params object[] param)
    {
        MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
        // The callback is taken only when a second parameter is passed.
        if (param.Length >= 2)
        {
            _onPlayEnd =  (Action)param[1];
        }
        // The id is parsed from the parameter's string form, so an int or a numeric string both
        // work.
        var id = int.Parse(param[0].ToString());
        foodName.text = TSingleton<TableDB>.Singleton.FoodsTable[id].m_FoodName;
        foodImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite("Prefabs/Food/", TSingleton<TableDB>.Singleton.FoodsTable[id].m_PictureName);
    }

    public void Close()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        OnDestroy();
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        if (_onPlayEnd != null)
        {
            _onPlayEnd();
        }
    }

}
