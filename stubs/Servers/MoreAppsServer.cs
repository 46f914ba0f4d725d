// Stand-in for the more-apps file server (an outside server, not available here): serves the files of a folder by
// their path (each app's button images, the more-apps content page), with their time of change as Last-Modified.
using System;
using System.IO;

namespace StandInServers
{
    public class MoreAppsServer : HttpStandIn
    {
        private readonly string m_Folder;

        public MoreAppsServer(int port, string folder) : base(port)
        {
            m_Folder = Path.GetFullPath(folder);
        }

        protected override byte[] Answer(string target, out string contentType, out DateTime lastModified)
        {
            string path = Path.GetFullPath(Path.Combine(m_Folder, Uri.UnescapeDataString(target.Split('?')[0]).TrimStart('/')));
            contentType = path.EndsWith(".png", StringComparison.Ordinal) ? "image/png" : "text/html";
            lastModified = File.GetLastWriteTimeUtc(path);
            return path.StartsWith(m_Folder + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
    }
}
