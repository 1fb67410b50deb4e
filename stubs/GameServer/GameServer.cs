// Service stand-in: the game's server. A small HTTP server on 127.0.0.1 meant to be the target of
// the http_proxy setting: the game's requests to http://<any host>/prineria_api/index.php?tag=...
// arrive with absolute URIs, those to https://<any host>/... as a CONNECT, after which the request
// is read over TLS with a certificate for that host, issued by a root made once per process. They
// are answered from what was sent, kept in memory (per user: the device last signed in and the
// uploaded game data); any other URL (the connectivity check) gets 200.
// A save or read from a device other than the one the user last signed in on is answered
// {"error":"logout"}: the game sends its device id with every call and, on that answer, signs the
// player out of Facebook (SceneLoader also clears the phone's saved data).
// Run: dotnet run --project stubs/GameServer [-- PORT]   (or the setting GAME_SERVER_PORT; default 8765)
// It writes its root certificate to the file the setting GAME_SERVER_CERT names (default
// game-server-root.pem in the working folder); the WWW stand-in trusts it through WWW_ROOT_CERT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
    class Player
    {
        public string deviceId;
        public string gameData;
    }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // One root per process, so that every server a test process starts is trusted by the same file.
    static readonly X509Certificate2 root = Root();
    static readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>();

    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    TcpListener listener;

    /// <summary>The port listened on (the one chosen by the system when started with 0).</summary>
    public int Port { get; private set; }

    /// <summary>The version number that dogetGameVersion answers (setting GAME_SERVER_VERSION).</summary>
    public int VersionNumber;

    /// <summary>The number of CONNECT tunnels served over TLS.</summary>
    public int Tunnels;

    /// <summary>The root certificate (PEM) that issues the certificate of each host.</summary>
    public static string RootCertificatePem { get { return root.ExportCertificatePem(); } }

    public static void Main(string[] args)
    {
        int port = 8765;
        string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(setting)) port = int.Parse(setting);
        GameServer server = new GameServer();
        int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_VERSION"), out server.VersionNumber);
        string cert = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SERVER_CERT") ?? "game-server-root.pem");
        File.WriteAllText(cert, RootCertificatePem);
        server.Start(port);
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + server.Port + " (use it as http_proxy); Ctrl+C stops it");
        Console.WriteLine("Its root certificate for https: " + cert + " (use it as WWW_ROOT_CERT)");
        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        stop.WaitOne();
        server.Stop();
    }

    public void Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        TcpListener l = listener;
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await l.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        });
    }

    public void Stop()
    {
        if (listener != null) listener.Stop();
        listener = null;
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                client.ReceiveTimeout = 10000;
                Stream stream = client.GetStream();
                string head = Head(stream);
                if (head != null && head.StartsWith("CONNECT "))
                {
                    // An https request through the proxy: the tunnel is opened, then the request in
                    // it is read over TLS, with a certificate for the host the CONNECT named.
                    Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                    SslStream tls = new SslStream(stream);
                    tls.AuthenticateAsServer(Certificate(head.Split(' ')[1].Split(':')[0]));
                    Interlocked.Increment(ref Tunnels);
                    stream = tls;
                    head = Head(stream);
                }
                if (head == null) return;
                string[] lines = head.Split("\r\n");
                string[] request = lines[0].Split(' ');
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in lines.Skip(1))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
                string value;
                if (headers.TryGetValue("Expect", out value) && value.ToLowerInvariant() == "100-continue")
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                int length = headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0;
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0) return;
                    read += n;
                }
                string target = request[1];
                Uri uri = new Uri(target.StartsWith("/") ? (stream is SslStream ? "https://" : "http://") + (headers.TryGetValue("Host", out value) ? value : "localhost") + target : target);
                Console.WriteLine(request[0] + " " + uri);
                bool api = uri.AbsolutePath == "/prineria_api/index.php";
                string answer = api ? Answer(ParseForm(uri.Query.TrimStart('?')), ParseForm(Encoding.UTF8.GetString(body))) : "OK";
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: " + (api ? "application/json" : "text/plain") + "; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine("Bad request: " + e.Message);
            }
        }
    }

    /// <summary>A request's line and headers, up to the empty line; null if the stream ends first.</summary>
    static string Head(Stream stream)
    {
        StringBuilder head = new StringBuilder();
        while (!head.ToString().EndsWith("\r\n\r\n"))
        {
            int b = stream.ReadByte();
            if (b < 0) return null;
            head.Append((char)b);
        }
        return head.ToString();
    }

    static X509Certificate2 Root()
    {
        CertificateRequest request = new CertificateRequest("CN=Game server stand-in root", ECDsa.Create(), HashAlgorithmName.SHA256);
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    }

    /// <summary>The certificate for a host (subject and DNS name, for server use), made once.</summary>
    static X509Certificate2 Certificate(string host)
    {
        lock (certificates)
        {
            X509Certificate2 certificate;
            if (certificates.TryGetValue(host, out certificate)) return certificate;
            ECDsa key = ECDsa.Create();
            CertificateRequest request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
            SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
            names.AddDnsName(host);
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            using (X509Certificate2 issued = request.Create(root, root.NotBefore, root.NotAfter, RandomNumberGenerator.GetBytes(8)))
                certificate = issued.CopyWithPrivateKey(key);
            return certificates[host] = certificate;
        }
    }

    static void Write(Stream stream, string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    static Dictionary<string, string> ParseForm(string text)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return form;
    }

    static string Field(Dictionary<string, string> form, string name)
    {
        string value;
        return form.TryGetValue(name, out value) ? value : "";
    }

    /// <summary>Answers one call of the game's API; tag from the query, fields from the form.</summary>
    string Answer(Dictionary<string, string> query, Dictionary<string, string> form)
    {
        Dictionary<string, object> answer = new Dictionary<string, object>();
        answer["error"] = "";
        string id = Field(form, "facebookId"), device = Field(form, "deviceId");
        lock (players)
        {
            Player player;
            switch (Field(query, "tag"))
            {
                case "facebook_login":
                    // Signing in makes this device the user's one; a new user has no game data yet.
                    if (id == "") return Error("facebookId missing");
                    player = Get(id);
                    player.deviceId = device;
                    answer["IsFirstUser"] = player.gameData == null ? "True" : "False";
                    break;
                case "played_game_record_insert":
                    if (id == "") return Error("facebookId missing");
                    player = Get(id);
                    // A device other than the one the user last signed in on is logged out.
                    if (player.deviceId != null && player.deviceId != device) return Error("logout");
                    string token = Field(form, "token");
                    try { JsonDocument.Parse(token).Dispose(); }
                    catch (JsonException) { return Error("token is not JSON"); }
                    player.deviceId = device;
                    player.gameData = token;
                    answer["msg"] = "record saved";
                    break;
                case "played_game_record_display":
                    // userId holds {"friendIds":[...]}; each listed user with data is answered
                    // under their id, the game data as a JSON string.
                    if (id != "" && players.TryGetValue(id, out player) && player.deviceId != null && player.deviceId != device)
                        return Error("logout");
                    try
                    {
                        using (JsonDocument doc = JsonDocument.Parse(Field(form, "userId")))
                            foreach (JsonElement friend in doc.RootElement.GetProperty("friendIds").EnumerateArray())
                                if (players.TryGetValue(friend.GetString() ?? "", out player) && player.gameData != null)
                                    answer[friend.GetString()] = player.gameData;
                    }
                    catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
                    {
                        return Error("userId is not {\"friendIds\":[...]}");
                    }
                    break;
                case "leaderBoard":
                    return Leaderboard(Field(form, "userId"), Field(form, "friendsIds"), Field(form, "penNumber"));
                case "dogetGameVersion":
                    answer["msg"] = new Dictionary<string, object> { { "version_no", VersionNumber.ToString() } };
                    break;
                default:
                    return Error("unknown tag");
            }
        }
        return JsonSerializer.Serialize(answer, json);
    }

    Player Get(string id)
    {
        Player player;
        if (!players.TryGetValue(id, out player)) players[id] = player = new Player();
        return player;
    }

    static string Error(string message)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "error", message } }, json);
    }

    /// <summary>The best times (penTime, lower is better, 0 = none) of the user and the friends
    /// on the pen, fastest first, in the shape of the game's LeaderboardData.</summary>
    string Leaderboard(string userId, string friendIds, string penNumber)
    {
        int pen;
        int.TryParse(penNumber, out pen);
        List<KeyValuePair<string, double>> times = new List<KeyValuePair<string, double>>();
        foreach (string id in new[] { userId }.Concat(friendIds.Split(',')).Where(x => x != "").Distinct())
        {
            Player player;
            if (!players.TryGetValue(id, out player) || player.gameData == null) continue;
            using (JsonDocument doc = JsonDocument.Parse(player.gameData))
            {
                JsonElement penTime;
                if (!doc.RootElement.TryGetProperty("penTime", out penTime) || penTime.ValueKind != JsonValueKind.Array) continue;
                if (pen < 0 || pen >= penTime.GetArrayLength() || penTime[pen].ValueKind != JsonValueKind.Number) continue;
                double time = penTime[pen].GetDouble();
                if (time > 0) times.Add(new KeyValuePair<string, double>(id, time));
            }
        }
        List<object> data = new List<object>();
        foreach (KeyValuePair<string, double> t in times.OrderBy(x => x.Value))
            data.Add(new Dictionary<string, object> { { "facebookId", t.Key }, { "penTime", t.Value }, { "rank", data.Count + 1 } });
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "success", 1 }, { "error", 0 }, { "data", data } }, json);
    }
}
