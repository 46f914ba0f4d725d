// Stand-in for UnityEngine.Networking.DownloadHandler (Unity engine, not available here): holds a response body.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler : IDisposable
    {
        private byte[] m_Data;

        public byte[] data
        {
            get { return m_Data; }
        }

        public string text
        {
            get { return m_Data == null ? string.Empty : Encoding.UTF8.GetString(m_Data); }
        }

        internal virtual void Receive(byte[] body)
        {
            m_Data = body;
        }

        public virtual void Dispose()
        {
        }
    }
}
