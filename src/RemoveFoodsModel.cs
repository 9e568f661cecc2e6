/*
 * After the base camera trigger, looks up the map object with id foodid and removes it through
 * MapObjectManager.
 */
using CinemaDirector;
using ClientCore;
using UnityEngine;

/// <summary>
/// 只有出现相关地图的时候，才能RemoveObject，否则会报错。移动地图必须放在动画中
/// </summary>
[CutsceneItem("Match3", "RemoveFoodsModel", CutsceneItemGenre.GlobalItem)]
public class RemoveFoodsModel : CinemaCamearaEvent
{
    public int foodid;

    public override void Trigger()
    {
        base.Trigger();
        MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(foodid));
    }

}
