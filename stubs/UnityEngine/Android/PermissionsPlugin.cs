// Stand-in for the native permissions plugin (com.Permissions.Permissions, not available here): the device's user
// grants every permission asked. A granted permission is remembered for this install (a file in the data folder)
// and the asking object's callback gets "GRANTED". The permission the app requires is external storage.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal class PermissionsPlugin : AndroidPlugin
    {
        private const int STORAGE = 7;

        private static string GrantedFile
        {
            get { return Path.Combine(StandInEngine.DataFolder, "granted-permissions"); }
        }

        internal override object Call(string method, object[] args)
        {
            switch (method)
            {
                case "CheckPermission":
                    return IsGranted((int)args[0]);
                case "AreRequiredPermissionsGranted":
                    return IsGranted(STORAGE);
                case "RequestPermission":
                    if (!IsGranted((int)args[0]))
                    {
                        File.AppendAllLines(GrantedFile, new[] { args[0].ToString() });
                    }
                    UnitySendMessage((string)args[1], (string)args[2], "GRANTED");
                    break;
            }
            return null;
        }

        private static bool IsGranted(int permission)
        {
            return File.Exists(GrantedFile) && File.ReadAllLines(GrantedFile).Contains(permission.ToString());
        }
    }
}
