// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine, not available here): real HTTP through one
// shared HttpClient, run on a task; isDone turns true when the answer (or the failure) is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        private static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Task m_Task;
        private volatile bool m_Done;
        private bool m_Disposed;

        internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public ulong downloadedBytes { get; private set; }

        public bool isDone
        {
            get { return m_Done; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer());
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call starts nothing new and hands back another operation over the same
            // request, whereas Unity throws an InvalidOperationException when a request is sent
            // twice.
            if (m_Task == null)
            {
                m_Task = Task.Run(Run);
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        public string GetResponseHeader(string name)
        {
            string value;
            lock (m_ResponseHeaders)
            {
                return name != null && m_ResponseHeaders.TryGetValue(name, out value) ? value : null;
            }
        }

        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }
            m_Disposed = true;
            if (!m_Done)
            {
                m_Cancel.Cancel();
            }
            if (downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
        }

        private async Task Run()
        {
            try
            {
                Uri uri;
                if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    Fail("Malformed URL");
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), uri))
                using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false))
                {
                    lock (m_ResponseHeaders)
                    {
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        {
                            m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        {
                            m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                        }
                    }
                    byte[] body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token).ConfigureAwait(false);
                    responseCode = (long)response.StatusCode;
                    // downloadedBytes stays 0 until the whole body has been read and then takes
                    // its full length at once, while Unity raises it as data arrives.
                    downloadedBytes = (ulong)body.Length;
                    if (downloadHandler != null)
                    {
                        downloadHandler.Receive(body);
                    }
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/" + response.Version.ToString(2) + " " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Fail(m_Disposed ? "Request aborted" : "Request timeout");
            }
            catch (HttpRequestException exception)
            {
                SocketException socket = exception.InnerException as SocketException;
                Fail(socket != null && socket.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            catch (Exception exception)
            {
                Fail(exception.Message);
            }
            finally
            {
                m_Done = true;
            }
        }

        private void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            responseCode = 0;
        }
    }
}
