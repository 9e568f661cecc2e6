/*
 * For each configured item id, swaps the map object that item unlocks. Saved large-map entries
 * that unlock the same object are replaced by the new id. The scene object is then removed, and
 * the new item's model is set under the old object's parent.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore;
using CinemaDirector;

[CutsceneItem("Match3", "ChangeMapItems", CutsceneItemGenre.GlobalItem)]
public class ChangeMapItems : CinemaCamearaEvent
{
    public int[] mapItems;

    private Transform parentObj;

    public override void Trigger()
    {
        foreach(var itemId in mapItems)
        {
            // Unlock content plus 100 is the map object id, used both to match saved items and to
            // find the scene object.
            int mapObjectId = TSingleton <TableDB>.Singleton.NormalItemTable[itemId].m_UnlockContent[0] + 100;
            // Matches are gathered first and removed afterwards, so the saved collection is never
            // changed during its own enumeration.
            List<int> removeId = new List<int>();
            foreach(var k in GameRecord.User.NormalLargeMapData)
            {
                if (mapObjectId == TSingleton<TableDB>.Singleton.NormalItemTable[k].m_UnlockContent[0] + 100)
                    removeId.Add(k);
            }
            foreach(var j in removeId)
            {
                GameRecord.User.NormalLargeMapData.Remove(j);
            }
            GameRecord.User.NormalLargeMapData.Add(itemId);
            // The parent is read before the old object is removed, so the new model is placed in
            // the same spot.
            parentObj = MapObjectManager.instance.GetMapObject(mapObjectId).transform.parent;
            MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(mapObjectId));
            MapObjectManager.instance.setModel(TSingleton<TableDB>.Singleton.NormalItemTable[itemId].m_ModleName, parentObj, true);
        }
    }
}
