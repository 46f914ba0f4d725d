using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    public class AudioTests : EngineTest
    {
        public AudioTests()
        {
            StandInEngine.Boot();
        }

        // ---------------------------------------------------------------- voice-over

        [Fact]
        public void AVoiceOverSequencePlaysInOrderAndCallsBackAtItsEnd()
        {
            List<string> played = new List<string>();
            int playedAtEnd = -1;
            string[] sequence = { "Audio/VO/First", "Audio/VO/Second", "Audio/VO/Third" };

            VOController.Instance.PlayVOSequence(sequence, false, true, 0.2f, 0f, played.Add, () => playedAtEnd = played.Count);

            Assert.True(StandInEngine.RunUntil(() => playedAtEnd >= 0, 600));
            Assert.Equal(sequence, played);
            Assert.Equal(3, playedAtEnd);
            Assert.True(VOController.Instance.CanPlayVO);
        }

        // ---------------------------------------------------------------- music

        [Fact]
        public void MusicCrossFadesToTheNewClipAndMutingSilencesIt()
        {
            AudioClip first = StandInEngine.CreateAudioClip("First", 30f);
            AudioClip second = StandInEngine.CreateAudioClip("Second", 30f);
            AudioManager audio = AudioManager.Instance;

            audio.PlayMusic(first);
            audio.PlayMusic(second, true);
            StandInEngine.RunFrames(300);

            AudioSource[] sources = audio.GetComponentsInChildren<AudioSource>(true);
            Assert.Contains(sources, s => s.clip == second && s.isPlaying && s.volume > 0f);
            Assert.DoesNotContain(sources, s => s.clip == first && s.isPlaying && s.volume > 0f);

            audio.MuteMusic(true);
            Assert.True(audio.IsMusicMuted);
            Assert.DoesNotContain(sources, s => s.clip == second && s.isPlaying && s.volume > 0f);

            audio.MuteMusic(false);
            audio.StopMusic(false);
        }

        [Fact]
        public void MusicPausedWhileTheAppIsAwayGoesOnFromWhereItStoppedWhenItComesBack()
        {
            AudioClip song = StandInEngine.CreateAudioClip("Song", 30f);
            AudioManager audio = AudioManager.Instance;
            audio.SetMusicAsLooping(false);
            audio.PlayMusic(song);
            StandInEngine.RunFrames(120);
            AudioSource source = audio.GetComponentsInChildren<AudioSource>(true).Single(s => s.clip == song);
            float pausedAt = source.time;

            StandInEngine.SendApplicationFocus(false);
            Assert.False(source.isPlaying);
            StandInEngine.SendApplicationFocus(true);
            StandInEngine.RunFrames(1);

            Assert.True(source.isPlaying);
            Assert.True(source.time >= pausedAt);
            audio.StopMusic(false);
        }
    }
}
