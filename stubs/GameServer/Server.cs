// Part of the stand-in for the game's server: the HTTP server that Program, the tests and the example start.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// Serves what the game asks of its server under http://127.0.0.1:PORT/api/.
    ///
    /// Content: every Data/&lt;path&gt;.json file answers GET &lt;path&gt; (item, recipe, technology, dialogs,
    /// rewards, daily-quests, plot-quests, shop, base-player, descriptions/English ...). The files may
    /// hold // comments, and inside the top-level lists of the item, recipe and quest files an entry's
    /// "Json" or "Data" may be a plain JSON object: at load time the server writes such an object as
    /// the escaped string the client expects ({"Type":"WeaponItemInfo","Json":"{\"Id\":10,...}"}).
    ///
    /// Per player (googleID): a JSON POST (body with a "googleID" field) of player, inventory, ...
    /// stores the body as sent (one without googleID is ignored); GET ?googleID= returns it. Nothing
    /// stored: player is 404 (new account), the others are 200 with an empty body. Timers: POST form googleID [+ seconds] sets a start to
    /// now (or moves it earlier by seconds) and answers it; GET answers it (last-save: now when none;
    /// the others 404). A POST of items-in-craft also stamps timer/craft. Times are server local time,
    /// DateTime.Now + ClockOffset, as yyyy-MM-dd HH:mm:ss. Plain replies have no quotes or newline.
    /// </summary>
    public class Server : IDisposable
    {
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        static readonly string[] PlayerPaths =
        {
            "player", "inventory", "equipment", "tech-list", "items-in-craft", "after-craft-items",
            "player-chest-items", "cloud-items", "player-quests", "player-rewards", "restorable-objects"
        };

        static readonly string[] TimerPaths = { "timer/last-save", "timer/walking", "timer/tech", "timer/craft" };

        static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        readonly Dictionary<string, string> content;
        readonly Dictionary<(string path, string id), string> records = new Dictionary<(string, string), string>();
        readonly Dictionary<(string path, string id), DateTime> timers = new Dictionary<(string, string), DateTime>();
        readonly object gate = new object();
        readonly string storeFile;
        HttpListener listener;

        /// <param name="dataDir">The content folder; default the Data folder beside this assembly.</param>
        /// <param name="storeFile">Optional JSON file that keeps the players' data between runs.</param>
        public Server(string dataDir = null, string storeFile = null)
        {
            content = LoadContent(dataDir ?? Path.Combine(AppContext.BaseDirectory, "Data"));
            this.storeFile = storeFile;
            LoadStore();
        }

        /// <summary>The answer of GET version; the client compares it with Application.version.</summary>
        public string Version { get; set; } = "1.0";

        /// <summary>The answer of GET online (the client leaves for the network-error scene on true).</summary>
        public bool OnlineAnswer { get; set; }

        /// <summary>Added to the server's clock, for tests of time passing while away.</summary>
        public TimeSpan ClockOffset { get; set; }

        /// <summary>When set, one line per request is written here.</summary>
        public TextWriter Log { get; set; }

        /// <summary>The base address the client appends its paths to: http://127.0.0.1:PORT/api/.</summary>
        public string Url { get; private set; }

        public DateTime Now => DateTime.Now + ClockOffset;

        public IEnumerable<string> ContentPaths => content.Keys;

        public void Start() => Start(0);

        /// <summary>Listens on 127.0.0.1 on the given port, or on a free one when port is 0.</summary>
        public void Start(int port)
        {
            if (listener != null)
                return;
            for (int attempt = 0; ; attempt++)
            {
                int tryPort = port != 0 ? port : FreePort();
                var candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    candidate.Close();
                    continue;
                }
                listener = candidate;
                Url = "http://127.0.0.1:" + tryPort + "/api/";
                break;
            }
            var loop = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            loop.Start(listener);
        }

        public void Stop()
        {
            var running = listener;
            listener = null;
            if (running != null)
                running.Close();
        }

        public void Dispose() => Stop();

        /// <summary>The stored body of a per-player path, or a timer's time; null when nothing is stored.</summary>
        public string Get(string path, string googleID)
        {
            lock (gate)
            {
                if (records.TryGetValue((path, googleID), out var body))
                    return body;
                if (timers.TryGetValue((path, googleID), out var time))
                    return Format(time);
                return null;
            }
        }

        /// <summary>Stores a per-player body as a client POST would (for tests that start from a saved state).</summary>
        public void Put(string path, string googleID, string body)
        {
            lock (gate)
                records[(path, googleID)] = body;
            SaveStore();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Loop(object state)
        {
            var running = (HttpListener)state;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = running.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            string reply;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                string path = request.Url.AbsolutePath;
                (status, reply) = path.StartsWith("/api/")
                    ? Answer(request.HttpMethod, path.Substring(5), request.QueryString, request.ContentType, body)
                    : (404, "");
            }
            catch (Exception e)
            {
                (status, reply) = (500, e.Message);
            }
            Log?.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply);
                var response = context.Response;
                response.StatusCode = status;
                response.ContentType = (reply.StartsWith("{") ? "application/json" : "text/plain") + "; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>The status and body for one request; path is relative to /api/.</summary>
        (int, string) Answer(string method, string path, NameValueCollection query, string contentType, string body)
        {
            bool get = method == "GET", post = method == "POST";
            string id = query["googleID"];

            if (get && path == "version")
                return (200, Version);
            if (get && path == "time")
                return (200, Format(Now));
            if (get && path == "online")
                return (200, OnlineAnswer ? "true" : "false");
            if (get && path == "raft")
                return (200, IsTravelling(id) ? "3" : "0");
            if (get && content.TryGetValue(path, out var data))
                return (200, data);

            if (TimerPaths.Contains(path))
            {
                if (get)
                    return GetTimer(path, id);
                if (post)
                    return PostTimer(path, Form(contentType, body, query));
                return (405, "");
            }

            if (PlayerPaths.Contains(path))
            {
                if (get)
                {
                    string stored = Get(path, id ?? "");
                    if (stored != null)
                        return (200, stored);
                    return (path == "player" ? 404 : 200, "");
                }
                if (post)
                    return PostRecord(path, body, id);
                return (405, "");
            }

            return (404, "");
        }

        (int, string) PostRecord(string path, string body, string queryID)
        {
            string id;
            try
            {
                using (var document = JsonDocument.Parse(body))
                {
                    var root = document.RootElement;
                    id = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("googleID", out var field)
                        && field.ValueKind == JsonValueKind.String ? field.GetString() : null;
                }
            }
            catch (JsonException)
            {
                return (400, "invalid JSON");
            }
            if (string.IsNullOrEmpty(id))
                id = queryID;
            // A body without an owner (cloud-items while nothing waits in the cloud) is not kept.
            if (string.IsNullOrEmpty(id))
                return (200, "ignored: no googleID");
            lock (gate)
            {
                records[(path, id)] = body;
                // The queue the client posts has already counted the time so far.
                if (path == "items-in-craft")
                    timers[("timer/craft", id)] = Now;
            }
            SaveStore();
            return (200, "ok");
        }

        (int, string) GetTimer(string path, string id)
        {
            string stored = Get(path, id ?? "");
            if (stored != null)
                return (200, stored);
            // With no record the power regeneration starts from now (boot.md J-14).
            if (path == "timer/last-save")
                return (200, Format(Now));
            return (404, "");
        }

        (int, string) PostTimer(string path, NameValueCollection form)
        {
            string id = form["googleID"];
            if (string.IsNullOrEmpty(id))
                return (400, "googleID missing");
            string secondsText = form["seconds"];
            DateTime start;
            lock (gate)
            {
                if (string.IsNullOrEmpty(secondsText))
                {
                    start = Now;
                }
                else
                {
                    if (!double.TryParse(secondsText, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                        return (400, "seconds is not a number");
                    start = (timers.TryGetValue((path, id), out var old) ? old : Now).AddSeconds(-seconds);
                }
                timers[(path, id)] = start;
            }
            SaveStore();
            return (200, Format(start));
        }

        bool IsTravelling(string id)
        {
            string player = Get("player", id ?? "");
            if (string.IsNullOrEmpty(player))
                return false;
            try
            {
                using (var document = JsonDocument.Parse(player))
                    return document.RootElement.TryGetProperty("inWalking", out var walking)
                        && walking.ValueKind == JsonValueKind.True;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        static string Format(DateTime time) => time.ToString(TimeFormat, CultureInfo.InvariantCulture);

        /// <summary>The fields of a urlencoded or multipart form body; the query fills in missing ones.</summary>
        static NameValueCollection Form(string contentType, string body, NameValueCollection query)
        {
            var form = new NameValueCollection();
            if (contentType != null && contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                string boundary = contentType.Split("boundary=")[1].Split(';')[0].Trim('"');
                foreach (string part in body.Split("--" + boundary))
                {
                    int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    var name = Regex.Match(part, "name=\"?([^\";\r\n]+)");
                    if (headerEnd < 0 || !name.Success || name.Index > headerEnd)
                        continue;
                    string value = part.Substring(headerEnd + 4);
                    form.Add(name.Groups[1].Value, value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value);
                }
            }
            else
            {
                form.Add(HttpUtility.ParseQueryString(body));
            }
            foreach (string key in query.AllKeys)
                if (key != null && form[key] == null)
                    form[key] = query[key];
            return form;
        }

        static Dictionary<string, string> LoadContent(string dataDir)
        {
            if (!Directory.Exists(dataDir))
                throw new DirectoryNotFoundException("GameServer content folder not found: " + dataDir);
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            var result = new Dictionary<string, string>();
            foreach (string file in Directory.GetFiles(dataDir, "*.json", SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(dataDir, file).Replace('\\', '/');
                JsonNode root;
                try
                {
                    root = JsonNode.Parse(File.ReadAllText(file), documentOptions: options);
                }
                catch (JsonException e)
                {
                    throw new InvalidDataException("GameServer content " + relative + ": " + e.Message, e);
                }
                EmbedNestedJson(root);
                result[relative.Substring(0, relative.Length - ".json".Length)] = root.ToJsonString(WriteOptions);
            }
            return result;
        }

        /// <summary>In the top-level lists, an entry's "Json" or "Data" object becomes its JSON text.</summary>
        static void EmbedNestedJson(JsonNode root)
        {
            if (root is not JsonObject top)
                return;
            foreach (var list in top.Select(p => p.Value).OfType<JsonArray>())
                foreach (var entry in list.OfType<JsonObject>())
                    foreach (string name in new[] { "Json", "Data" })
                        if (entry[name] is JsonObject nested)
                            entry[name] = nested.ToJsonString(WriteOptions);
        }

        class Store
        {
            public List<Entry> records { get; set; } = new List<Entry>();
            public List<Entry> timers { get; set; } = new List<Entry>();
        }

        class Entry
        {
            public string path { get; set; }
            public string googleID { get; set; }
            public string value { get; set; }
        }

        void LoadStore()
        {
            if (storeFile == null || !File.Exists(storeFile))
                return;
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(storeFile));
            foreach (var entry in store.records)
                records[(entry.path, entry.googleID)] = entry.value;
            foreach (var entry in store.timers)
                timers[(entry.path, entry.googleID)] = DateTime.ParseExact(entry.value, TimeFormat, CultureInfo.InvariantCulture);
        }

        void SaveStore()
        {
            if (storeFile == null)
                return;
            lock (gate)
            {
                var store = new Store
                {
                    records = records.Select(r => new Entry { path = r.Key.path, googleID = r.Key.id, value = r.Value }).ToList(),
                    timers = timers.Select(t => new Entry { path = t.Key.path, googleID = t.Key.id, value = Format(t.Value) }).ToList()
                };
                File.WriteAllText(storeFile, JsonSerializer.Serialize(store, WriteOptions));
            }
        }
    }
}
