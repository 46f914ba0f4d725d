// Stand-in for UnityEngine.SystemInfo (Unity engine, not available here): fixed answers of a stand-in Android
// device, except the unique identifier, which is made once and kept in the data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string s_DeviceUniqueIdentifier;

        public static string deviceModel
        {
            get { return "StandIn Tablet"; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 9 / API-28 (StandIn)"; }
        }

        public static string processorType
        {
            get { return "ARMv7 VFPv3 NEON"; }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static int systemMemorySize
        {
            get { return 2048; }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceUniqueIdentifier == null)
                {
                    string file = Path.Combine(StandInEngine.DataFolder, "device-id.txt");
                    // Unlike Unity, which derives the identifier from the device, this reads it
                    // from a file, and a missing file or one holding only whitespace gets a new
                    // GUID written over it.
                    string id = File.Exists(file) ? File.ReadAllText(file).Trim() : null;
                    if (string.IsNullOrEmpty(id))
                    {
                        id = Guid.NewGuid().ToString("N");
                        File.WriteAllText(file, id);
                    }
                    s_DeviceUniqueIdentifier = id;
                }
                return s_DeviceUniqueIdentifier;
            }
        }
    }
}
