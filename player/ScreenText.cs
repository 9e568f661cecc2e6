// The player example: what the screen shows, as text: the open windows with their texts and
// buttons, and the board.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenText
{
    /// <summary>
    /// The full path from the root, names joined by "/", is what Find matches its suffix against.
    /// </summary>
    public static string PathOf(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    private static string RelativePath(Transform root, Transform t)
    {
        string path = t.name;
        // The walk stops below root, so root's own name is left out; if root is no ancestor, the
        // whole path results.
        for (Transform p = t.parent; p != null && p != root; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    public static string Describe()
    {
        StringBuilder sb = new StringBuilder();
        // Time.time marks when the snapshot was taken.
        sb.AppendLine("== scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.time.ToString("0.00") + " s");
        foreach (BaseWindow window in Object.FindObjectsOfType<BaseWindow>())
        {
            if (!window.visible)
            {
                continue;
            }
            sb.AppendLine("[window " + window.name + "]");
            // The list starts with the window's own transform; inactive children are not returned.
            foreach (Transform t in window.GetComponentsInChildren<Transform>())
            {
                string text = TextOf(t);
                if (text != null)
                {
                    // Newlines become " / " so each entry stays on one output line.
                    sb.AppendLine("  " + RelativePath(window.transform, t) + ": " + text.Replace("\n", " / "));
                }
                Image image = t.GetComponent<Image>();
                // Only filled images, such as bars, are shown, by their fill amount from 0 to 1.
                if (image != null && image.isActiveAndEnabled && image.type == Image.Type.Filled)
                {
                    sb.AppendLine("  " + RelativePath(window.transform, t) + ": fill " + image.fillAmount.ToString("0.00"));
                }
                Button button = t.GetComponent<Button>();
                if (button != null && button.isActiveAndEnabled)
                {
                    // A button's path in parentheses is the word that click takes.
                    sb.AppendLine("  (" + RelativePath(window.transform, t) + ")" + (button.interactable ? "" : " disabled"));
                }
            }
        }
        SoundManager sound = Object.FindObjectOfType<SoundManager>();
        if (sound != null && sound.music != null)
        {
            AudioSource music = sound.music;
            sb.AppendLine("audio: music " + (PlayerData.instance.IsMusicOpen ? "on" : "off") + ", " + (music.clip != null ? music.clip.name : "no clip")
                + (music.isPlaying ? " playing" : " stopped") + " at volume " + music.volume.ToString("0.00")
                + "; sounds " + (PlayerData.instance.isSoundOpen ? "on" : "off") + (sound.sound.isPlaying ? ", one playing" : ""));
        }
        // MapText and BoardText give empty text outside their scenes, so only the current scene's
        // section appears.
        sb.Append(MapText.Describe());
        foreach (ChooseLevel chooser in Object.FindObjectsOfType<ChooseLevel>())
        {
            sb.Append("[levels]");
            for (int i = 0; i < chooser.content.childCount; i++)
            {
                // Each level button's label is read from its child named "Text".
                sb.Append(" " + chooser.content.GetChild(i).Find("Text").GetComponent<Text>().text);
            }
            sb.AppendLine();
        }
        sb.Append(BoardText.Describe());
        return sb.ToString();
    }

    private static string TextOf(Transform t)
    {
        // A legacy Text is tried before a TextMeshPro one; null when neither is active and
        // enabled.
        Text text = t.GetComponent<Text>();
        if (text != null && text.isActiveAndEnabled)
        {
            return text.text;
        }
        TMPro.TextMeshProUGUI tmp = t.GetComponent<TMPro.TextMeshProUGUI>();
        if (tmp != null && tmp.isActiveAndEnabled)
        {
            return tmp.text;
        }
        return null;
    }
}
