/*
 * Registers itself under InteractiveID with InteractiveController on Start and unregisters on
 * destroy; PlayAni hides the object for 0 and otherwise activates its children.
 */
using UnityEngine;
using ClientCore;
public class InteractiveItem : MonoBehaviour
{
    public int InteractiveID;   //物体标签 ID

    void Start()
    {
        TSingleton<InteractiveController>.Singleton.AddItem(InteractiveID, this);
    }
    void OnDestroy()
    {
        TSingleton<InteractiveController>.Singleton.RemoveItem(InteractiveID);
    }

    public void PlayAni(int _ani)
    {
        if (_ani == 0)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            // Enumerating a Transform yields only direct children, so deeper descendants keep
            // their own active state.
            foreach (Transform child in this.transform)
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
