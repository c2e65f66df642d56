// Stand-in for the Unity engine: UnityWebRequest making the real HTTP request with HttpClient, off the main
// thread. As in the Unity version the SDK was written for, isError is true only for a transport failure
// (refused, timed out, bad URL: responseCode 0); an HTTP 404 or 500 is a responseCode, not an error.
// Unity is not rebuilt here, this only lets the SDK's code run.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// An asynchronous operation's progress.
    /// </summary>
    public class AsyncOperation
    {
        private readonly Task task;

        internal AsyncOperation(Task task)
        {
            this.task = task;
        }

        /// <summary>
        /// Whether the operation has ended.
        /// </summary>
        public bool isDone => task.IsCompleted;

        /// <summary>
        /// 0 until the operation ends, then 1.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }

    /// <summary>
    /// Receives a response's body.
    /// </summary>
    public class DownloadHandler
    {
        /// <summary>
        /// The body as UTF-8 text.
        /// </summary>
        public string text { get; internal set; } = "";
    }

    /// <summary>
    /// Keeps the response's body in memory.
    /// </summary>
    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>
    /// Sends a request's body.
    /// </summary>
    public class UploadHandler
    {
        internal byte[] data;
    }

    /// <summary>
    /// Sends the given bytes as the request's body.
    /// </summary>
    public class UploadHandlerRaw : UploadHandler
    {
        /// <summary>
        /// Sends data as the body.
        /// </summary>
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    /// <summary>
    /// An HTTP request.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private Task sending;

        /// <summary>
        /// The URL to request.
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// The HTTP method.
        /// </summary>
        public string method { get; set; } = "GET";

        /// <summary>
        /// Seconds before the request is abandoned; 0 for none.
        /// </summary>
        public int timeout { get; set; }

        /// <summary>
        /// Receives the response's body.
        /// </summary>
        public DownloadHandler downloadHandler { get; set; }

        /// <summary>
        /// Sends the request's body.
        /// </summary>
        public UploadHandler uploadHandler { get; set; }

        /// <summary>
        /// Whether the request has ended.
        /// </summary>
        public bool isDone => sending != null && sending.IsCompleted;

        /// <summary>
        /// Whether the request failed to reach the server.
        /// </summary>
        public bool isError => error != null;

        /// <summary>
        /// The transport failure, or null.
        /// </summary>
        public string error { get; private set; }

        /// <summary>
        /// The HTTP status code; 0 when no response came.
        /// </summary>
        public long responseCode { get; private set; }

        /// <summary>
        /// Sets a request header.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>
        /// Starts the request.
        /// </summary>
        public AsyncOperation Send()
        {
            sending = Task.Run(SendAsync);
            return new AsyncOperation(sending);
        }

        private async Task SendAsync()
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                }
                foreach (var header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                if (timeout > 0)
                {
                    cancellation.CancelAfter(TimeSpan.FromSeconds(timeout));
                }
                using (var response = await client.SendAsync(request, cancellation.Token))
                {
                    var body = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null)
                    {
                        downloadHandler.text = Encoding.UTF8.GetString(body);
                    }
                    responseCode = (long)response.StatusCode;
                }
            }
            catch (Exception e)
            {
                error = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
        }

        /// <summary>
        /// Abandons the request if it is still running.
        /// </summary>
        public void Dispose()
        {
            cancellation.Cancel();
        }
    }
}
