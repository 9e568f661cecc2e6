/*
 * Singleton that creates sound-effect objects under a root GameObject and sends pause, resume and
 * stop to every registered observer. Init must supply the root before eventInit runs. eventInit
 * uses one id to look up both the AudioFile row, which gives the file name, and the AudioGlobal
 * row, which gives the limit. It then calls audioSet and destroys the new object if that call
 * leaves no AudioSource.
 */
using ClientCore;
using UnityEngine;
using System.Collections.Generic;
public class AudioMain : TSingleton<AudioMain>
{
    //音频区域GameObject
    GameObject audio;
    AudioManager audioManager;
    private AudioBusGroups audioBusGroups;

    int action;
    int define;
    int delay;

    float mesc = 0.001f;
    float volumeUnit = 0.1f;

    List<string> fileList;

    AudioMain()
    {

    }

    /// <summary>
    /// Plays the event's AudioFile row as a sound effect on bus 1; its AudioGlobal row gives the
    /// milliseconds in which the same file does not start again.
    /// </summary>
    public void eventInit(int eventID)
    {
        GameObject go = new GameObject("Audio_" + eventID);
        // Passing false keeps the child's local position relative to the audio root.
        go.transform.SetParent(audio.transform, false);
        audioManager = go.AddComponent<AudioManager>();
        audioManager.Rule = "sfx";
        audioManager.Action = 1;
        audioManager.Bus = 1;
        audioManager.Type = new List<int> { 0 };
        // fileList refers to the manager's own list, so fileInit adds the name directly into it.
        fileList = audioManager.FileList;
        fileInit(eventID);
        // A missing file row leaves the list empty, so the limit lookup and audioSet are both
        // skipped.
        if (fileList.Count > 0)
        {
            audioManager.File = fileList[0];
            globalInit(eventID);
            audioManager.audioSet();
        }
        // No file, or the same file still within its limit: nothing plays.
        if (audioManager.AudioSource == null)
        {
            GameObject.Destroy(go);
        }
    }


    //初始化文件
    private void fileInit(int fileID)
    {
        // Reset first so that a missing row leaves FileTable null instead of holding the previous
        // event's row.
        FileTable = null;
        if (!TSingleton<TableDB>.Singleton.AudioFileTable.ContainsRow(fileID))
        {
            object[] fileidArr = { "Init Scene Error! AudioFileTable id error! AudioFileTable id is[", fileID, "]" };
            ToolsFunctions.LogError(StringUtils.LinkText(fileidArr));
            return;
        }
        FileTable = TSingleton<TableDB>.Singleton.AudioFileTable[fileID];
        fileList.Add(FileTable.m_audioName);
    }

    private void globalInit(int globalID)
    {
        //背景音乐
        if (audioManager.Rule != "music")
        {
            GlobalTable = null;
            // An id of -999 selects a limit of 0 instead of a table lookup.
            if (globalID != -999)
            {
                if (!TSingleton<TableDB>.Singleton.AudioGlobalTable.ContainsRow(globalID))
                {
                    object[] globalidArr = { "Init Scene Error! AudioGlobalTable id error! AudioGlobalTable id is[", globalID, "]" };
                    ToolsFunctions.LogError(StringUtils.LinkText(globalidArr));
                    // A missing row returns before any assignment, leaving both Limited values
                    // unchanged.
                    return;
                }
                GlobalTable = TSingleton<TableDB>.Singleton.AudioGlobalTable[globalID];
                audioManager.Limited = GlobalTable.m_Millisecond;
                // Every event overwrites the shared value, so it holds the most recent event's
                // limit.
                TSingleton<AudioGlobal>.Singleton.Limited = GlobalTable.m_Millisecond;
            }
            else
            {
                audioManager.Limited = 0;
                TSingleton<AudioGlobal>.Singleton.Limited = 0;
            }
        }
    }

    //初始化配置
    public void Init(GameObject obj)
    {
        audio = obj;
    }

    //暂停当前所有音频
    public void PauseAllAudio()
    {
        //拿到观察者队列
        IList<AudioObserver> tmpAll = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < tmpAll.Count; i++)
        {
            // Every observer gets the same action, in the order of the observer list.
            tmpAll[i].AudioManager.AudioAction(AUDIO_TYPE.PAUSE);
        }
    }

    //从上次暂停处开始播放
    public void ResumeAllAudio()
    {
        //拿到观察者队列
        IList<AudioObserver> tmpAll = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < tmpAll.Count; i++)
        {
            tmpAll[i].AudioManager.AudioAction(AUDIO_TYPE.RESUME);
        }
    }

    //停止播放
    public void StopAllAudio()
    {

        //拿到观察者队列
        IList<AudioObserver> tmpAll = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < tmpAll.Count; i++)
        {
            tmpAll[i].AudioManager.AudioAction(AUDIO_TYPE.STOP);
        }
    }

    private TableAudioAction ActionTable
    {
        get;
        set;
    }
    private TableAudioBus BusTable
    {
        get;
        set;
    }
    private TableAudioDefine DefineTable
    {
        get;
        set;
    }
    private TableAudioEvent EventTable
    {
        get;
        set;
    }

    private TableAudioFile FileTable
    {
        get;
        set;
    }

    private TableAudioGlobal GlobalTable
    {
        get;
        set;
    }
}
