// The player example: what each scene holds of the objects the game's code finds by name or tag.
// There are no scene files; each loaded scene is filled here.
using System;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    public const string First = "StartScene";

    // The level chooser's scene, ClientApp's "Editor": ClientApp and ChooseLevel's list of levels.
    public const string Chooser = "Editor";

    // GameLauncher, or ClientApp (the older launcher) with --launcher ClientApp, or ClientApp in the
    // chooser's scene with --launcher ChooseLevel.
    public static string Launcher = "GameLauncher";

    public static string FirstScene
    {
        get { return Launcher == "ChooseLevel" ? Chooser : First; }
    }

    public static void Fill(string scene)
    {
        AddCamera("Main Camera", "MainCamera");
        if (scene == First || scene == Chooser)
        {
            new GameObject("EventSystem", typeof(EventSystem));
            string name = scene == Chooser ? "ClientApp" : Launcher;
            Type launcher = Type.GetType(name + ", Game");
            if (launcher == null)
            {
                throw new ArgumentException("No launcher " + name);
            }
            GameObject launcherObject = new GameObject(name, launcher);
            // The launcher keeps itself across scenes; its child SoundManager holds the two sources.
            GameObject sound = new GameObject("SoundManager");
            sound.transform.SetParent(launcherObject.transform, false);
            SoundManager soundManager = sound.AddComponent<SoundManager>();
            soundManager.music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
            soundManager.music.transform.SetParent(sound.transform, false);
            soundManager.sound = new GameObject("Sound", typeof(AudioSource)).GetComponent<AudioSource>();
            soundManager.sound.transform.SetParent(sound.transform, false);
            if (scene == Chooser)
            {
                AddChooser();
            }
        }
        else if (scene == "MainScene")
        {
            GameObject sceneCamera = AddCamera("SceneCamera", "SceneCamera");
            sceneCamera.AddComponent<MapCamera>();
            new GameObject("MapObjectManager", typeof(MapObjectManager));
            GameObject maria = new GameObject("Maria");
            maria.AddComponent<Animator>();
            maria.AddComponent<MapCharactorObject>().instanceId = 1;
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

    // ChooseLevel's scroll view: its content grid, and the level button it copies (kept under an
    // inactive holder, as a prefab asset would be).
    private static void AddChooser()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        GameObject view = new GameObject("Levels", typeof(RectTransform), typeof(ScrollRect));
        view.transform.SetParent(canvas.transform, false);
        GameObject content = new GameObject("Content", typeof(RectTransform), typeof(GridLayoutGroup));
        content.transform.SetParent(view.transform, false);
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        GameObject item = new GameObject("Level", typeof(RectTransform), typeof(Image), typeof(Button));
        item.transform.SetParent(holder.transform, false);
        new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(item.transform, false);
        ChooseLevel chooser = canvas.AddComponent<ChooseLevel>();
        chooser.scrollview = view.GetComponent<ScrollRect>();
        chooser.content = content.GetComponent<RectTransform>();
        chooser.myImage = item;
    }

    private static GameObject AddCamera(string name, string tag)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.AddComponent<Camera>();
        return go;
    }
}
