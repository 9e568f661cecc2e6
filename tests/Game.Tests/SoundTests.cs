/*
 * Checks the game's sound through its public calls by reading Unity AudioSources, with
 * PlayerData.instance.isSoundOpen as the switch. Each test flips that switch and sets it back to
 * on in a finally block, because PlayerData.instance is shared by every test. xUnit builds a new
 * instance for each test, so the constructor relaunches the game before every one. EventSources
 * finds AudioMain's sources by name. Time moves only through PlayerLoop, so every wait is a fixed
 * number of frames or seconds.
 */
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // SoundManager's sounds by SoundFile id and AudioMain's by audio event, under the sound switch.
    public class SoundTests
    {
        /// <summary>
        /// Runs before each test: a new "SoundTests" user, then Launch, then five seconds of the
        /// player loop so start-up finishes before anything is played.
        /// </summary>
        public SoundTests()
        {
            NewUser("SoundTests", 1);
            Launch();
            PlayerLoop.Run(5f);
        }

        /// <summary>
        /// Matches on the GameObject name, "Audio_" followed by the event id. An empty list means
        /// no source for that event exists at that moment, and the test after 1.5 seconds relies on
        /// exactly that.
        /// </summary>
        private static List<AudioSource> EventSources(int eventID)
        {
            List<AudioSource> sources = new List<AudioSource>();
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            {
                if (source.name == "Audio_" + eventID)
                {
                    sources.Add(source);
                }
            }
            return sources;
        }

        [Fact]
        public void ASoundIdPlaysOnlyWhileSoundsAreOn()
        {
            // The same id, 11, is played first with sound off, where sounds.sound must stay
            // silent, and then with sound on, where it must start.
            SoundManager sounds = SoundManager.instance;
            try
            {
                PlayerData.instance.isSoundOpen = false;
                sounds.PlayAudio(11);
                Assert.False(sounds.sound.isPlaying);

                PlayerData.instance.isSoundOpen = true;
                sounds.PlayAudio(11);
                Assert.True(sounds.sound.isPlaying);
            }
            finally
            {
                PlayerData.instance.isSoundOpen = true;
            }
        }

        [Fact]
        public void AnAudioEventPlaysItsFileOnceWithinItsLimitAndIsSilentWithSoundsOff()
        {
            try
            {
                PlayerData.instance.isSoundOpen = true;
                // Two calls in the same frame. Assert.Single below shows the second call adds no
                // second source.
                TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
                TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
                PlayerLoop.Frame();

                AudioSource source = Assert.Single(EventSources(AudioType.BOX_DEFRAUD));
                Assert.Equal("box_defraud", source.clip.name);
                Assert.True(source.isPlaying);
                Assert.Equal(1f, source.volume);
                // Once 1.5 seconds have passed, the event's source must be gone, not merely
                // stopped.
                PlayerLoop.Run(1.5f);
                Assert.Empty(EventSources(AudioType.BOX_DEFRAUD));

                // With sound off, the event still creates its source, but at volume 0.
                PlayerData.instance.isSoundOpen = false;
                TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
                Assert.Equal(0f, Assert.Single(EventSources(AudioType.BOX_DEFRAUD)).volume);
            }
            finally
            {
                PlayerData.instance.isSoundOpen = true;
            }
        }

        [Fact]
        public void TheMusicThatPlaysGoesOnWhenItIsPlayedAgain()
        {
            SoundManager sounds = SoundManager.instance;
            // Stops any music an earlier test left playing before bgm_main is asked for.
            sounds.music.Stop();
            sounds.PlayMusic("bgm_main", false);
            PlayerLoop.Run(0.5f);

            sounds.PlayMusic("bgm_main", false);
            PlayerLoop.Run(0.6f);
            Assert.False(sounds.music.isPlaying);
        }

        [Fact]
        public void ADelayedSoundWaitsItsDelayAndIsSilentWithSoundsOff()
        {
            SoundManager sounds = SoundManager.instance;
            List<float> heard = new List<float>();
            // Polls once per frame for a GameObject named "One shot audio" and adds Time.time for
            // each frame one exists. Assert.Single later therefore expects it to be seen in a
            // single frame only.
            IEnumerator Listen()
            {
                while (true)
                {
                    if (GameObject.Find("One shot audio") != null)
                    {
                        heard.Add(Time.time);
                    }
                    yield return null;
                }
            }
            // Runs on SoundManager so it advances with the player loop. The finally block stops it
            // so it does not outlive the test.
            Coroutine listening = sounds.StartCoroutine(Listen());
            try
            {
                PlayerData.instance.isSoundOpen = false;
                sounds.PlayAudio(11, 0.5f);
                PlayerLoop.Run(1f);
                Assert.Empty(heard);

                PlayerData.instance.isSoundOpen = true;
                float start = Time.time;
                sounds.PlayAudio(11, 0.5f);
                PlayerLoop.Run(1f);
                // The delay is 0.5 s with 0.05 s of slack for frame steps. A call made at start
                // must be heard later than start + 0.45.
                Assert.True(Assert.Single(heard) > start + 0.45f);
            }
            finally
            {
                sounds.StopCoroutine(listening);
                PlayerData.instance.isSoundOpen = true;
            }
        }
    }
}
