/*
 * Records the food id as unlocked in the user's data and opens the "ShowFoods" window with the id
 * and a resume callback. The containing cutscene then pauses until that callback runs.
 */
using System;
using CinemaDirector;
using UnityEngine;
using ClientCore;

[CutsceneItem("Match3", "ShowFoods", CutsceneItemGenre.GlobalItem)]
public class ShowFoods : CinemaGlobalEvent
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
        // int.Parse throws on a non-numeric id, and that happens before the window opens or the
        // cutscene pauses.
        GameRecord.User.UnlockFoods.Add(int.Parse(id));
        object[] parameters = { id, callBack };
        TSingleton<UIManager>.Singleton.ShowWindow("ShowFoods", parameters);
        transform.root.GetComponent<Cutscene>().Pause();
    }
}
