/*
 * Each test reaches the map as a fresh level-1 user on a cleared map, then PlayStory sets the
 * story progress and loads that story's people, which starts its cutscene. The test then advances
 * the player loop in steps and checks, at each point, the camera, the map objects found through
 * OnMap, the UI windows and the user record. The waits add up: PlayStory leaves the film 0.1 s in,
 * and each PlayerLoop.Run after it moves the film on by its own length, so the checks follow the
 * cutscene's event times in order.
 */
using ClientCore;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The story points 7-10 (cutscenes Story_10 to Story_13) played as the Drama window's task
    // plays them: the point becomes the story's progress and the map loads its people and plays
    // its cutscene, whose events fire at their times.
    public class CutsceneEventTests
    {
        public CutsceneEventTests()
        {
            NewUser("CutsceneEventTests", 1);
            MapTests.ClearMap();
        }

        private static void PlayStory(int id)
        {
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
            GameRecord.User.progressPlot = id;
            MapObjectManager.instance.LoadStoryPersonWithStoryID(id);
            // The cutscene starts half a second after its people: a tenth of a second into it.
            PlayerLoop.Run(0.6f);
        }

        private static MapObject OnMap(int id)
        {
            // Checks HaveMapObject first, so an id the manager no longer holds gives null.
            return MapObjectManager.instance.HaveMapObject(id) ? MapObjectManager.instance._objects[id] : null;
        }

        private static void AssertAt(float x, float y, Vector3 position)
        {
            // xUnit rounds both values to 2 decimal places before comparing, so moving objects
            // need only be within about 0.005 of the point; z is left out.
            Assert.Equal(x, position.x, 2);
            Assert.Equal(y, position.y, 2);
        }

        [Fact]
        public void TheFilmFollowsItsPersonWithTheCameraAndGivesTheMapBack()
        {
            PlayStory(7);
            Assert.True(Visible("BlackBar"));
            Assert.False(Visible("MainPanel"));
            Assert.True(TSingleton<GoodsManager>.Singleton.isPlayFilm);

            // At 2.6 s into the film (0.1 + 2.5) the camera stands over (8, 3), keeping its z of
            // -10.
            PlayerLoop.Run(2.5f);
            Transform camera = MapCamera.current.transform;
            AssertAt(8f, 3f, camera.position);
            Assert.Equal(-10f, camera.position.z);

            // At 7.2 s the film is over: the black bars close, MainPanel returns and isPlayFilm is
            // cleared.
            PlayerLoop.Run(4.6f);
            Assert.False(Visible("BlackBar"));
            Assert.True(Visible("MainPanel"));
            Assert.False(TSingleton<GoodsManager>.Singleton.isPlayFilm);
            // The film reopens Drama, which holds the map until it is closed.
            Assert.True(Visible("Drama"));
            Assert.False(MapCamera.current.operable);
            Click("Drama/Close");
            PlayerLoop.Run(1f);
            Assert.True(MapCamera.current.operable);
            // Released: the camera stays where the film left it.
            AssertAt(8f, 3f, camera.position);
        }

        [Fact]
        public void ThePeopleOfTheFilmAppearMoveAlongTheirPathAndLeave()
        {
            PlayStory(7);
            MapObject waiter = OnMap(16);
            Assert.NotNull(waiter);
            MapObject cook = OnMap(17);
            Assert.NotNull(cook);
            // Film times: at 0.3 s the cook is at (2, 1); at 1.1 s its Smoke child shows and
            // animates; at 1.85 s it has turned to 45 degrees; at 3.35 s it faces 90 degrees at
            // (6, 1) with CookInt 1.
            PlayerLoop.Run(0.2f);
            AssertAt(2f, 1f, cook.transform.position);

            PlayerLoop.Run(0.8f);
            Assert.True(cook.transform.Find("Smoke").gameObject.activeSelf);
            Assert.True(cook.transform.Find("Smoke").GetComponent<Animation>().enabled);
            PlayerLoop.Run(0.75f);
            Assert.Equal(45f, cook.transform.eulerAngles.y, 1);

            PlayerLoop.Run(1.5f);
            Assert.Equal(90f, cook.transform.eulerAngles.y, 1);
            AssertAt(6f, 1f, cook.transform.position);
            Animator animator = cook.GetComponent<Animator>();
            Assert.Equal(1, animator.GetInteger("CookInt"));

            // At 6.15 s the cook is at (10, 5) with CookInt 2 and the StoryPath1 object is gone,
            // while the waiter is still on the map.
            PlayerLoop.Run(2.8f);
            AssertAt(10f, 5f, cook.transform.position);
            Assert.Equal(2, animator.GetInteger("CookInt"));
            Assert.Null(GameObject.Find("/StoryPath1"));
            Assert.NotNull(OnMap(16));

            PlayerLoop.Run(0.5f);
            // Half a second later the waiter is gone: the manager drops id 16 and the held
            // reference compares equal to null, as a destroyed Unity object does, while the cook
            // stays the same object.
            Assert.Null(OnMap(16));
            Assert.True(waiter == null);
            Assert.Same(cook, OnMap(17));
        }

        [Fact]
        public void TheFilmMovesTheCloudAwayAndChangesAndRemovesTheMapItems()
        {
            PlayStory(8);
            MapObject cloud = OnMap(201);
            Transform spot = OnMap(150).transform.parent;
            // At 1.6 s the cloud 201 is destroyed and its id is saved in CloudOfLargeMapData.
            PlayerLoop.Run(1.5f);
            Assert.Null(OnMap(201));
            Assert.True(cloud == null);
            Assert.Contains(201, GameRecord.User.CloudOfLargeMapData);

            PlayerLoop.Run(0.6f);
            // Item 150 is replaced twice, by a Table_1 and then a Table_2 object, each time under
            // the first one's parent, so the new object takes the old one's spot.
            Assert.StartsWith("Table_1", OnMap(150).name);
            Assert.Same(spot, OnMap(150).transform.parent);
            Assert.True(OnMap(150).GetComponentInChildren<Animator>().enabled);

            PlayerLoop.Run(1.5f);
            Assert.StartsWith("Table_2", OnMap(150).name);
            Assert.Same(spot, OnMap(150).transform.parent);
            // Item 151 is removed, and NormalLargeMapData holds exactly one entry, 3.
            Assert.Null(OnMap(151));
            Assert.Equal(new[] { 3 }, GameRecord.User.NormalLargeMapData.ToArray());
        }

        [Fact]
        public void TheFilmLoadsAndRemovesItsFoodAndUnlocksTheDish()
        {
            PlayStory(9);
            // At 0.6 s the food 10020 stands at (1, 2); at 2.1 s it is destroyed but dish 20 is
            // not yet unlocked, and at 3.4 s it is.
            PlayerLoop.Run(0.5f);
            MapObject food = OnMap(10020);
            Assert.NotNull(food);
            AssertAt(1f, 2f, food.transform.position);

            PlayerLoop.Run(1.5f);
            Assert.Null(OnMap(10020));
            Assert.True(food == null);
            Assert.DoesNotContain(20, GameRecord.User.UnlockFoods);

            PlayerLoop.Run(1.3f);
            Assert.Contains(20, GameRecord.User.UnlockFoods);
            Assert.True(Visible("MainPanel"));
        }

        [Fact]
        public void TheFilmFadesOutAndInAndEndsInTheLevelStart()
        {
            PlayStory(10);
            // At 1.6 s the black screen is shown at alpha 1 with StartLevel not yet open; at 2.6 s
            // it is hidden and StartLevel is shown, so the film's end opens the level start.
            PlayerLoop.Run(1.5f);
            GameObject black = GameObject.Find("[GlobalUI_Root]/GlobalCanavs/UIBlackScreen");
            Assert.True(black.activeSelf);
            Assert.Equal(1f, black.GetComponent<CanvasGroup>().alpha);
            Assert.False(Visible("StartLevel"));

            PlayerLoop.Run(1f);
            Assert.False(black.activeSelf);
            Assert.True(Visible("StartLevel"));
            Assert.False(Visible("BlackBar"));

            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
        }
    }
}
