/*
 * Holds an index plus Image and Text references assigned on the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILuckItem : MonoBehaviour
{

    public int index;
    public Image rewardImage;

    public Text NumText;
}
