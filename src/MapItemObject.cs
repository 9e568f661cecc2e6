/*
 * On a long press, the base behaviour and a HoldBar popup run only when no film is playing and the
 * item's unlock content appears in the user's large-map data.
 */
using UnityEngine;
using ClientCore;

public class MapItemObject : MapObject {
	protected override void OnHoldPress(float holdTime)
	{
        if (!TSingleton<GoodsManager>.Singleton.isPlayFilm)
        {
            // The item row index is instanceId minus 100, the reverse of the plus-100 offset
            // MapObjectManager uses to find placeholders; for example, instanceId 105 reads row 5.
            for (int i = 0; i < TSingleton<TableDB>.Singleton.ItemsTable[instanceId - 100].m_UnlockContent.Length; i++)
            {
                if (GameRecord.User.LargeMapData.Contains(TSingleton<TableDB>.Singleton.ItemsTable[instanceId - 100].m_UnlockContent[i]))
                {
                    base.OnHoldPress(holdTime);
                    UIManager.instance.ShowWindow("HoldBar", new object[] { false, holdTime, transform.position, instanceId, transform }, UILayer.Popup, null);
                }
            }

        }
    }
}
