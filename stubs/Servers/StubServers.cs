// Stand-in for the game's servers: the profile service (/v3/...), the time service (/macros/echo) and
// the stats server (/userID/, /newUser/, /Click/), on one in-memory HTTP listener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public static class StubServers
    {
        // The authorities as the game's code writes them; Start maps each one to the local server.
        private static readonly string[] Hosts = { "api.game-profiles.example", "script.googleusercontent.com", "stats-server.example:8010" };

        // The profile field the main leaderboard ranks by (the player's rating, shown as the score).
        private const string ScoreField = "PlayerRateMobile";

        private static readonly object Gate = new object();
        private static HttpListener s_Listener;
        private static string s_BaseUrl;

        private static readonly Dictionary<string, JObject> s_Profiles = new Dictionary<string, JObject>();
        private static readonly Dictionary<string, string> s_Tokens = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> s_RefreshTokens = new Dictionary<string, string>();
        private static readonly Dictionary<string, List<string>> s_Listboards = new Dictionary<string, List<string>>();
        private static readonly Dictionary<string, string> s_StatsUsers = new Dictionary<string, string>();
        private static readonly List<string> s_StatsRequests = new List<string>();
        private static int s_LastStatsId = 1000;

        /// <summary>Starts the server once, points STUB_HOSTS at it and returns its base URL.</summary>
        public static string Start()
        {
            lock (Gate)
            {
                if (s_Listener == null)
                {
                    for (int attempt = 0; s_Listener == null; attempt++)
                    {
                        var probe = new TcpListener(IPAddress.Loopback, 0);
                        probe.Start();
                        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                        probe.Stop();
                        var listener = new HttpListener();
                        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                        try
                        {
                            listener.Start();
                            s_Listener = listener;
                            s_BaseUrl = "http://127.0.0.1:" + port;
                        }
                        catch (HttpListenerException) when (attempt < 5) { listener.Close(); }
                    }
                    var running = s_Listener;
                    Task.Run(() => Serve(running));
                }
                Environment.SetEnvironmentVariable("STUB_HOSTS", string.Join(",", Hosts.Select(h => h + "=" + s_BaseUrl)));
                return s_BaseUrl;
            }
        }

        /// <summary>Forgets every profile, session, listboard and stats user.</summary>
        public static void Reset()
        {
            lock (Gate)
            {
                s_Profiles.Clear();
                s_Tokens.Clear();
                s_RefreshTokens.Clear();
                s_Listboards.Clear();
                s_StatsUsers.Clear();
                s_StatsRequests.Clear();
                s_LastStatsId = 1000;
            }
        }

        /// <summary>Stored profiles as JSON text, keyed by user id (a snapshot).</summary>
        public static IReadOnlyDictionary<string, string> Profiles
        {
            get { lock (Gate) return s_Profiles.ToDictionary(p => p.Key, p => p.Value.ToString(Formatting.None)); }
        }

        /// <summary>Stores a profile for a user (e.g. other players for the leaderboards).</summary>
        public static void SetProfile(string userId, string json)
        {
            var profile = JObject.Parse(json);
            profile["_in_user_id"] = userId;
            lock (Gate) s_Profiles[userId] = profile;
        }

        /// <summary>Listboards ("&lt;app&gt;:&lt;lb&gt;") with their user ids in position order (a snapshot).</summary>
        public static IReadOnlyDictionary<string, IReadOnlyList<string>> Listboards
        {
            get { lock (Gate) return s_Listboards.ToDictionary(b => b.Key, b => (IReadOnlyList<string>)b.Value.ToList()); }
        }

        /// <summary>Requests the stats server received, as "&lt;method&gt; &lt;path&gt;?&lt;query&gt;".</summary>
        public static IReadOnlyList<string> StatsRequests
        {
            get { lock (Gate) return s_StatsRequests.ToList(); }
        }

        private struct Reply
        {
            public int Code;
            public string Body;
            public string Type;
        }

        private static Reply Json(int code, JToken body) =>
            new Reply { Code = code, Body = body.ToString(Formatting.None), Type = "application/json; charset=utf-8" };

        private static Reply Text(int code, string body) =>
            new Reply { Code = code, Body = body, Type = "text/plain; charset=utf-8" };

        private static Reply Detail(int code, string detail) => Json(code, new JObject { ["detail"] = detail });

        private static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                string raw = request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                string path = q < 0 ? raw : raw.Substring(0, q);
                string query = q < 0 ? "" : raw.Substring(q + 1);
                lock (Gate) reply = Route(request.HttpMethod, path, query, request.Headers["Authorization"], body);
            }
            catch (Exception e)
            {
                reply = Detail(500, e.Message);
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Code;
                context.Response.ContentType = reply.Type;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { context.Response.Abort(); }
        }

        private static Reply Route(string method, string path, string query, string auth, string body)
        {
            var args = HttpUtility.ParseQueryString(query);
            if (path.StartsWith("/v3/")) return ProfileService(method, path.Substring(3), args, auth, body);
            if (path.TrimEnd('/') == "/macros/echo") return TimeService();
            string name = path.Trim('/');
            if (name == "newUser" || name == "userID" || name == "Click") return StatsServer(method, name, path, query, args, body);
            return Detail(404, "Not found.");
        }

        // ---- time service ----

        private static Reply TimeService()
        {
            var now = DateTime.UtcNow;
            return Json(200, new JObject
            {
                ["year"] = now.Year, ["month"] = now.Month, ["day"] = now.Day,
                ["hours"] = now.Hour, ["minutes"] = now.Minute, ["seconds"] = now.Second
            });
        }

        // ---- stats server ----

        private static Reply StatsServer(string method, string name, string path, string query, NameValueCollection args, string body)
        {
            s_StatsRequests.Add(method + " " + path + (query.Length > 0 ? "?" + query : ""));
            string userId = args["userID"] ?? "";
            if (name == "newUser")
            {
                if (userId.Length == 0) userId = HttpUtility.ParseQueryString(body)["userID"] ?? "";
                if (userId.Length == 0) return Text(400, "no userID");
                var known = s_StatsUsers.FirstOrDefault(u => u.Value == userId).Key;
                if (known != null) return Text(200, known);
                string loginId = (++s_LastStatsId).ToString();
                s_StatsUsers[loginId] = userId;
                return Text(200, loginId);
            }
            return s_StatsUsers.ContainsKey(userId) ? Text(200, "OK") : Text(404, "unknown user");
        }

        // ---- profile service ----

        private static Reply ProfileService(string method, string path, NameValueCollection args, string auth, string body)
        {
            switch (path)
            {
                case "/auth/api/login":
                {
                    string socialId = (string)ParseObject(body)?["social_id"];
                    if (method != "POST" || string.IsNullOrEmpty(socialId)) return Detail(400, "social_id is required.");
                    string refresh = Guid.NewGuid().ToString("N");
                    s_RefreshTokens[refresh] = socialId;
                    return Json(200, new JObject { ["token"] = NewToken(socialId), ["refresh_token"] = refresh });
                }
                case "/auth/api/logout":
                    if (TokenOf(auth) is string token) s_Tokens.Remove(token);
                    return Json(200, new JObject());
                case "/auth/api/refresh_session":
                {
                    string refresh = TokenOf((string)ParseObject(body)?["refresh_token"]);
                    if (refresh == null || !s_RefreshTokens.TryGetValue(refresh, out var owner)) return Detail(403, "Invalid refresh token.");
                    return Json(200, new JObject { ["token"] = NewToken(owner) });
                }
            }

            const string api = "/profile/api/";
            if (!path.StartsWith(api)) return Detail(404, "Not found.");
            string user = TokenOf(auth) is string t && s_Tokens.TryGetValue(t, out var u) ? u : null;
            if (user == null) return Detail(403, "Invalid token.");

            var parts = path.Substring(api.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (parts[0] == "profiles" && parts.Length == 2)
            {
                if (parts[1] == "my") return MyProfile(method, user, body);
                if (method == "GET")
                    return s_Profiles.TryGetValue(parts[1], out var other) ? Json(200, other) : Detail(404, "Not found.");
            }
            if (parts.Length >= 3 && parts[1].StartsWith("id:") && parts[2] == "positions")
            {
                string board = parts[1].Substring(3);
                if (parts[0] == "leaderboards") return Leaderboard(method, board, parts, args, user);
                if (parts[0] == "listboards") return Listboard(method, board, parts, args, user, body);
            }
            return Detail(404, "Not found.");
        }

        private static Reply MyProfile(string method, string user, string body)
        {
            s_Profiles.TryGetValue(user, out var profile);
            switch (method)
            {
                case "GET":
                    return profile != null ? Json(200, profile) : Detail(404, "Not found.");
                case "PUT":
                case "POST":
                    profile = ParseObject(body);
                    if (profile == null) return Detail(400, "A JSON object is required.");
                    profile["_in_user_id"] = user;
                    s_Profiles[user] = profile;
                    return Json(200, profile);
                case "PATCH":
                    if (profile == null) return Detail(404, "Not found.");
                    var changes = ParseObject(body);
                    if (changes == null) return Detail(400, "A JSON object is required.");
                    foreach (var change in changes.Properties()) profile[change.Name] = change.Value;
                    profile["_in_user_id"] = user;
                    return Json(200, profile);
                case "DELETE":
                    if (profile == null) return Detail(404, "Not found.");
                    s_Profiles.Remove(user);
                    return Json(200, new JObject());
            }
            return Detail(405, "Method not allowed.");
        }

        // /leaderboards/id:<app>:main/positions[/my]: the stored profiles that have a score, highest first, from position 1.
        private static Reply Leaderboard(string method, string board, string[] parts, NameValueCollection args, string user)
        {
            if (method != "GET" || !board.EndsWith(":main")) return Detail(404, "Not found.");
            var ranking = s_Profiles.Select(p => (id: p.Key, score: Number(p.Value[ScoreField])))
                .Where(r => r.score.HasValue)
                .OrderByDescending(r => r.score.Value).ThenBy(r => r.id, StringComparer.Ordinal)
                .Select((r, i) => new JObject { ["id"] = r.id, ["position"] = i + 1, ["score"] = r.score.Value })
                .ToList();
            if (parts.Length == 4 && parts[3] == "my")
            {
                var mine = ranking.FirstOrDefault(r => (string)r["id"] == user);
                return mine != null ? Json(200, mine) : Text(200, "null");
            }
            if (parts.Length != 3) return Detail(404, "Not found.");
            return Page(ranking, args);
        }

        // /listboards/id:<app>:<lb>/positions[/move|/<userId>]: an ordered list of user ids, from position 1.
        private static Reply Listboard(string method, string board, string[] parts, NameValueCollection args, string user, string body)
        {
            s_Listboards.TryGetValue(board, out var list);
            list ??= new List<string>();
            if (parts.Length == 3 && method == "GET")
                return Page(list.Select((id, i) => new JObject { ["entry_id"] = id, ["position"] = i + 1 }).ToList(), args);
            if (parts.Length != 4) return Detail(404, "Not found.");
            if (parts[3] == "move" && method == "POST")
            {
                var moveTo = ParseObject(body);
                if (moveTo == null) return Detail(400, "position is required.");
                // Position 1..count+1 puts the user there; 0 or anything outside puts the user last.
                long position = Number(moveTo["position"]) ?? 0;
                list.Remove(user);
                int index = position >= 1 && position <= list.Count + 1 ? (int)position - 1 : list.Count;
                list.Insert(index, user);
                s_Listboards[board] = list;
                return Json(200, new JObject { ["entry_id"] = user, ["position"] = index + 1 });
            }
            if (method != "GET") return Detail(405, "Method not allowed.");
            int at = list.IndexOf(parts[3]);
            return at < 0 ? Detail(404, "Not found.") : Json(200, new JObject { ["entry_id"] = parts[3], ["position"] = at + 1 });
        }

        private static Reply Page(List<JObject> entries, NameValueCollection args)
        {
            int limit = int.TryParse(args["limit"], out var l) && l >= 0 ? l : 50;
            int offset = int.TryParse(args["offset"], out var o) && o >= 0 ? o : 0;
            return Json(200, new JObject { ["items"] = new JArray(entries.Skip(offset).Take(limit)), ["total"] = entries.Count });
        }

        private static string NewToken(string user)
        {
            string token = Guid.NewGuid().ToString("N");
            s_Tokens[token] = user;
            return token;
        }

        // "Token <value>" → value.
        private static string TokenOf(string header) =>
            header != null && header.StartsWith("Token ") ? header.Substring(6).Trim() : null;

        private static JObject ParseObject(string body)
        {
            try { return JToken.Parse(body) as JObject; }
            catch (JsonException) { return null; }
        }

        // A number sent as a JSON number or as a numeric string.
        private static long? Number(JToken token)
        {
            if (token == null) return null;
            if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float) return (long)(double)token;
            return token.Type == JTokenType.String && long.TryParse((string)token, out var n) ? n : (long?)null;
        }
    }
}
