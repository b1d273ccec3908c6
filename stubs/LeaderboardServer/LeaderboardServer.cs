// Stands in for the game's leaderboard server (AltalixLeaderBoardServices.apiUrl): loopback HTTP, scores kept per leaderboard id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace LeaderboardServer
{
    // Requests: GET /leaderboard?!&;Base64(UTF-8 "request=...&package_game_name=...&user_id=...&...").
    // Answers: rank~^score~^count~^entries, entries joined by @$, an entry id!&name!&score[!&params].
    // rank and score are user_id's (0 and 0 when it has no entry); count is the number of entries listed.
    // GET / answers 200 "ok" (the game's connectivity check); anything else 404 (a Facebook avatar: there is none).
    public class Server
    {
        class User { public string Id { get; set; } public string Name { get; set; } = ""; public string Params { get; set; } = ""; public long Score { get; set; } public long Seq { get; set; } }

        // Parameter values are not escaped, so a name may hold '&': split only before a known key.
        static readonly Regex Separator = new Regex("&(?=(?:request|package_game_name|user_id|user_score|type|user_name|user_params|from|to)=)");

        Dictionary<string, List<User>> m_boards = new Dictionary<string, List<User>>();
        readonly string m_file;
        HttpListener m_listener;
        long m_seq;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        // file: optional JSON file the scores are loaded from and saved to.
        public Server(string file = null)
        {
            m_file = file;
            if (file != null && File.Exists(file))
            {
                m_boards = JsonSerializer.Deserialize<Dictionary<string, List<User>>>(File.ReadAllText(file));
                m_seq = m_boards.Values.SelectMany(b => b).Select(u => u.Seq).DefaultIfEmpty(0).Max();
            }
        }

        // Listens on 127.0.0.1:port (0 picks a free port); returns the base URL.
        public string Start(int port = 0)
        {
            for (int tries = 0; ; tries++)
            {
                Port = port != 0 ? port : FreePort();
                m_listener = new HttpListener();
                m_listener.Prefixes.Add(Url);
                try { m_listener.Start(); break; }
                catch (HttpListenerException) when (port == 0 && tries < 5) { m_listener.Close(); }
            }
            _ = Serve(m_listener);
            return Url;
        }

        public void Stop()
        {
            m_listener?.Close();
            m_listener = null;
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                int status = 200;
                string body;
                try
                {
                    string raw = ctx.Request.RawUrl ?? "";
                    int q = raw.IndexOf('?');
                    body = Answer(q < 0 ? raw : raw.Substring(0, q), q < 0 ? "" : raw.Substring(q + 1), out status);
                }
                catch (Exception e) { status = 500; body = "error: " + e.Message; }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        // Answers one request given the URL's path and query (the text after '?').
        string Answer(string path, string query, out int status)
        {
            status = 200;
            if (path == "/")
                return "ok";
            status = 404;
            query = Uri.UnescapeDataString(query);
            if (path != "/leaderboard" || !query.StartsWith("!&;"))
                return "not found";
            var p = new Dictionary<string, string>();
            try
            {
                foreach (string part in Separator.Split(Encoding.UTF8.GetString(Convert.FromBase64String(query.Substring(3)))))
                {
                    int eq = part.IndexOf('=');
                    if (eq > 0)
                        p[part.Substring(0, eq)] = part.Substring(eq + 1);
                }
            }
            catch (FormatException) { }
            status = 400;
            if (!p.TryGetValue("request", out string request) || !p.TryGetValue("package_game_name", out string boardId) || !p.TryGetValue("user_id", out string userId))
                return "error: missing request, package_game_name or user_id";
            long score = 0;
            if (p.TryGetValue("user_score", out string scoreText) && !ParseScore(scoreText, out score))
                return "error: bad user_score";
            lock (m_boards)
            {
                if (!m_boards.TryGetValue(boardId, out List<User> board))
                    m_boards[boardId] = board = new List<User>();
                User user = board.Find(u => u.Id == userId);
                switch (request)
                {
                    case "getrange":
                        int from = Math.Max(0, Int(p, "from", 0)), to = Math.Min(board.Count, Int(p, "to", board.Count));
                        status = 200;
                        return Record(board, user, board.Skip(from).Take(Math.Max(0, to - from)));
                    case "get":
                        status = 200;
                        return Record(board, user, user == null ? new User[0] : new[] { user });
                    case "update":
                    case "updatescore":
                    case "updatename":
                    case "updateparams":
                        string need = request == "updatename" ? "user_name" : request == "updateparams" ? "user_params" : "user_score";
                        if (!p.ContainsKey(need))
                            return "error: missing " + need;
                        bool added = user == null;
                        if (added)
                            board.Add(user = new User { Id = userId, Seq = ++m_seq });
                        if (p.TryGetValue("user_name", out string name))
                            user.Name = name;
                        if (p.TryGetValue("user_params", out string userParams))
                            user.Params = userParams;
                        // A score only ever rises; on equal scores the earlier one ranks first.
                        if (scoreText != null && (added || score > user.Score))
                        {
                            user.Score = score;
                            user.Seq = ++m_seq;
                        }
                        board.Sort((a, b) => a.Score != b.Score ? b.Score.CompareTo(a.Score) : a.Seq.CompareTo(b.Seq));
                        if (m_file != null)
                            File.WriteAllText(m_file, JsonSerializer.Serialize(m_boards));
                        status = 200;
                        return Record(board, user, new[] { user });
                }
            }
            return "error: unknown request " + request;
        }

        static string Record(List<User> board, User user, IEnumerable<User> entries)
        {
            var list = entries.Select(u => u.Id + "!&" + u.Name + "!&" + u.Score + (u.Params.Length > 0 ? "!&" + u.Params : "")).ToList();
            int rank = user == null ? 0 : board.IndexOf(user) + 1;
            return rank + "~^" + (user == null ? 0 : user.Score) + "~^" + list.Count + "~^" + string.Join("@$", list);
        }

        static bool ParseScore(string text, out long score)
        {
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
                return true;
            bool ok = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && Math.Abs(d) < 9e18;
            score = ok ? (long)Math.Round(d) : 0;
            return ok;
        }

        static int Int(Dictionary<string, string> p, string key, int fallback)
        {
            return p.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : fallback;
        }

        // Usage: LeaderboardServer [port] [--file scores.json]; port defaults to $LEADERBOARD_PORT or 30002.
        public static void Main(string[] args)
        {
            string file = null, portText = Environment.GetEnvironmentVariable("LEADERBOARD_PORT");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--file" && i + 1 < args.Length)
                    file = args[++i];
                else
                    portText = args[i];
            }
            var server = new Server(file);
            Console.WriteLine(server.Start(string.IsNullOrEmpty(portText) ? 30002 : int.Parse(portText)));
            // Runs until killed or until standard input closes.
            while (Console.ReadLine() != null) { }
            server.Stop();
        }
    }
}
