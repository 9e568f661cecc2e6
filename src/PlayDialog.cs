/*
 * Pauses the containing cutscene and opens the "DialogBox" window with the dialog id and a
 * callback. When the window invokes that callback, playback resumes on the root object's Cutscene.
 */
using System;
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "PlayDialog", CutsceneItemGenre.GlobalItem)]
public class PlayDialog : CinemaGlobalEvent
{
    public string id;
    /// <summary>
    ///   Trigger the Event
    /// </summary>
    public override void Trigger()
    {
        Action callBack = () => {
            transform.root.GetComponent<Cutscene>().Play();
        };
        object[] parameters = { id, callBack };
        TSingleton<UIManager>.Singleton.ShowWindow("DialogBox", parameters);
        transform.root.GetComponent<Cutscene>().Pause();
    }
}
