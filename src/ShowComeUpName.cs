/*
 * Pauses the containing cutscene while the "ComeUPName" window is shown. The window receives a
 * callback that resumes the root object's Cutscene when invoked.
 */
using System;
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "ShowComeUpName", CutsceneItemGenre.GlobalItem)]
public class ShowComeUpName : CinemaGlobalEvent
{
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger()
    {
        Action callBack = () => {
            transform.root.GetComponent<Cutscene>().Play();
        };
        object[] parameters = { callBack };
        TSingleton<UIManager>.Singleton.ShowWindow("ComeUPName", parameters);
        transform.root.GetComponent<Cutscene>().Pause();
    }
}
