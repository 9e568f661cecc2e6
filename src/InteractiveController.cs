/*
 * Registry that maps integer IDs to InteractiveItem components and is filled and emptied by the
 * items themselves. The first item registered under an ID keeps it.
 */
using ClientCore;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class InteractiveController : TSingleton<InteractiveController>
{
    Dictionary<int, InteractiveItem> interactiveItems;

    InteractiveController()
    {
        interactiveItems = new Dictionary<int, InteractiveItem>();
    }

    /// <summary>
    /// 添加标签物体
    /// </summary>
    /// <param name="_itemID">物体ID</param>
    /// <param name="_component">标签组件</param>
    public void AddItem(int _itemID, InteractiveItem _component)
    {
        if (!interactiveItems.ContainsKey(_itemID))
        {
            interactiveItems.Add(_itemID, _component);
        }
        else
        {
            // A duplicate ID leaves the existing entry in place; only this log records both
            // objects' names and positions.
            StringBuilder message = new StringBuilder("ID已存在，冲突的物体为：");
            message.Append(_component.name);
            message.Append(_component.transform.position);
            message.Append("<->");
            message.Append(interactiveItems[_itemID].name);
            message.Append(interactiveItems[_itemID].transform.position);
            Debug.Log(message.ToString());
        }
    }

    /// <summary>
    /// Returns null for an unregistered ID.
    /// </summary>
    public InteractiveItem GetGameObject(int _itemID)
    {
        if (interactiveItems.ContainsKey(_itemID))
        {
            return interactiveItems[_itemID];
        }
        return null;
    }

    /// <summary>
    /// Removes by ID alone, so whichever component holds that ID is dropped, even when the caller
    /// was a duplicate that was never stored.
    /// </summary>
    public void RemoveItem(int _itemID)
    {
        if (interactiveItems.ContainsKey(_itemID))
        {
            interactiveItems.Remove(_itemID);
        }
    }

    /// <summary>
    /// Empties the whole registry; this is a plain method on a non-component class, so it runs only
    /// when something calls it.
    /// </summary>
    public void OnDestroy()
    {
        interactiveItems.Clear();
    }
}
