using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward slot of a window: the object shown or hidden, its icon and its count.
/// </summary>
public class RewardItems : MonoBehaviour
{
    public GameObject itemsObj;
    public Image itemsImage;
    public Text itemsText;
}
