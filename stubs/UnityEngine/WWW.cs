// Stand-ins for Unity's WWW and WWWForm: real HTTP with the machine's HttpClient (GET, or POST of the
// form's body and headers, urlencoded or multipart), file:// reads. Every http(s) address goes to the
// server named by the setting STUB_SERVER, keeping its path and query. A request is done in the frame
// after it was made: the frame waits for it (up to a time-out) before it ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> pending = new List<WWW>();
        const int WaitMilliseconds = 10000;

        readonly Task<(int status, byte[] body, string error)> task;
        byte[] body = new byte[0];
        string failure;
        bool done;

        public string url { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Send(url, postData, headers);
            pending.Add(this);
        }

        /// <summary>The address a request really goes to: http(s) addresses go to STUB_SERVER.</summary>
        public static string Route(string url)
        {
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return url;
            var uri = new Uri(url);
            return Settings.Get("STUB_SERVER", "http://127.0.0.1:8090").TrimEnd('/') + uri.PathAndQuery;
        }

        static async Task<(int, byte[], string)> Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7));
                    if (!File.Exists(path)) return (404, new byte[0], "Couldn't open file " + path);
                    return (200, File.ReadAllBytes(path), null);
                }
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    return (0, new byte[0], "Cannot resolve destination host");
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Route(url));
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (var h in headers ?? new Dictionary<string, string>())
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    int code = (int)response.StatusCode;
                    string error = code >= 400 ? code + " " + response.ReasonPhrase : null;
                    return (code, bytes, error);
                }
            }
            catch (Exception e)
            {
                return (0, new byte[0], e.GetBaseException().Message);
            }
        }

        internal static void Clear() { pending.Clear(); }

        /// <summary>Called at the end of each frame: waits for the requests under way, then marks them done.</summary>
        internal static void FinishPending()
        {
            if (pending.Count == 0) return;
            Task.WaitAll(pending.Select(w => (Task)w.task).ToArray(), WaitMilliseconds);
            // A request still running after the 10-second wait stays pending until a later frame's
            // end; in Unity no frame ever waits for a request.
            foreach (WWW w in pending.Where(w => w.task.IsCompleted).ToList())
            {
                pending.Remove(w);
                var r = w.task.Result;
                w.body = r.body;
                w.failure = r.error;
                w.done = true;
            }
        }

        public bool isDone { get { return done; } }
        /// <summary>
        /// Only 0 or 1 here, where Unity reports the share of the download received so far.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(8, 8) { name = Path.GetFileName(url) };
                if (done) tex.LoadImage(body);
                return tex;
            }
        }

        public AudioClip GetAudioClip() { return GetAudioClip(true, false); }

        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }

        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD, stream, AudioType.UNKNOWN); }

        /// <summary>The clip in the reply (WAV or MP3); a reply that holds none gives a clip of length 0.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            string name = Path.GetFileName(url);
            return (done ? AudioClip.FromBytes(body, name) : null) ?? AudioClip.Create(name, 0, 1, 44100, false);
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }


        /// <summary>
        /// Does nothing here, where Unity aborts a request under way; this one stays pending and is
        /// still finished at a frame's end.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] value, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "stub-" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool multipart;

        /// <summary>A null value throws, as Unity's UTF-8 encoding of it does.</summary>
        public void AddField(string fieldName, string value)
        {
            if (value == null) throw new ArgumentNullException("s");
            fields.Add((fieldName, Encoding.UTF8.GetBytes(value), null, null));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.value)))));
                var ms = new MemoryStream();
                void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    Write("--" + boundary + "\r\n");
                    if (f.fileName == null) Write("Content-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    else Write("Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.value, 0, f.value.Length);
                    Write("\r\n");
                }
                Write("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
