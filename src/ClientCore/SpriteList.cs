using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// The sprites of an obstacle prefab, one per hit point: sprite hp - 1 shows the obstacle at
    /// that hp.
    /// </summary>
    public class SpriteList : MonoBehaviour
    {
        public Sprite[] sprites = new Sprite[0];
    }
}
