// Part of the stand-in servers (outside servers, not available here): a plain HTTP/1.1 server on this machine's
// loopback address that answers GET and HEAD (as GET, without the body), one connection at a time, each closed after its answer. A subclass
// gives the answer to each request target.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInServers
{
    public abstract class HttpStandIn : IDisposable
    {
        private readonly TcpListener m_Listener;

        // Port 0: any free port.
        protected HttpStandIn(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        public string Url
        {
            get { return "http://localhost:" + Port + "/"; }
        }

        public void Dispose()
        {
            m_Listener.Stop();
        }

        // The body answered for a request target (null: 404), its content type and when it last changed.
        protected abstract byte[] Answer(string target, out string contentType, out DateTime lastModified);

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_Listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        try
                        {
                            string[] request = ReadRequestLine(stream);
                            if (request.Length >= 2)
                            {
                                int status = Reply(stream, request[0], request[1]);
                                Console.WriteLine("[" + GetType().Name + "] " + request[0] + " " + request[1] + " -> " + status);
                            }
                        }
                        catch (IOException)
                        {
                            // The client went away: the next one.
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // Answers the request; gives the status answered.
        private int Reply(NetworkStream stream, string method, string target)
        {
            string contentType;
            DateTime lastModified;
            byte[] body = Answer(target, out contentType, out lastModified);
            StringBuilder head = new StringBuilder();
            bool found = body != null;
            if (!found)
            {
                body = new byte[0];
                head.Append("HTTP/1.1 404 Not Found\r\n");
            }
            else
            {
                head.Append("HTTP/1.1 200 OK\r\nContent-Type: ").Append(contentType).Append("\r\n");
                head.Append("Last-Modified: ").Append(lastModified.ToString("R")).Append("\r\n");
            }
            head.Append("Content-Length: ").Append(body.Length).Append("\r\nConnection: close\r\n\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            if (method != "HEAD")
            {
                stream.Write(body, 0, body.Length);
            }
            return found ? 200 : 404;
        }

        // The request line's words (method, target, version); the headers are read and left.
        private static string[] ReadRequestLine(NetworkStream stream)
        {
            StringBuilder request = new StringBuilder();
            while (request.Length < 4 || request.ToString(request.Length - 4, 4) != "\r\n\r\n")
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    break;
                }
                request.Append((char)b);
            }
            string text = request.ToString();
            int end = text.IndexOf("\r\n", StringComparison.Ordinal);
            return (end < 0 ? text : text.Substring(0, end)).Split(' ');
        }
    }
}
