/*
 * Widens the camera at Awake so at least 19.2 units are visible horizontally. For example, a 4:3
 * screen with size 5 shows 13.33 units, so the size becomes 19.2 / 2.667 = 7.2. Wider screens keep
 * their size.
 */
using UnityEngine;

public class ScreenFit : MonoBehaviour
{
    public ScreenFit()
    {
    }

    private void Awake()
    {

        float screenHeight = Screen.height;
        float baseHeight = GetComponent<Camera>().orthographicSize;
        float aspect = Screen.width * 1.0f / screenHeight;
        float baseWidth = baseHeight * 2 * aspect;
        if (baseWidth < 19.2f)
        {
            baseHeight = 19.2f / (2 * aspect);
            GetComponent<Camera>().orthographicSize = baseHeight;
        }
    }
}
