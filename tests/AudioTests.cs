/*
 * Checks the game's audio singletons by driving them through StandInEngine's frame loop:
 * VOController for voice-over sequences, refusals, forced and queued plays and random picks, and
 * AudioManager for music changes, muting and pausing on focus loss. Each test starts playback,
 * then advances frames with RunUntil or RunFrames until a callback flag flips or a frame limit
 * passes. It then asserts on the recorded paths or on the AudioSource children the manager holds.
 * The voice-over sections share one VOController, so each waits for its sequence's end before
 * starting the next.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    public class AudioTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so the engine is booted before every test.
        /// </summary>
        public AudioTests()
        {
            StandInEngine.Boot();
        }

        // ---------------------------------------------------------------- voice-over

        [Fact]
        public void AVoiceOverSequencePlaysInOrderAndCallsBackAtItsEnd()
        {
            List<string> played = new List<string>();
            // -1 means the end has not come yet. The end callback stores played.Count, so a value
            // of 3 shows that all three items played before the end fired.
            int playedAtEnd = -1;
            string[] sequence = { "Audio/VO/First", "Audio/VO/Second", "Audio/VO/Third" };

            // played.Add is called with each path as it plays; the last delegate is the end
            // callback.
            VOController.Instance.PlayVOSequence(sequence, false, true, 0.2f, 0f, played.Add, () => playedAtEnd = played.Count);

            // The wait is bounded, so a sequence that never ends fails this assert instead of
            // hanging the run.
            Assert.True(StandInEngine.RunUntil(() => playedAtEnd >= 0, 600));
            Assert.Equal(sequence, played);
            Assert.Equal(3, playedAtEnd);
            // Once the sequence ends, the controller accepts new voice-over again.
            Assert.True(VOController.Instance.CanPlayVO);
        }

        [Fact]
        public void AVoiceOverSequenceKeepsItsEndThroughOtherCallsAndItsCallbacksMayPlayMore()
        {
            VOController vo = VOController.Instance;
            List<string> played = new List<string>();
            // Taken before any playing, so the last assert can show that no section logged an
            // exception.
            int logged = StandInEngine.LoggedExceptions.Count;

            // A call refused meanwhile leaves the sequence its end, and that end starts a sequence that ends too.
            bool chainedEnded = false;
            vo.PlayVOSequence(new[] { "Audio/VO/First", "Audio/VO/Second" }, false, true, 0.2f, 0f, played.Add,
                () => vo.PlayVOSequence(new[] { "Audio/VO/Third" }, false, true, 0.2f, 0f, played.Add, () => chainedEnded = true));
            // Neither the queue flag nor the force flag is set, as the Queued and Forced infos
            // below show. The call is therefore refused while the sequence holds the controller.
            Assert.False(vo.PlayVO(new VOController.sVOInfo("Audio/VO/Refused", false, false)));
            Assert.True(StandInEngine.RunUntil(() => chainedEnded, 600));
            Assert.Equal(new[] { "Audio/VO/First", "Audio/VO/Second", "Audio/VO/Third" }, played);

            // A queued voice-over's played callback plays a forced one and queues another: both play.
            played.Clear();
            bool ended = false;
            vo.PlayVOSequence(new[] { "Audio/VO/First", "Audio/VO/Second" }, false, true, 0.2f, 0f, path =>
            {
                played.Add(path);
                if (path == "Audio/VO/Second")
                {
                    vo.PlayVO(new VOController.sVOInfo("Audio/VO/Forced", false, true, 0f, played.Add));
                    vo.PlayVO(new VOController.sVOInfo("Audio/VO/Queued", true, false, 0f, played.Add), () => ended = true);
                }
            }, null);
            Assert.True(StandInEngine.RunUntil(() => ended, 600));
            Assert.Equal(new[] { "Audio/VO/First", "Audio/VO/Second", "Audio/VO/Forced", "Audio/VO/Queued" }, played);

            // A queued voice-over that a random pick has meanwhile kept from playing again still plays, and the end comes.
            played.Clear();
            ended = false;
            vo.PlayVOSequence(new[] { "Audio/VO/First", "Audio/VO/Second" }, false, true, 0.2f, 30f, played.Add, () => ended = true);
            // Both candidates are the same path, so the pick is certain to be Second.
            vo.PlayRandomVO(new[] { "Audio/VO/Second", "Audio/VO/Second" }, false, false, 30f);
            Assert.True(StandInEngine.RunUntil(() => ended, 600));
            Assert.Equal(new[] { "Audio/VO/First", "Audio/VO/Second" }, played);
            // Lets later plays of Second go through.
            vo.ClearDoNotPlayVOQueue();

            // Nothing to play: the controller is free again at once.
            vo.PlayVO(new VOController.sVOInfo(""));
            // Two frames are enough for the empty request to be dropped.
            StandInEngine.RunFrames(2);
            Assert.True(vo.CanPlayVO);
            Assert.Equal(logged, StandInEngine.LoggedExceptions.Count);
        }

        // ---------------------------------------------------------------- music

        [Fact]
        public void MusicCrossFadesToTheNewClipAndMutingSilencesIt()
        {
            // 30-second clips outlast the frames run below, so neither clip ends by itself.
            AudioClip first = StandInEngine.CreateAudioClip("First", 30f);
            AudioClip second = StandInEngine.CreateAudioClip("Second", 30f);
            AudioManager audio = AudioManager.Instance;

            audio.PlayMusic(first);
            audio.PlayMusic(second, true);
            StandInEngine.RunFrames(300);

            // true includes sources on inactive children, so no source holding either clip is
            // missed.
            AudioSource[] sources = audio.GetComponentsInChildren<AudioSource>(true);
            Assert.Contains(sources, s => s.clip == second && s.isPlaying && s.volume > 0f);
            Assert.DoesNotContain(sources, s => s.clip == first && s.isPlaying && s.volume > 0f);

            audio.MuteMusic(true);
            Assert.True(audio.IsMusicMuted);
            // Checked with no frame run, so muting takes effect at once.
            Assert.DoesNotContain(sources, s => s.clip == second && s.isPlaying && s.volume > 0f);

            // Unmutes and stops so the next test does not start muted or with music playing.
            audio.MuteMusic(false);
            audio.StopMusic(false);
        }

        [Fact]
        public void MusicPausedWhileTheAppIsAwayGoesOnFromWhereItStoppedWhenItComesBack()
        {
            AudioClip song = StandInEngine.CreateAudioClip("Song", 30f);
            AudioManager audio = AudioManager.Instance;
            // With looping off, a wrap back to the clip's start cannot make time smaller than
            // pausedAt.
            audio.SetMusicAsLooping(false);
            audio.PlayMusic(song);
            StandInEngine.RunFrames(120);
            // Single also asserts that exactly one source holds the song.
            AudioSource source = audio.GetComponentsInChildren<AudioSource>(true).Single(s => s.clip == song);
            float pausedAt = source.time;

            StandInEngine.SendApplicationFocus(false);
            Assert.False(source.isPlaying);
            StandInEngine.SendApplicationFocus(true);
            StandInEngine.RunFrames(1);

            Assert.True(source.isPlaying);
            // A time at or past the pause point shows playback resumed rather than restarted from
            // zero.
            Assert.True(source.time >= pausedAt);
            audio.StopMusic(false);
        }
    }
}
