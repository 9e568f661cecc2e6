/*
 * A cutscene global event that opens the "StartLevel" window with an empty object array as its
 * parameters.
 */
using CinemaDirector;
using ClientCore;
using System;
using UnityEngine;

[CutsceneItem("Match3", "Over To Game", CutsceneItemGenre.GlobalItem)]
public class OverToGame : CinemaGlobalEvent
{
    public override void Trigger()
    {
        TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0]);
    }

}
