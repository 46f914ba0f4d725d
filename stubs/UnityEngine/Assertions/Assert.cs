// Stand-in for UnityEngine.Assertions.Assert (Unity engine, not available here): src only imports the namespace;
// a failed assertion logs an error, or throws when raiseExceptions is set.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions = false;

        public static void IsTrue(bool condition, string message = null)
        {
            if (condition)
            {
                return;
            }
            string text = "Assertion failure. Value was False" + (message == null ? string.Empty : "\n" + message);
            if (raiseExceptions)
            {
                throw new System.Exception(text);
            }
            Debug.LogError(text);
        }
    }
}
