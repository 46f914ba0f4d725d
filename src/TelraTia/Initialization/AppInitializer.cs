/*
 * On Awake, runs each serialized module initializer in array order, then loads a GameInitializer
 * asset from Resources and runs it. When that game initializer reports success, or when no asset
 * exists at the path, a fixed list of post-initialization actions runs in order: telemetry launch,
 * then app flow launch. Any exception thrown during this sequence is caught and logged under the
 * Initialization tag, so every step after the throwing point is skipped.
 */
using TelraTia.Initialization.Modules;
using TelraTia.Initialization.Telemetry;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TelraTia.Initialization
{
    public class AppInitializer : MonoBehaviour
    {
        // Public constants.
        #region Constants.
        public const string DEBUG_TAG = "Initialization";
        #endregion


        // Protected members. 
        #region Fields.
        [SerializeField]
        [Tooltip("Framework module initializers (in initialization order).")]
        private ModuleInitializer[] m_ModuleInitializers;
        #endregion


        // Private constants.
        #region Constants.
        [SerializeField] 
        private const string GAME_INITIALIZER_PATH = "Initialization/GameInitializer";
        #endregion


        // Private members. 
        #region Fields.
        private static readonly IList<Action> m_PostInitializationActions = new List<Action>
        {
            TelemetryEvents.Launch,
            AppFlow.Launch
        };
        #endregion


        #region Unity.
        private void Awake()
        {
            Initialize(m_ModuleInitializers, GAME_INITIALIZER_PATH);
        }
        #endregion


        #region Methods.
        /// <summary>
        /// Tolerates a null list and skips null entries; an exception from any initializer ends the
        /// loop and propagates to the caller.
        /// </summary>
        private static void Initialize<T>(IList<T> initializers) where T : ScriptableInitializer 
        {
            if (initializers != null) 
            {
                for (int i = 0; i < initializers.Count; i++)
                {
                    T initializer = initializers[i];
                    if (initializer != null)
                    {
                        initializer.Initialize();
                    }
                }
            }
        }


        private static void Initialize(ModuleInitializer[] modules, string gameInitializerPath)
        {
            try
            {
                // Initialize the modules.                     
                Initialize(modules);

                // Initialize the game initializer. 
                var gameInitializer = Resources.Load<GameInitializer>(gameInitializerPath);
                if (gameInitializer != null) 
                {
                    // Removing before adding keeps the handler subscribed at most once, even if
                    // the same loaded asset already carries it from an earlier call.
                    gameInitializer.Succeeded -= OnGameInitializerSuccess;
                    gameInitializer.Succeeded += OnGameInitializerSuccess;

                    gameInitializer.Initialize();
                }
                else 
                {
                    Debudge.LogWarningFormat(DEBUG_TAG, "Missing GameInitializer (\"Resources/{0}\").", gameInitializerPath);
                    
                    // With no game initializer asset, the post-initialization actions still run,
                    // so telemetry and app flow launch still proceed.
                    OnGameInitializerSuccess(null);
                }
            }
            catch (Exception ex)
            {
                // A halting module failure or a game initializer exception ends up here, and in
                // that case the post-initialization actions never run.
                Debudge.LogException(DEBUG_TAG, ex);
            }
        }


        /// <summary>
        /// The initializer argument is unused, and it is null when called directly for a missing
        /// asset; null entries in the action list are skipped.
        /// </summary>
        private static void OnGameInitializerSuccess(ScriptableInitializer initializer)
        {
            for (int i = 0; i < m_PostInitializationActions.Count; i++) 
            {
                Action action = m_PostInitializationActions[i];
                action?.Invoke();
            }
        }


        private static void Quit()
        {
            Application.Quit();
        }
        #endregion
    } // AppInitializer (class)
} // TelraTia.Initialization (namespace)
