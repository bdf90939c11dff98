// The servers' stand-in: the app's servers (account, API, demo, media) are not rebuilt. This HTTP server on
// 127.0.0.1 prints each request and answers from a folder of stored replies, the tester's input:
// DIR/<path>@<field>=<value>.json when a request field matches, else DIR/<path>.json, else the raw file
// DIR/<path>, else 404 {"errorcode":404,"msg":"no reply stored for <path>"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs.Server
{
    /// <summary>One request as the stand-in received it.</summary>
    public class ReceivedRequest
    {
        public string Method;
        /// <summary>The path without the leading slash, e.g. api/user/init.</summary>
        public string Path;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        /// <summary>Text fields of an urlencoded or multipart body.</summary>
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        /// <summary>Binary parts (those with a filename) of a multipart body.</summary>
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The reply file served (relative to the data folder), or null for a 404.</summary>
        public string Reply;

        /// <summary>A form field, else a query field, else null.</summary>
        public string Field(string name)
        {
            string v;
            return Form.TryGetValue(name, out v) || Query.TryGetValue(name, out v) ? v : null;
        }
    }

    public class StubServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<ReceivedRequest> received = new List<ReceivedRequest>();
        int port;

        public string DataDir { get; }
        public int Port { get { return port; } }
        public string Url { get { return "http://127.0.0.1:" + port; } }
        /// <summary>Print each request to the console (on by default).</summary>
        public bool Print = true;

        /// <param name="dataDir">The folder of stored replies.</param>
        /// <param name="port">0 picks a free port.</param>
        public StubServer(string dataDir, int port = 0)
        {
            DataDir = System.IO.Path.GetFullPath(dataDir);
            this.port = port;
        }

        /// <summary>A copy of the requests received so far, oldest first.</summary>
        public List<ReceivedRequest> Requests { get { lock (received) return new List<ReceivedRequest>(received); } }

        public StubServer Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                listener.Prefixes.Clear();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { listener.Start(); port = p; break; }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { }
            }
            listener.IgnoreWriteExceptions = true;
            Task.Run(Loop);
            return this;
        }

        public void Stop() { if (listener.IsListening) listener.Stop(); }

        public void Dispose() { Stop(); listener.Close(); }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                var r = Parse(ctx.Request);
                byte[] body;
                string type;
                r.Reply = FindReply(r);
                if (r.Reply == null)
                {
                    res.StatusCode = 404;
                    type = "application/json; charset=utf-8";
                    body = Encoding.UTF8.GetBytes("{\"errorcode\":404,\"msg\":\"no reply stored for " + r.Path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}");
                }
                else
                {
                    type = ContentType(r.Reply);
                    body = File.ReadAllBytes(System.IO.Path.Combine(DataDir, r.Reply));
                }
                lock (received) received.Add(r);
                if (Print) Console.WriteLine(Describe(r));
                res.ContentType = type;
                res.ContentLength64 = body.Length;
                res.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("servers' stand-in: " + e);
                try { res.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { res.Close(); } catch (Exception) { }
            }
        }

        static ReceivedRequest Parse(HttpListenerRequest req)
        {
            var r = new ReceivedRequest { Method = req.HttpMethod };
            string raw = req.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            r.Path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q)).TrimStart('/');
            if (q >= 0) ParseUrlEncoded(raw.Substring(q + 1), r.Query);
            foreach (string k in req.Headers.AllKeys) r.Headers[k] = req.Headers[k];
            byte[] body;
            using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string ct = req.ContentType ?? "";
            if (ct.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                ParseMultipart(body, Param(ct, "boundary"), r);
            else if (ct.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) || (ct == "" && body.Length > 0))
                ParseUrlEncoded(Encoding.UTF8.GetString(body), r.Form);
            return r;
        }

        static void ParseUrlEncoded(string s, Dictionary<string, string> into)
        {
            foreach (string pair in s.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                into[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        /// <summary>A parameter of a header value such as `form-data; name="a"` or `multipart/form-data; boundary="x"`.</summary>
        static string Param(string header, string name)
        {
            foreach (string part in header.Split(';').Skip(1))
            {
                int eq = part.IndexOf('=');
                if (eq < 0 || !part.Substring(0, eq).Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) continue;
                string v = part.Substring(eq + 1).Trim();
                return v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"' ? v.Substring(1, v.Length - 2) : v;
            }
            return null;
        }

        static void ParseMultipart(byte[] body, string boundary, ReceivedRequest r)
        {
            if (string.IsNullOrEmpty(boundary)) return;
            byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] crlf2 = { 13, 10, 13, 10 };
            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break; // closing delimiter
                int headEnd = IndexOf(body, crlf2, start);
                if (headEnd < 0) break;
                int next = IndexOf(body, delim, headEnd + 4);
                if (next < 0) break;
                int end = next >= 2 && body[next - 2] == 13 && body[next - 1] == 10 ? next - 2 : next;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                string disposition = head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .FirstOrDefault(h => h.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase)) ?? "";
                string name = Param(disposition, "name") ?? "";
                byte[] content = new byte[Math.Max(0, end - headEnd - 4)];
                Array.Copy(body, headEnd + 4, content, 0, content.Length);
                if (Param(disposition, "filename") != null) r.Files[name] = content;
                else r.Form[name] = Encoding.UTF8.GetString(content);
                pos = next;
            }
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        /// <summary>The reply file for the request, relative to the data folder, or null.</summary>
        string FindReply(ReceivedRequest r)
        {
            string path = r.Path;
            if (path.Length == 0 || path.EndsWith("/") || path.Contains("\\") || path.Split('/').Any(s => s == ".." || s == "."))
                return null;
            string full = System.IO.Path.Combine(DataDir, path);
            string dir = System.IO.Path.GetDirectoryName(full);
            string prefix = System.IO.Path.GetFileName(full) + "@";
            string relDir = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/') + 1) : "";
            if (Directory.Exists(dir))
            {
                var candidates = Directory.GetFiles(dir).Select(f => System.IO.Path.GetFileName(f))
                    .Where(n => n.StartsWith(prefix, StringComparison.Ordinal) && n.EndsWith(".json", StringComparison.Ordinal))
                    .OrderBy(n => n, StringComparer.Ordinal);
                foreach (string name in candidates)
                {
                    string cond = name.Substring(prefix.Length, name.Length - prefix.Length - 5);
                    int eq = cond.IndexOf('=');
                    if (eq < 0) continue;
                    string field = cond.Substring(0, eq), value = cond.Substring(eq + 1);
                    string v;
                    if ((r.Form.TryGetValue(field, out v) && v == value) || (r.Query.TryGetValue(field, out v) && v == value))
                        return relDir + name;
                }
            }
            if (File.Exists(full + ".json")) return path + ".json";
            if (File.Exists(full)) return path;
            return null;
        }

        static readonly Dictionary<string, string> Types = new Dictionary<string, string>
        {
            { ".json", "application/json; charset=utf-8" }, { ".txt", "text/plain; charset=utf-8" }, { ".html", "text/html; charset=utf-8" },
            { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".gif", "image/gif" }, { ".mp3", "audio/mpeg" },
            { ".wav", "audio/wav" }, { ".ogg", "audio/ogg" }, { ".mp4", "video/mp4" }, { ".zip", "application/zip" },
        };

        static string ContentType(string file)
        {
            string t;
            return Types.TryGetValue(System.IO.Path.GetExtension(file).ToLowerInvariant(), out t) ? t : "application/octet-stream";
        }

        static string Describe(ReceivedRequest r)
        {
            var sb = new StringBuilder("[server] " + r.Method + " /" + r.Path);
            foreach (var kv in r.Query) sb.Append("\n  query " + kv.Key + "=" + kv.Value);
            foreach (var kv in r.Form) sb.Append("\n  form " + kv.Key + "=" + kv.Value);
            foreach (var kv in r.Files) sb.Append("\n  file " + kv.Key + " (" + kv.Value.Length + " bytes)");
            sb.Append("\n  -> " + (r.Reply ?? "404"));
            return sb.ToString();
        }
    }
}
