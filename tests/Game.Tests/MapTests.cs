/*
 * Plays the map scene through the real pointer, touch and player loop. It covers camera drags and
 * pinches, the rebuild of saved map items and clouds when the game begins, and the scripted
 * movers. Each test starts from the cleared map the constructor saves, adds what it needs to the
 * saved user, and only then launches. Drags are given in world units and turned into screen points
 * through the main camera, so the camera's move can be checked in world units.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The map scene as the player fills it: its camera dragged through the pointer, the saved map
    // rebuilt when the game begins, and the movers on their paths.
    public class MapTests
    {
        /// <summary>
        /// Runs before each test because xUnit makes a new instance per test. ClearMap comes after
        /// NewUser so that it clears that user's lists.
        /// </summary>
        public MapTests()
        {
            NewUser("MapTests", 1);
            ClearMap();
        }

        // The user's map as at the start: no items placed and no cloud cleared.
        internal static void ClearMap()
        {
            GameRecord.User.LargeMapData.Clear();
            GameRecord.User.NormalLargeMapData.Clear();
            GameRecord.User.CloudOfLargeMapData.Clear();
            // Saving makes the emptied lists what the next launch reads.
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        private static void ToTheMap()
        {
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        /// <summary>
        /// (x, y) and (dx, dy) are world units on the z = 0 plane, and the screen delta is the
        /// difference of the two projected points. Drag must report that it took the drag, and one
        /// frame follows for the camera to react.
        /// </summary>
        private static void DragMap(float x, float y, float dx, float dy)
        {
            Camera camera = Camera.main;
            Vector3 from = camera.WorldToScreenPoint(new Vector3(x, y, 0f));
            Vector3 to = camera.WorldToScreenPoint(new Vector3(x + dx, y + dy, 0f));
            Assert.True(PointerInput.Drag(from, to - from));
            PlayerLoop.Frame();
        }

        // Two fingers 200 pixels apart spread to 400.
        private static void PinchOut()
        {
            Input.SetTouches(new Touch { position = new Vector2(800f, 540f), deltaPosition = new Vector2(-100f, 0f) },
                             new Touch { position = new Vector2(1200f, 540f), deltaPosition = new Vector2(100f, 0f) });
            PlayerLoop.Frame();
        }

        [Fact]
        public void ADragOrPinchOnTheMapMovesOrZoomsTheCameraOnlyWhileNoWindowIsOpen()
        {
            ToTheMap();
            MapCamera map = MapCamera.current;
            Transform camera = map.transform;
            Vector3 start = camera.position;
            DragMap(0f, 0f, 2f, 1f);
            // The camera moves opposite the drag by the same world distance, so the spot under the
            // pointer stays under it. A drag of (+2, +1) moves the camera by (-2, -1), and z does
            // not change.
            Assert.Equal(start.x - 2f, camera.position.x, 3);
            Assert.Equal(start.y - 1f, camera.position.y, 3);
            Assert.Equal(start.z, camera.position.z);
            PinchOut();
            // Spreading the fingers leaves an orthographic size of 2.5.
            Assert.Equal(2.5f, map.orthographicSize, 3);

            Click("MainPanel/Level/Start");
            RunUntilVisible("StartLevel", 2f);
            Vector3 held = camera.position;
            DragMap(0f, 0f, 2f, 1f);
            PinchOut();
            // With StartLevel open, neither the drag nor the pinch reaches the camera: position
            // and zoom stay where the first half left them.
            Assert.Equal(held, camera.position);
            Assert.Equal(2.5f, map.orthographicSize, 3);
        }

        [Fact]
        public void BeginningRebuildsTheSavedMapItemsAndClearedClouds()
        {
            // Saved item 3 and cleared cloud 202 are added before launch so the map is built from
            // them.
            GameRecord.User.NormalLargeMapData.Add(3);
            GameRecord.User.CloudOfLargeMapData.Add(202);
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            MapObject table = MapObjectManager.instance.GetMapObject(150);
            // The test expects map object 150 to be a Table_2 under the Spot150 node, with its
            // animator off, and object 151 to be present as well.
            Assert.StartsWith("Table_2", table.name);
            Assert.Equal("Spot150", table.transform.parent.name);
            Assert.False(table.GetComponentInChildren<Animator>().enabled);
            Assert.True(MapObjectManager.instance.HaveMapObject(151));
            // Cloud 202 is gone because it was saved as cleared; 201, which is not in the list,
            // still stands.
            Assert.False(MapObjectManager.instance.HaveMapObject(202));
            Assert.True(MapObjectManager.instance.HaveMapObject(201));
        }

        [Fact]
        public void TheMoversRunTheirPathsAndActAtTheirEnds()
        {
            // With this story progress, the sitter with id 11 is expected seated: animator value 3
            // at a fixed spot.
            GameRecord.User.progressPlot = 13;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            MapObject sitter = MapObjectManager.instance.GetMapObject(11);
            Assert.Equal(3, sitter.GetComponent<Animator>().GetInteger("ConneryInt"));
            Assert.Equal(new Vector3(-43.62f, 0f, 0.93f), sitter.transform.position);
            Animator butterfly = GameObject.Find("/Butterfly").GetComponent<Animator>();
            Animator seagull = GameObject.Find("/SeaGull").GetComponent<Animator>();
            // From the start of a flight: the movers start together, five seconds after the map.
            for (int i = 0; i < 40 && butterfly.GetInteger("Butterfly") == 1; i++)
            {
                // Each loop allows at most 40 quarter seconds, 10 seconds in all. The first waits
                // out a flight already under way, and the second waits for the next one to begin.
                PlayerLoop.Run(0.25f);
            }
            for (int i = 0; i < 40 && butterfly.GetInteger("Butterfly") == 0; i++)
            {
                PlayerLoop.Run(0.25f);
            }
            Assert.Equal(1, butterfly.GetInteger("Butterfly"));
            Assert.Equal(1, seagull.GetInteger("IntSeagul"));
            // The car is at this point when the flight begins.
            Assert.Equal(new Vector3(16f, -9f, 0f), GameObject.Find("/Car").transform.position);

            MapObject walker = null;
            foreach (int id in new[] { 12, 13, 14, 15 })
            {
                if (MapObjectManager.instance.HaveMapObject(id))
                {
                    // Keeps the last of ids 12 to 15 that is on the map; at least one walker must
                    // be found.
                    walker = MapObjectManager.instance.GetMapObject(id);
                }
            }
            Assert.NotNull(walker);
            int walkerId = walker.instanceId;

            PlayerLoop.Run(5.1f);
            Assert.Equal(0, butterfly.GetInteger("Butterfly"));
            Assert.Equal(2, seagull.GetInteger("IntSeagul"));
            // Unity's == treats a destroyed object as null, so this shows the walker was removed
            // by the end of its path.
            Assert.True(walker == null);
            // The flight's end leaves each waypoint its event for the next flights.
            foreach (Animator flier in new[] { butterfly, seagull })
            {
                SWS.splineMove move = flier.GetComponent<SWS.splineMove>();
                // An events list shorter than the path's waypoint count would mean some were
                // dropped at the flight's end.
                Assert.True(move.events.Count >= move.pathContainer.GetWaypointCount());
            }
        }
    }
}
