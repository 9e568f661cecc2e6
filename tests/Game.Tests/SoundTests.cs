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
        public SoundTests()
        {
            NewUser("SoundTests", 1);
            Launch();
            PlayerLoop.Run(5f);
        }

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
                TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
                TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
                PlayerLoop.Frame();

                AudioSource source = Assert.Single(EventSources(AudioType.BOX_DEFRAUD));
                Assert.Equal("box_defraud", source.clip.name);
                Assert.True(source.isPlaying);
                Assert.Equal(1f, source.volume);
                PlayerLoop.Run(1.5f);
                Assert.Empty(EventSources(AudioType.BOX_DEFRAUD));

                PlayerData.instance.isSoundOpen = false;
                TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
                Assert.Equal(0f, Assert.Single(EventSources(AudioType.BOX_DEFRAUD)).volume);
            }
            finally
            {
                PlayerData.instance.isSoundOpen = true;
            }
        }
    }
}
