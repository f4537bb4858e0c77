// Stand-in for Unity's UnityEngine.Networking: UnityWebRequest with download/upload handlers. There is no network
// here: file:// URLs and plain local paths are really read; http(s) and other hosts fail with a connection error.
// SendWebRequest completes at once and returns an already-done UnityWebRequestAsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT",
            kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool _sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.ToString(); }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get => new Uri(url); set => url = value.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public int timeout { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; } = -1;
        public bool isDone { get; private set; }
        public bool isModifiable => !_sent;
        [Obsolete("Use result")] public bool isNetworkError => result == Result.ConnectionError;
        [Obsolete("Use result")] public bool isHttpError => result == Result.ProtocolError;
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }

        public void SetRequestHeader(string name, string value) => _requestHeaders[name] = value;
        public string GetRequestHeader(string name) => _requestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => _responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => new Dictionary<string, string>(_responseHeaders);

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Get(Uri uri) => Get(uri.ToString());
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")));
            r.SetRequestHeader("Content-Type", contentType);
            return r;
        }
        public static UnityWebRequest PostWwwForm(string uri, string form) => Post(uri, form, "application/x-www-form-urlencoded");
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        /// <summary>The local file a URL names: file:// URLs and plain paths; null for anything else.</summary>
        internal static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string raw = url.Substring(5);
                while (raw.StartsWith("//")) raw = raw.Substring(1);
                if (raw.Length > 2 && raw[0] == '/' && raw[2] == ':') raw = raw.Substring(1); // file:///C:/...
                if (File.Exists(raw) || Directory.Exists(raw)) return raw;
                if (Uri.TryCreate(url, UriKind.Absolute, out var u) && u.IsFile) return u.LocalPath;
                return Uri.UnescapeDataString(raw);
            }
            if (url.Contains("://")) return null;
            return url;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (_sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            _sent = true;
            if (uploadHandler != null) uploadedBytes = (ulong)(uploadHandler.data?.Length ?? 0);
            string path = LocalPath(url);
            if (path == null)
            {
                Fail(Result.ConnectionError, "Cannot resolve destination host", 0);
            }
            else if (!File.Exists(path))
            {
                Fail(Result.ConnectionError, "Cannot connect to destination host", 0);
            }
            else if (method == kHttpVerbGET || method == kHttpVerbHEAD)
            {
                byte[] data = method == kHttpVerbHEAD ? new byte[0] : File.ReadAllBytes(path);
                downloadedBytes = (ulong)data.Length;
                responseCode = 200;
                _responseHeaders["Content-Length"] = new FileInfo(path).Length.ToString();
                string err = downloadHandler?.Receive(data);
                if (err != null) Fail(Result.DataProcessingError, err, 200);
                else result = Result.Success;
            }
            else if (method == kHttpVerbPUT)
            {
                File.WriteAllBytes(path, uploadHandler?.data ?? new byte[0]);
                responseCode = 200;
                result = Result.Success;
                downloadHandler?.Receive(new byte[0]);
            }
            else
            {
                Fail(Result.ProtocolError, "HTTP/1.1 405 Method Not Allowed", 405);
            }
            isDone = true;
            op.Complete();
            return op;
        }

        private void Fail(Result r, string message, long code)
        {
            result = r;
            error = message;
            responseCode = code;
            downloadHandler?.Fail();
        }

        public void Abort()
        {
            if (isDone) return;
            Fail(Result.ConnectionError, "Request aborted", 0);
            isDone = true;
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
        }
    }

    public class DownloadHandler : IDisposable
    {
        protected byte[] m_Data;
        public bool isDone { get; protected set; }
        public string error { get; protected set; }
        public byte[] data => GetData();
        public string text => GetText();
        public byte[] nativeData => m_Data;

        protected virtual byte[] GetData() => m_Data;
        protected virtual string GetText() => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);

        /// <summary>Takes the whole response body; returns an error text when the data cannot be used.</summary>
        internal virtual string Receive(byte[] body)
        {
            m_Data = body;
            isDone = true;
            return null;
        }
        internal virtual void Fail() { isDone = true; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string _path;
        public DownloadHandlerFile(string path) { _path = path; }
        public bool removeFileOnAbort { get; set; }
        internal override string Receive(byte[] body)
        {
            File.WriteAllBytes(_path, body);
            return base.Receive(body);
        }
    }

    /// <summary>Decodes the response into a Texture2D (Texture2D.LoadImage).</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private readonly bool _readable = true;
        private Texture2D _texture;

        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { _readable = readable; }

        public Texture2D texture => _texture;

        internal override string Receive(byte[] body)
        {
            base.Receive(body);
            var t = new Texture2D(2, 2);
            if (!t.LoadImage(body)) return "Failed to decode texture";
            _texture = t;
            return null;
        }

        /// <summary>The downloaded texture; throws for a request that did not succeed, as Unity does.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www == null) throw new ArgumentNullException(nameof(www));
            if (!(www.downloadHandler is DownloadHandlerTexture h))
                throw new InvalidOperationException("Can't get content from a request without a DownloadHandlerTexture");
            if (www.result != UnityWebRequest.Result.Success)
                throw new InvalidOperationException("Cannot get content from an unsuccessful request: " + www.error);
            return h._texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
        public static UnityWebRequest GetTexture(Uri uri) => GetTexture(uri.ToString(), false);
    }

    public class UploadHandler : IDisposable
    {
        protected byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public float progress => 1f;
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class CertificateHandler : IDisposable
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
        public virtual void Dispose() { }
    }
}
