// The player example: the map scene as text: where the map camera looks, and the map's objects by
// id (people, decoration places and models, clouds, foods) with their places, and the black screen
// of a scene transition while it shows.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class MapText
{
    public static string Describe()
    {
        MapCamera camera = MapCamera.current;
        if (camera == null || MapObjectManager.instance == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("[map] camera at " + Place(camera.transform.position) + " size " + Number(camera.orthographicSize) + (camera.operable ? "" : " (locked)"));
        List<int> ids = new List<int>(MapObjectManager.instance._objects.Keys);
        ids.Sort();
        StringBuilder line = new StringBuilder("  ");
        foreach (int id in ids)
        {
            MapObject mapObject = MapObjectManager.instance._objects[id];
            if (mapObject == null)
            {
                continue;
            }
            line.Append(id + " " + mapObject.name + " " + Place(mapObject.transform.position) + "; ");
        }
        sb.AppendLine(line.ToString().TrimEnd(' ', ';'));
        foreach (UIBlackScreen black in Object.FindObjectsOfType<UIBlackScreen>())
        {
            sb.AppendLine("[black screen] alpha " + Number(black.GetComponent<UnityEngine.CanvasGroup>().alpha));
        }
        return sb.ToString();
    }

    private static string Place(Vector3 p)
    {
        return "(" + Number(p.x) + ", " + Number(p.y) + ")";
    }

    private static string Number(float f)
    {
        return f.ToString("0.#", CultureInfo.InvariantCulture);
    }
}
