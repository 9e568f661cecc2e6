/*
 * Finds or loads a cutscene object by name and plays it, keeping a list of each distinct Cutscene
 * component it has played. GetCutscene looks first for a root-level scene object with that name
 * and instantiates the prefab from CutscenePath only when none exists; Play records the result
 * once, checked through ContainsCutscene, before starting it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using CinemaDirector;
using ClientCore;

/// <summary>
/// 过场动画信息
/// </summary>
public class CutsceneInfo
{
    public Cutscene cutscene;
    public CutsceneType cutsceneType;
}

/// <summary>
/// 过场动画
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    public const string CutscenePath = "Prefabs/CutSence/";

    public static CutsceneManager instance { get { return Singleton<CutsceneManager>.Instance; } }

    private List<CutsceneInfo> _cutsceneList = new List<CutsceneInfo>();

    public Cutscene GetCutscene(string cutsceneName)
    {
        // The leading "/" limits GameObject.Find to root objects, so a nested object with the same
        // name is not matched and a new prefab copy is made instead.
        GameObject obj = GameObject.Find("/" + cutsceneName);
        if (obj == null)
            obj = RPrefab.instance.Instantiate(CutscenePath, cutsceneName);

        return obj.GetComponent<Cutscene>();
    }

    public void Play(string cutsceneName)
    {
        Cutscene cutscene = GetCutscene(cutsceneName);
        // Entries are compared by component reference, so replaying the same scene object adds no
        // second entry; cutsceneType is left at its default.
        if (!ContainsCutscene(cutscene))
            _cutsceneList.Add(new CutsceneInfo() { cutscene = cutscene });

        cutscene.Play();
    }

    public bool ContainsCutscene(Cutscene cutscene)
    {
        for (int i = 0; i < _cutsceneList.Count; i++)
            if (_cutsceneList[i].cutscene == cutscene)
                return true;

        return false;
    }
}
