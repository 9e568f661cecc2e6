using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One booster slot before and during a level: its icon, owned count, the "add" sign shown when
/// none are owned, and the cover and tick shown while it is chosen.
/// </summary>
public class StartItems : MonoBehaviour
{
    public Image zhedangImage;
    public Image gouImage;
    public Image itemImage;
    public Image addImage;
    public Text numText;
}
