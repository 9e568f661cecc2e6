/*
 * Loads test prefabs and drives them with PlayerLoop.Run to check a Cutscene's move timing, an
 * animator reset on state exit, and ScreenFit's camera size. Parallel test runs are turned off for
 * the whole assembly, since these tests share singletons and the one player loop.
 */
using CinemaDirector;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The game's own components run through the engine stand-in's player loop, prefab files and animators.
    public class EngineJobsTests
    {
        [Fact]
        public void MoveToEventTurnsThenMovesTheActorAndSetsItsAnimator()
        {
            GameObject scene = (GameObject)Object.Instantiate(Resources.Load("Test/MoveCutscene"));
            Transform actor = scene.transform.Find("Actor");
            scene.GetComponent<Cutscene>().Play();

            // At 0.9 s the actor is still at the origin with State 0. By 2.1 s in total it stands
            // at (3, 0, 4) with State 2.
            PlayerLoop.Run(0.9f);
            Assert.Equal(0, actor.GetComponent<Animator>().GetInteger("State"));
            Assert.Equal(Vector3.zero, actor.position);

            PlayerLoop.Run(1.2f);
            Assert.Equal(2, actor.GetComponent<Animator>().GetInteger("State"));
            Assert.Equal(new Vector3(3, 0, 4), actor.position);
        }

        [Fact]
        public void ResetStateZeroesStateAndStopsTheAnimatorWhenItsStateEnds()
        {
            GameObject holder = (GameObject)Object.Instantiate(Resources.Load("Test/ResetOnExit"));
            Animator animator = holder.GetComponent<Animator>();
            animator.SetInteger("State", 1);

            // At 0.3 s the animator is still in Play. By 0.8 s that state has ended, State is back
            // to 0 and the animator is disabled.
            PlayerLoop.Run(0.3f);
            Assert.True(animator.enabled);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Play"));

            PlayerLoop.Run(0.5f);
            Assert.False(animator.enabled);
            Assert.Equal(0, animator.GetInteger("State"));
        }

        [Fact]
        public void ScreenFitWidensANarrowCameraWhenItWakes()
        {
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.AddComponent<Camera>().orthographicSize = 5f;
            cameraObject.AddComponent<ScreenFit>();

            // The expected size is 19.2 / (2 × 1920 / 1080) = 5.4, so a size of 5 grows on Awake.
            // It is compared to four decimal places.
            Assert.Equal(19.2f / (2f * 1920f / 1080f), cameraObject.GetComponent<Camera>().orthographicSize, 4);
        }
    }
}
