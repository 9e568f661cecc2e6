/*
 * Singleton that holds a shared limit value and flips the saved music and effect toggles. After
 * each flip it raises a flag on every registered observer's AudioManager.
 */
using ClientCore;
using UnityEngine;
using System.Collections.Generic;
public class AudioGlobal : TSingleton<AudioGlobal>
{
    #region 限制播放个数相关属性及方法
    /// <summary>
    /// AudioMain.globalInit overwrites this default with the AudioGlobal row's millisecond value,
    /// or with 0.
    /// </summary>
    private int limited = 150; //限制播放个数
    public int Limited
    {
        get { return limited; }
        set { limited = value; }
    }
    #endregion


    private AudioGlobal()
    {

    }

    //全局设置背景音乐开关
    public void mSetMusicOnOff()
    {
        // The saved setting is flipped before the observers are flagged. Only a flag is set on
        // each observer; none is started or stopped here.
        GameRecord.System.SetMusicToggle(!GameRecord.System.IsMusicOn());
        //拿到观察者队列
        IList<AudioObserver> tmpAll = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < tmpAll.Count; i++)
        {
            //标志全局设置音乐开关有动作
            tmpAll[i].AudioManager.GlobalMusicFlag = true;
        }
    }


    //全局设置音效开关
    public void mSetSfxOnOff()
    {
        GameRecord.System.SetEffectMusicToggle(!GameRecord.System.IsEffectMusicOn());
        //拿到观察者队列
        IList<AudioObserver> tmpAll = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < tmpAll.Count; i++)
        {
            //标志全局设置音效开关有动作
            tmpAll[i].AudioManager.GlobalSfxflag = true;
        }
    }

}
