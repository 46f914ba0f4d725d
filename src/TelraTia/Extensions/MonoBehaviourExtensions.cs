using System.Collections;
using UnityEngine;

namespace TelraTia.Extensions
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Starts routine on self and returns a handle that can stop it. A pausable routine waits
        /// while PauseManager is paused.
        /// </summary>
        public static StoppableCoroutine StartStoppableCoroutine(this MonoBehaviour self, IEnumerator routine, bool isPausable = false)
        {
            return new StoppableCoroutine(self, routine, isPausable);
        }
    }
}
