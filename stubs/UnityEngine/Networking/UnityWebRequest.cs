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

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPUT = "PUT";

        /// <summary>
        /// Filled on a GET or HEAD but read by nothing here, since there is no GetResponseHeader as
        /// in Unity. The request also has no SetRequestHeader and no static Get, Put or Head
        /// factories.
        /// </summary>
        private readonly Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool _sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; } = -1;
        public bool isDone { get; private set; }
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }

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

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
        }
    }

    /// <summary>
    /// Exposes no public data or text property, unlike Unity's DownloadHandler. The received body
    /// stays in m_Data, where only subclasses can reach it.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        protected byte[] m_Data;
        public bool isDone { get; protected set; }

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

    /// <summary>Decodes the response into a Texture2D (Texture2D.LoadImage).</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// Stored but never consulted, so asking for a non-readable texture changes nothing in this
        /// stub. In Unity, readable set to false gives a texture whose pixels cannot be read back
        /// on the CPU.
        /// </summary>
        private readonly bool _readable = true;
        private Texture2D _texture;

        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { _readable = readable; }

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
    }

    /// <summary>
    /// There is no UploadHandlerRaw subclass and no contentType, unlike Unity. So data stays null
    /// unless a subclass fills m_Data, and a PUT then writes an empty file, because SendWebRequest
    /// falls back to new byte[0].
    /// </summary>
    public class UploadHandler : IDisposable
    {
        protected byte[] m_Data;
        public byte[] data => m_Data;
        public virtual void Dispose() { }
    }

    public class CertificateHandler : IDisposable
    {
        public virtual void Dispose() { }
    }
}
