/*
 * For each listed map item id, removes the id from the user's NormalLargeMapData and removes the
 * map object derived from its table entry.
 */
using CinemaDirector;
using ClientCore;

/// <summary>
/// 只有出现相关地图的时候，才能RemoveObject，否则会报错。移动地图必须放在动画中
/// </summary>
[CutsceneItem("Match3", "RemoveMapItems", CutsceneItemGenre.GlobalItem)]
public class RemoveMapItems : CinemaCamearaEvent
{
    public int[] mapItems;

    public override void Trigger()
    {
		foreach (int mapItem in mapItems) {
    		GameRecord.User.NormalLargeMapData.Remove(mapItem);
			// The object id is the item's first unlock content value plus 100, so content 7 maps
			// to object 107.
			MapObjectManager.instance.RemoveObject(
				MapObjectManager.instance.GetMapObject(
					TSingleton<TableDB>.Singleton.NormalItemTable[mapItem].m_UnlockContent [0] + 100
				)
			);
		}
    }
}
