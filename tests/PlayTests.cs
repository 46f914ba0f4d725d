/*
 * Exercises LandanoAnimatedSprite playback for each wrap mode on a four-frame clip built in code.
 * MakeSprite boots the engine, puts an atlas, animation data and the animated sprite on one
 * object, and hooks the frame-event and completion delegates into a Sprite record. Each test plays
 * clip 0, usually calls Note to record the first frame, then steps frames. Because Run notes only
 * changes of SpriteId, Shown is the sequence of distinct frames rather than one entry per step.
 * The tests compare that sequence, the fired event indices and the completion count.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // Sprite animation: an AlriLix atlas, an AlriLixAnimationData with one clip and a
    // LandanoAnimatedSprite on one object, as a sprite prefab holds them; frames run at 60 fps.
    public class PlayTests : EngineTest
    {
        /// <summary>
        /// Record of one animated sprite. Shown holds each distinct SpriteId in order, Events the
        /// index passed with every fired frame event, and Completions how many times the complete
        /// delegate ran.
        /// </summary>
        private sealed class Sprite
        {
            public LandanoAnimatedSprite Animated;
            public AlriLixAnimationClip Clip;
            public List<int> Shown = new List<int>();
            public List<int> Events = new List<int>();
            public int Completions;

            // Runs frames, noting each change of the sprite shown (its sprite id is its frame's index).
            public void Run(int frames)
            {
                for (int i = 0; i < frames; i++)
                {
                    StandInEngine.Step();
                    Note();
                }
            }

            public void Note()
            {
                if (Shown.Count == 0 || Shown[Shown.Count - 1] != Animated.SpriteId)
                {
                    Shown.Add(Animated.SpriteId);
                }
            }
        }

        /// <summary>
        /// eventFrame picks which of the four frames triggers its event; a value such as -1 matches
        /// none, so no event fires.
        /// </summary>
        private static Sprite MakeSprite(AlriLixAnimationClip.eWrapMode wrapMode, int eventFrame)
        {
            StandInEngine.Boot();
            GameObject gameObject = new GameObject("AnimatedSprite");
            gameObject.AddComponent<MeshFilter>();
            gameObject.AddComponent<MeshRenderer>();

            AlriLixAtlasData atlas = gameObject.AddComponent<AlriLixAtlasData>();
            AlriLixAnimationData data = gameObject.AddComponent<AlriLixAnimationData>();
            // At 10 fps and 60 steps a second, each frame lasts six steps.
            AlriLixAnimationClip clip = new AlriLixAnimationClip { ClipName = "Idle", FPS = 10f, WrapMode = wrapMode };
            for (int i = 0; i < 4; i++)
            {
                atlas.AddSpriteData(new SpriteData
                {
                    name = "Frame" + i,
                    vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one },
                    uvs = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) },
                });
                clip.ClipFrames.Add(new AlriLixAnimationFrame(atlas, i) { TriggerEvent = i == eventFrame });
            }
            data.AnimationClips.Add(clip);

            Sprite sprite = new Sprite { Clip = clip };
            sprite.Animated = gameObject.AddComponent<LandanoAnimatedSprite>();
            sprite.Animated.m_AnimationEventDelegate = (animated, playedClip, frame, index) => sprite.Events.Add(index);
            sprite.Animated.m_AnimationCompleteDelegate = (animated, playedClip) => sprite.Completions++;
            return sprite;
        }

        [Fact]
        public void AClipPlayedOnceShowsItsFramesFiresItsFrameEventAndCompletes()
        {
            Sprite sprite = MakeSprite(AlriLixAnimationClip.eWrapMode.ONCE, 2);

            sprite.Animated.Play(0, true);
            sprite.Note();
            Assert.True(sprite.Animated.IsPlaying);
            Assert.Same(sprite.Clip, sprite.Animated.CurrentClip);
            // Sixty steps is one second, well past the 24 steps the four frames take, so the clip
            // has time to complete.
            sprite.Run(60);

            Assert.Equal(new[] { 0, 1, 2, 3 }, sprite.Shown);
            Assert.Equal(new[] { 2 }, sprite.Events);
            Assert.Equal(1, sprite.Completions);
            Assert.False(sprite.Animated.IsPlaying);
            // After a ONCE clip completes, its renderer is disabled. The mesh still holds one
            // colour for each of the quad's four vertices.
            Assert.False(sprite.Animated.GetComponent<MeshRenderer>().enabled);
            Assert.Equal(4, sprite.Animated.GetComponent<MeshFilter>().sharedMesh.colors.Length);
        }

        [Fact]
        public void ALoopingClipStartsOverAndFiresItsEventEachTurn()
        {
            Sprite sprite = MakeSprite(AlriLixAnimationClip.eWrapMode.LOOP, 1);

            sprite.Animated.Play(0);
            sprite.Note();
            sprite.Run(54); // 0.9 s at 10 fps: frames 0..3, 0..3, 0

            Assert.Equal(new[] { 0, 1, 2, 3, 0, 1, 2, 3, 0 }, sprite.Shown);
            // Frame 1 is passed twice in the 54 steps, so its event fires once per turn, and a
            // looping clip never completes.
            Assert.Equal(new[] { 1, 1 }, sprite.Events);
            Assert.Equal(0, sprite.Completions);
            Assert.True(sprite.Animated.IsPlaying);
        }

        [Theory]
        [InlineData(AlriLixAnimationClip.eWrapMode.PING_PONG, new[] { 0, 1, 2, 3, 2, 1, 0, 1, 2 }, 0)]
        [InlineData(AlriLixAnimationClip.eWrapMode.PING_PONG_ONCE, new[] { 0, 1, 2, 3, 2, 1, 0 }, 1)]
        public void APingPongClipGoesBackAndForth(AlriLixAnimationClip.eWrapMode wrapMode, int[] shown, int completions)
        {
            Sprite sprite = MakeSprite(wrapMode, 3);
            // At 15 fps the clip time steps a quarter frame and lands on the clip's end, where it turns.
            sprite.Clip.FPS = 15f;

            sprite.Animated.Play(0);
            sprite.Note();
            // Thirty-three steps is 0.55 s, or 8.25 frame lengths at 15 fps. PING_PONG has
            // returned to frame 0 and is climbing again, while PING_PONG_ONCE stops at 0 and
            // completes once. Frame 3 shows only once in either sequence, so its event fires once.
            sprite.Run(33);

            Assert.Equal(shown, sprite.Shown);
            Assert.Equal(completions, sprite.Completions);
            Assert.Equal(completions == 0, sprite.Animated.IsPlaying);
            Assert.Equal(new[] { 3 }, sprite.Events);
        }

        [Fact]
        public void APausedClipHoldsItsFrameAndResumesWhereItWas()
        {
            Sprite sprite = MakeSprite(AlriLixAnimationClip.eWrapMode.ONCE, -1);
            sprite.Animated.Play(0);
            // Eight steps at six per frame is past frame 0 into frame 1, where the pause holds.
            sprite.Run(8);

            sprite.Animated.Pause();
            int held = sprite.Animated.SpriteId;
            sprite.Run(60);
            Assert.Equal(held, sprite.Animated.SpriteId);
            Assert.False(sprite.Animated.IsPlaying);

            sprite.Animated.Resume();
            sprite.Run(60);
            // Resuming continues from the held frame. The full run shows each frame once with a
            // single completion, with no restart from frame 0.
            Assert.Equal(new[] { 0, 1, 2, 3 }, sprite.Shown);
            Assert.Equal(1, sprite.Completions);
        }
    }
}
