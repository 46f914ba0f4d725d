// Stand-in for the native permissions plugin (com.Permissions.Permissions, not available here): the device's user
// grants every permission asked but those the environment variable NAILSALON_REFUSED_PERMISSIONS names (the game's
// media type names, comma-separated, such as STORAGE,CAMERA), which are refused each time with "DENIED". A granted
// permission is remembered for this install (a file in the data folder) and the asking object's callback gets
// "GRANTED". The permission the app requires is external storage.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal class PermissionsPlugin : AndroidPlugin
    {
        private const int STORAGE = 7;
        private static readonly string[] MEDIA_TYPES = { "CAMERA", "MIC", "CONTACTS", "LOCATION", "PHONE", "SENSORS", "SMS", "STORAGE", "PHOTO" };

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
                    if (IsRefused((int)args[0]))
                    {
                        UnitySendMessage((string)args[1], (string)args[2], "DENIED");
                        break;
                    }
                    if (!IsGranted((int)args[0]))
                    {
                        File.AppendAllLines(GrantedFile, new[] { args[0].ToString() });
                    }
                    UnitySendMessage((string)args[1], (string)args[2], "GRANTED");
                    break;
            }
            return null;
        }

        private static bool IsRefused(int permission)
        {
            string refused = Environment.GetEnvironmentVariable("NAILSALON_REFUSED_PERMISSIONS") ?? string.Empty;
            return refused.Split(',').Select(name => name.Trim()).Contains(MEDIA_TYPES[permission]);
        }

        private static bool IsGranted(int permission)
        {
            return File.Exists(GrantedFile) && File.ReadAllLines(GrantedFile).Contains(permission.ToString());
        }
    }
}
