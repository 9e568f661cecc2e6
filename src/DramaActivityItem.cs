using System;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An open festival in the Drama window's activity list: it counts down to the festival's end
/// (GameRecord.User.foodTime for the gourmet festival, PlayerData.LastJuiceTime for the juice one)
/// and a tap opens the festival's notice.
/// </summary>
public class DramaActivityItem : MonoBehaviour
{
    public Text TimeText;

    private ACTIVITY_TYPE _type;

    public void setInfo(ACTIVITY_TYPE type)
    {
        _type = type;
        RefreshTime();
    }

    void Update()
    {
        RefreshTime();
    }

    /// <summary>
    /// Hours include whole days, so 1 day 3 h reads 27; an end time that has passed or cannot be
    /// read shows 00:00:00.
    /// </summary>
    private void RefreshTime()
    {
        if (TimeText == null)
        {
            return;
        }
        string end = null;
        if (_type == ACTIVITY_TYPE.GOURMET)
        {
            end = GameRecord.User.foodTime;
        }
        else if (_type == ACTIVITY_TYPE.JUICE)
        {
            end = PlayerData.instance.LastJuiceTime;
        }
        TimeSpan left = TimeSpan.Zero;
        DateTime endTime;
        if (!string.IsNullOrEmpty(end) && DateTime.TryParse(end, out endTime) && endTime > DateTime.Now)
        {
            left = endTime - DateTime.Now;
        }
        int h = left.Hours + left.Days * 24;
        TimeText.text = h.ToString().PadLeft(2, '0') + ":" + left.Minutes.ToString().PadLeft(2, '0') + ":" +
                        left.Seconds.ToString().PadLeft(2, '0');
    }

    public void OnClickItem()
    {
        TSingleton<UIManager>.Singleton.ShowWindow("ActiveHint", new object[1] { _type }, UILayer.Popup);
    }
}
