// The player example: what each scene holds of the objects the game's code finds by name, tag or id.
// There are no scene files; each loaded scene is filled here.
using System;
using System.Collections.Generic;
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
            sceneCamera.transform.position = new Vector3(0f, 0f, -10f);
            sceneCamera.AddComponent<MapCamera>();
            // The map's ground, always under the camera: a drag on the map reaches the camera.
            sceneCamera.AddComponent<BoxCollider2D>().size = new Vector2(1000f, 1000f);
            new GameObject("MapObjectManager", typeof(MapObjectManager));
            GameObject maria = new GameObject("Maria");
            maria.AddComponent<Animator>();
            maria.AddComponent<MapCharactorObject>().instanceId = 1;
            AddMapObjects();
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

    // The decoration places (map object id: a decoration's unlock content + 100, each in a spot of
    // its own where its model goes), the clouds 201-203, and the movers with their path counts.
    private static void AddMapObjects()
    {
        TableDB tables = TSingleton<TableDB>.Singleton;
        List<int> places = new List<int>();
        for (int i = 0; i < tables.ItemsTable.RowCount(); i++)
        {
            places.AddRange(tables.ItemsTable.GetRowByIndex(i).m_UnlockContent);
        }
        for (int i = 0; i < tables.NormalItemTable.RowCount(); i++)
        {
            places.AddRange(tables.NormalItemTable.GetRowByIndex(i).m_UnlockContent);
        }
        GameObject restaurant = new GameObject("Restaurant");
        foreach (int content in places)
        {
            int id = content + 100;
            if (restaurant.transform.Find("Spot" + id) != null)
            {
                continue;
            }
            GameObject spot = new GameObject("Spot" + id);
            spot.transform.SetParent(restaurant.transform, false);
            spot.transform.localPosition = new Vector3(-6f + 3f * restaurant.transform.childCount, 2f, 0f);
            GameObject place = new GameObject("Place" + id);
            place.transform.SetParent(spot.transform, false);
            place.AddComponent<MapItemObject>().instanceId = id;
        }
        for (int i = 1; i <= 3; i++)
        {
            GameObject cloud = new GameObject("Cloud" + i);
            cloud.transform.position = new Vector3(-24f + 12f * i, 8f, 0f);
            cloud.AddComponent<MapObject>().instanceId = 200 + i;
        }
        new GameObject("PlayerMoveAi").AddComponent<PlayerMoveAi>().PathManagers = new SWS.PathManager[3];
        GameObject car = new GameObject("Car", typeof(SWS.splineMove));
        CarMoveAi carMove = car.AddComponent<CarMoveAi>();
        carMove.PathName = "CarMove1";
        carMove.speed = 4;
        GameObject butterfly = new GameObject("Butterfly", typeof(SWS.splineMove), typeof(Animator));
        butterfly.AddComponent<ButterflyMoveAi>().PathManagers = new SWS.PathManager[2];
        GameObject seagull = new GameObject("SeaGull", typeof(SWS.splineMove), typeof(Animator));
        seagull.AddComponent<SeaGullflyMoveAi>().pathManages = new SWS.PathManager[2];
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
