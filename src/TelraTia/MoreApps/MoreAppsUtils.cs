using UnityEngine;
using System;
using System.IO;
using System.Globalization;

namespace TelraTia.MoreApps
{
    public static class MoreAppsUtils
    {
        /// <summary>
        /// Loads a texture from a file on disk.
        /// Files whose path contains "mask" are loaded as an alpha-only texture.
        /// The file should be supported by ImageConversion.LoadImage.
        /// </summary>
        /// <param name="file"> An absolute path on the disk. </param>
        /// <returns> A texture loaded from the disk. </returns>
        public static Texture2D LoadTextureFromDisk(string file)
        {
            // load data to memory:
            int width = 0;
            int height = 0;
            byte[] byteArray = File.ReadAllBytes(file);
            TextureFormat format = TextureFormat.RGB565;
            if (file.ToLower().Contains("mask"))
            {
                format = TextureFormat.Alpha8;
            }
            Texture2D tex = new Texture2D(width, height, format, false);
            ImageConversion.LoadImage(tex, byteArray);
            byteArray = null;
            return tex;
        }
        public static double GetUnixTimestamp()
        {
            DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return (System.DateTime.UtcNow - epochStart).TotalSeconds;
        }

        public static double GetUnixTimestamp(string value)
        {
            return (DateTime.Parse(value, null, DateTimeStyles.AdjustToUniversal) - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        }

        public static T GetComponentInObject<T>(GameObject obj)
        {
            T component = obj.GetComponent<T>();

            if (component == null)
            {
                Debudge.LogException(new Exception("Cannot find component"));
            }

            return component;
        }
    }
}
