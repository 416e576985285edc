// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): the request is really sent with
// System.Net.Http (a local file path or file:// address is read from disk); the answer is taken in from the
// engine loop (EngineLoop.Tickers), so the operation completes and its callbacks run on the loop's thread.
// An unreachable host ends in a network error (isNetworkError, error), an HTTP status of 400 or more in an
// HTTP error (isHttpError, error "HTTP/1.1 404 Not Found"), as in the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(30) })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };
        private static readonly List<UnityWebRequest> Pending = new List<UnityWebRequest>();

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private CancellationTokenSource _cancel;
        private Task<Response> _task;
        private UnityWebRequestAsyncOperation _operation;
        private long _responseCode;
        private bool _sent;

        static UnityWebRequest()
        {
            EngineLoop.Tickers += Poll;
        }

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(Uri uri)
        {
            url = uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool chunkedTransfer { get; set; }
        /// <summary>Seconds before the request gives up (0: never).</summary>
        public int timeout { get; set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => _responseCode >= 400;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public void SetRequestHeader(string name, string value)
        {
            if (_sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            _headers[name] = value;
        }

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin request");
            _sent = true;
            _operation = new UnityWebRequestAsyncOperation();
            _cancel = new CancellationTokenSource();
            var request = Snapshot();
            var token = _cancel.Token;
            var deadline = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)).Token : CancellationToken.None;
            token = CancellationTokenSource.CreateLinkedTokenSource(token, deadline).Token;
            _task = Task.Run(() => Perform(request, token));
            Pending.Add(this);
            return _operation;
        }

        public void Abort()
        {
            if (_operation == null || _operation.isDone) return;
            _cancel.Cancel();
            Pending.Remove(this);
            Finish(new Response { NetworkError = "Request aborted" });
        }

        public void Dispose()
        {
            if (_operation != null && !_operation.isDone) Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Release();
            _cancel?.Dispose();
            _cancel = null;
        }

        private static void Poll()
        {
            foreach (var request in Pending.ToArray())
            {
                if (!request._task.IsCompleted) continue;
                Pending.Remove(request);
                request.Finish(request._task.IsFaulted ? new Response { NetworkError = request._task.Exception.GetBaseException().Message } : request._task.Result);
            }
        }

        private void Finish(Response response)
        {
            _responseCode = response.StatusCode;
            if (response.NetworkError != null)
            {
                isNetworkError = true;
                error = response.NetworkError;
            }
            else if (isHttpError)
            {
                error = "HTTP/1.1 " + response.StatusCode + " " + response.ReasonPhrase;
            }
            if (response.Body != null) downloadHandler?.ReceiveData(response.Body);
            downloadHandler?.CompleteContent();
            _operation.Finish();
        }

        private RequestData Snapshot()
        {
            var body = uploadHandler?.data;
            var contentType = uploadHandler?.contentType;
            var headers = new Dictionary<string, string>(_headers, StringComparer.OrdinalIgnoreCase);
            if (headers.TryGetValue("Content-Type", out var headerType)) contentType = headerType;
            headers.Remove("Content-Type");
            return new RequestData { Url = url, Method = method, Body = body, ContentType = contentType, Headers = headers };
        }

        private static async Task<Response> Perform(RequestData request, CancellationToken token)
        {
            if (string.IsNullOrEmpty(request.Url)) return new Response { NetworkError = "Cannot connect to destination host" };
            var local = LocalPath(request.Url);
            if (local != null)
            {
                if (!File.Exists(local)) return new Response { NetworkError = "Cannot connect to destination host" };
                return new Response { StatusCode = 200, ReasonPhrase = "OK", Body = await File.ReadAllBytesAsync(local, token) };
            }
            var address = request.Url.Contains("://") ? request.Url : "http://" + request.Url;
            if (!Uri.TryCreate(address, UriKind.Absolute, out var uri)) return new Response { NetworkError = "Cannot resolve destination host" };
            using var message = new HttpRequestMessage(new HttpMethod(request.Method ?? kHttpVerbGET), uri);
            if (request.Body != null)
            {
                message.Content = new ByteArrayContent(request.Body);
                if (!string.IsNullOrEmpty(request.ContentType)) message.Content.Headers.TryAddWithoutValidation("Content-Type", request.ContentType);
            }
            foreach (var header in request.Headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value)) message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            try
            {
                using var answer = await Client.SendAsync(message, token);
                var body = await answer.Content.ReadAsByteArrayAsync(token);
                return new Response { StatusCode = (long)answer.StatusCode, ReasonPhrase = answer.ReasonPhrase, Body = body };
            }
            catch (HttpRequestException e)
            {
                var socket = e.InnerException as SocketException;
                var unresolved = socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData || socket.SocketErrorCode == SocketError.TryAgain);
                return new Response { NetworkError = unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host" };
            }
            catch (TaskCanceledException)
            {
                return new Response { NetworkError = "Request timeout" };
            }
        }

        private static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return Uri.TryCreate(url, UriKind.Absolute, out var fileUri) ? fileUri.LocalPath : url.Substring("file://".Length);
            if (url.Contains("://")) return null;
            return Path.IsPathRooted(url) ? url : null;
        }

        private sealed class RequestData
        {
            public string Url, Method, ContentType;
            public byte[] Body;
            public Dictionary<string, string> Headers;
        }

        private sealed class Response
        {
            public long StatusCode;
            public string ReasonPhrase, NetworkError;
            public byte[] Body;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }

        internal void Finish() => Complete();
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle { Name = System.IO.Path.GetFileName(uri) }, null);

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle { Name = System.IO.Path.GetFileName(uri), Version = hash }, null);
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
    }
}
