// The player example: what each scene holds of the objects the game's code finds by name or tag.
// There are no scene files; each loaded scene is filled here.
using System;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Scenes
{
    public const string First = "StartScene";

    // GameLauncher, or ClientApp (the older launcher) with --launcher ClientApp.
    public static string Launcher = "GameLauncher";

    public static void Fill(string scene)
    {
        AddCamera("Main Camera", "MainCamera");
        if (scene == First)
        {
            new GameObject("EventSystem", typeof(EventSystem));
            Type launcher = Type.GetType(Launcher + ", Game");
            if (launcher == null)
            {
                throw new ArgumentException("No launcher " + Launcher);
            }
            GameObject launcherObject = new GameObject(Launcher, launcher);
            // The launcher keeps itself across scenes; its child SoundManager holds the two sources.
            GameObject sound = new GameObject("SoundManager");
            sound.transform.SetParent(launcherObject.transform, false);
            SoundManager soundManager = sound.AddComponent<SoundManager>();
            soundManager.music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
            soundManager.music.transform.SetParent(sound.transform, false);
            soundManager.sound = new GameObject("Sound", typeof(AudioSource)).GetComponent<AudioSource>();
            soundManager.sound.transform.SetParent(sound.transform, false);
        }
        else if (scene == "MainScene")
        {
            GameObject sceneCamera = AddCamera("SceneCamera", "SceneCamera");
            sceneCamera.AddComponent<MapCamera>();
            new GameObject("MapObjectManager", typeof(MapObjectManager));
            GameObject maria = new GameObject("Maria");
            maria.AddComponent<Animator>();
            maria.AddComponent<MapCharactorObject>().instanceId = 1;
            // The decoration places: a story point's reward item + 100.
            Table<TableStoryPoint> points = TSingleton<TableDB>.Singleton.StoryPointTable;
            for (int i = 0; i < points.RowCount(); i++)
            {
                if (points.GetRowByIndex(i).m_RewardId > 0)
                {
                    new GameObject("Place" + points.GetRowByIndex(i).m_RewardId).AddComponent<MapItemObject>().instanceId = points.GetRowByIndex(i).m_RewardId + 100;
                }
            }
        }
        else if (scene == "GameScene")
        {
            GameObject board = new GameObject("board");
            new GameObject("grids").transform.SetParent(board.transform, false);
            GameObject pieces = new GameObject("pieces");
            pieces.SetActive(false);
            pieces.transform.SetParent(board.transform, false);
            GameObject guide = new GameObject("guide", typeof(SpriteRenderer));
            guide.transform.SetParent(pieces.transform, false);
            GameObject mask = new GameObject("Mask", typeof(SpriteRenderer));
            mask.transform.SetParent(pieces.transform, false);
            CreateManager create = pieces.AddComponent<CreateManager>();
            create.guide = guide.GetComponent<SpriteRenderer>();
            create.mask = mask.transform;
            pieces.SetActive(true);
        }
    }

    private static GameObject AddCamera(string name, string tag)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.AddComponent<Camera>();
        return go;
    }
}
