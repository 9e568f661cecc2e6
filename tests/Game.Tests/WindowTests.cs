/*
 * Drives UI pieces through PlayerLoop time steps: a version-tip window's show and hide cycle,
 * UIManager preloading from UIConfig rows, the black-screen fade, the map camera following a
 * target, and the highlight camera effect. Window tests build the window from the Test resource
 * folder. The preload tests first launch the game and then replace the UIConfig rows with their
 * own. Objects a test creates are found by name or tag, so the highlight test removes its cameras
 * and canvas afterwards.
 */
using ClientCore;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Window animators, the black screen and the map camera, through the player loop.
    public class WindowTests
    {
        /// <summary>
        /// Create is called before Show, and half a second of player loop lets the show animation
        /// begin before the window is returned.
        /// </summary>
        private static WVersionTip ShowTip()
        {
            GameObject go = (GameObject)Object.Instantiate(Resources.Load("Test/VersionTipWindow"));
            // A window name that plays no closing sound, so no sound tables are needed.
            go.name = "DialogBox";
            WVersionTip tip = go.GetComponent<WVersionTip>();
            tip.Create();
            tip.Show(new object[] { "New Version", "Please update" });
            PlayerLoop.Run(0.5f);
            return tip;
        }

        [Fact]
        public void LeavingTheHideStateHidesTheWindow()
        {
            WVersionTip tip = ShowTip();
            int closed = 0;
            // The callback is attached after showing, so only the close below can raise the count.
            tip.onClose = () => closed++;

            tip.OnClickClose();
            PlayerLoop.Run(0.5f);

            Assert.False(tip.visible);
            // Exactly one call shows that leaving the hide state closes the window only once.
            Assert.Equal(1, closed);
        }

        [Fact]
        public void AWindowShownAgainAfterHidingStaysShown()
        {
            WVersionTip tip = ShowTip();
            tip.OnClickClose();
            PlayerLoop.Run(0.5f);

            // An empty argument array is enough to show the window a second time.
            tip.Show(new object[0]);
            PlayerLoop.Run(1f);

            Assert.True(tip.visible);
            // Animator layer 0 must be back in its Show state, not left in the hide state.
            Assert.True(tip.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Show"));
        }

        // Preloads the UIConfig rows (a table text without its header) for the scene type.
        private static void PreLoad(int sceneType, string rows, System.Action onLoadEnd)
        {
            // Launching and running five seconds brings the game up before its UIConfig table is
            // replaced below.
            TestGame.Launch();
            PlayerLoop.Run(5f);
            Table<TableRowUIConfig> table = TSingleton<TableDB>.Singleton.UIConfigTable;
            // The caller gives only data rows, and the fixed header puts the columns in the order
            // m_ID, m_Name, m_Path, m_SceneType, m_IsPreLoad, m_LoadedDisplay, layer.
            table.LoadText("m_ID\tm_Name\tm_Path\tm_SceneType\tm_IsPreLoad\tm_LoadedDisplay\tlayer\n" + rows);
            // UIManager is initialised before the table is loaded and the preload starts.
            TSingleton<UIManager>.Singleton.Init();
            table.Load();
            TSingleton<UIManager>.Singleton.PreLoadWindow(sceneType, onLoadEnd);
        }

        [Fact]
        public void APreloadedWindowShownAtOnceComesFromItsRowsPath()
        {
            // The row marks the window as preloaded (1) and displayed once loaded (1) under the
            // Test path. Scene type 8 is used by no other row here.
            PreLoad(8, "900\tVersionTipWindow\tTest\t8\t1\t1\t0", null);
            // Checked right away with no player-loop run, so the window is already visible when
            // PreLoadWindow returns.
            Assert.True(TestGame.Visible("VersionTipWindow"));
            TSingleton<UIManager>.Singleton.DestroyWindow("VersionTipWindow");
        }

        [Fact]
        public void PreloadingARowThatIsNoWindowStillEnds()
        {
            bool ended = false;
            // NoWindow has no resource to load, yet the end callback must still run.
            PreLoad(9, "901\tNoWindow\tTest\t9\t1\t0\t0", () => ended = true);
            Assert.True(ended);
        }

        [Fact]
        public void FadeInCallsBackAndClearsTheBlackScreen()
        {
            bool done = false;
            UIBlackScreen.FadeIn(() => done = true);
            PlayerLoop.Run(0.3f);
            // After 0.3 s the fade is not done. After 0.6 s the callback has run and the
            // UIBlackScreen object is gone.
            Assert.False(done);

            PlayerLoop.Run(0.3f);
            Assert.True(done);
            Assert.Null(GameObject.Find("UIBlackScreen"));
        }

        [Fact]
        public void FollowTargetCentresTheTarget()
        {
            GameObject cameraObject = new GameObject("SceneCamera");
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);
            MapCamera mapCamera = cameraObject.AddComponent<MapCamera>();
            GameObject actor = new GameObject("Actor");
            actor.transform.position = new Vector3(3f, 4f, 0f);

            mapCamera.FollowTarget(actor.transform, 10f);
            PlayerLoop.Run(0.25f);
            // After 0.25 s the camera is still moving toward the target.
            Assert.NotEqual(new Vector3(3f, 4f, -10f), cameraObject.transform.position);

            PlayerLoop.Run(0.35f);
            // By 0.6 s it sits over the target at (3, 4), and its z of -10 is unchanged.
            Assert.True(Vector3.Distance(new Vector3(3f, 4f, -10f), cameraObject.transform.position) < 0.001f);
        }

        [Fact]
        public void AHighlightGroupWithAnEmptySlotIsShown()
        {
            GameObject mainCamera = new GameObject("MainCamera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            GameObject highLightCamera = new GameObject("HighLightCamera");
            highLightCamera.tag = "highLightCamera";
            highLightCamera.AddComponent<Camera>();
            GameObject canvas = new GameObject("HighLightCanvas");
            canvas.tag = "highLightCanvas";
            GameObject first = new GameObject("First");
            GameObject second = new GameObject("Second");
            // Both objects start on layer 5, so any layer change can be seen.
            first.layer = second.layer = 5;
            try
            {
                UICameraEffect.Singleton.Show(true, true, first, second);
                // The second call leaves the second slot null.
                UICameraEffect.Singleton.Show(true, true, first, null);

                Assert.Equal(15, first.layer);
                Assert.Equal(5, second.layer);
                // Only First moves, to layer 15 under the highlight canvas. Second ends on its
                // starting layer 5.
                Assert.Equal(canvas.transform, first.transform.parent);
            }
            finally
            {
                // These objects carry the tags the effect was given, so they are destroyed even
                // when an assertion fails, and later tests do not find them.
                Object.DestroyImmediate(highLightCamera);
                Object.DestroyImmediate(canvas);
                Object.DestroyImmediate(mainCamera);
            }
        }
    }
}
