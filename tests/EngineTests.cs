/*
 * Checks two engine pieces. Booting the StandInEngine must leave exactly one UpdateRunner, whose
 * static update and late-update events each fire once per frame. CameraSizeCalculator must set a
 * camera's viewport rect and orthographic size for a given screen size.
 */
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    public class EngineTests : EngineTest
    {
        [Fact]
        public void UpdateRunnerIsCreatedAtBootAndRaisesItsEventsEachFrame()
        {
            StandInEngine.Boot();
            int updates = 0;
            int lateUpdates = 0;
            UpdateRunner.UpdateDelegate onUpdate = () => updates++;
            UpdateRunner.UpdateDelegate onLateUpdate = () => lateUpdates++;
            // The events are static, so the handlers are removed in finally. Left attached, they
            // would keep counting in any later test that runs frames.
            UpdateRunner.UpdateCallback += onUpdate;
            UpdateRunner.LateUpdateCallback += onLateUpdate;
            try
            {
                StandInEngine.RunFrames(3);
            }
            finally
            {
                UpdateRunner.UpdateCallback -= onUpdate;
                UpdateRunner.LateUpdateCallback -= onLateUpdate;
            }

            Assert.Single(Object.FindObjectsOfType<UpdateRunner>());
            Assert.Equal(3, updates);
            Assert.Equal(3, lateUpdates);
        }

        /// <summary>
        /// In the second row, x = 0.1 with width 0.8 leaves a 0.1 margin on each side of the
        /// viewport; the first row keeps the full width.
        /// </summary>
        [Theory]
        [InlineData(1024, 768, 0f, 1f, 288f)]
        [InlineData(2400, 1080, 0.1f, 0.8f, 5f)]
        public void CameraSizeCalculatorFitsTheScreenFromTheCameraAspectAsset(int width, int height, float x, float viewportWidth, float orthographicSize)
        {
            StandInEngine.SetScreenSize(width, height);
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.orthographicSize = 5f;

            CameraSizeCalculator calculator = new CameraSizeCalculator();
            calculator.CalculateAspect();
            calculator.ApplyAspect(camera);

            Assert.Equal(x, camera.rect.x, 3);
            Assert.Equal(viewportWidth, camera.rect.width, 3);
            Assert.Equal(1f, camera.rect.height, 3);
            Assert.Equal(orthographicSize, camera.orthographicSize, 3);
            Object.DestroyImmediate(camera.gameObject);
        }
    }
}
