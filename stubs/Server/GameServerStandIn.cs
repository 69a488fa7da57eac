// Stand-in for the game's own web server (message.php, path_android.php, iap_android.php,
// salary_log.php, promocode.php) and its time server (datetime.php, banned.php, rating.php,
// news.php): one HTTP server on 127.0.0.1 that answers each request in the form the game's code
// parses, computed from what it was sent. It keeps everything in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class GameServerStandIn : IDisposable
{
    private class RatingPlayer
    {
        public string Guid;
        public string DeviceId;
        public string Name;
        public int Country;
        public int Level;
        public double Efficiency;
        public double ProfitGold;
        public double ProfitRub;
        public double LevelTime;
    }

    private static readonly string[] ReportFiles = { "message.php", "path_android.php", "iap_android.php", "salary_log.php" };

    private readonly object sync = new object();
    private readonly HttpListener listener = new HttpListener();
    private readonly Dictionary<string, string> promoCodes;
    private readonly Dictionary<int, string> news;
    private readonly Dictionary<string, List<KeyValuePair<string, string>[]>> received = new Dictionary<string, List<KeyValuePair<string, string>[]>>();
    private readonly HashSet<string> bannedDevices = new HashSet<string>();
    // In order of registration; rankings with equal values keep this order.
    private readonly List<RatingPlayer> players = new List<RatingPlayer>();

    /// <param name="_promoCodes">Code → what it grants, as promocode.php answers it after the code:
    /// "currency@amount" with currency "1" for gold and "0" for RUB (e.g. "1@50"), optionally
    /// followed by "@purchaseId" for a code that stands for a purchase.</param>
    /// <param name="_news">News id → text ('|' not allowed; "\n" written as the two characters
    /// backslash and n, as the client turns them into line breaks).</param>
    /// <param name="_port">0 picks a free port.</param>
    public GameServerStandIn(IDictionary<string, string> _promoCodes = null, IDictionary<int, string> _news = null, int _port = 0)
    {
        promoCodes = new Dictionary<string, string>(_promoCodes ?? new Dictionary<string, string>());
        news = new Dictionary<int, string>(_news ?? new Dictionary<int, string>());
        foreach (string file in ReportFiles)
        {
            received[file] = new List<KeyValuePair<string, string>[]>();
        }

        if (_port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        BaseUrl = string.Format("http://127.0.0.1:{0}/", _port);
        listener.Prefixes.Add(BaseUrl);
        Listen();
    }

    private void Listen()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true, Name = "GameServerStandIn" }.Start();
    }

    /// <summary>Ends with '/', as StockManager's addresses do.</summary>
    public string BaseUrl { get; private set; }

    /// <summary>While true the server stops listening, so connections are refused, which the
    /// client's UnityWebRequest sees as a network error (isError), as with a server that is down;
    /// set back to false it listens again on the same address.</summary>
    public bool IsDown
    {
        get { return !listener.IsListening; }
        set
        {
            if (value && listener.IsListening)
            {
                listener.Stop();
            }
            else if (!value && !listener.IsListening)
            {
                Listen();
            }
        }
    }

    /// <summary>Added to this server's clock for datetime.php, as if the server's (or, seen from
    /// the device, the device's) clock had been moved.</summary>
    public TimeSpan ClockOffset { get; set; }

    /// <summary>The form fields of each request received on a report endpoint (message.php,
    /// path_android.php, iap_android.php, salary_log.php), in order of arrival, fields in the
    /// order sent.</summary>
    public IReadOnlyList<IReadOnlyList<KeyValuePair<string, string>>> Received(string _phpFile)
    {
        lock (sync)
        {
            return received[_phpFile].Select(x => (IReadOnlyList<KeyValuePair<string, string>>)x).ToList();
        }
    }

    /// <summary>The device ids banned.php was told to lock and that are not unbanned.</summary>
    public IReadOnlyCollection<string> BannedDevices
    {
        get { lock (sync) { return bannedDevices.ToList(); } }
    }

    /// <summary>What the server's operator does to lift a ban: the next Unlock request of this
    /// device is answered as unlocked.</summary>
    public void Unban(string _deviceId)
    {
        lock (sync) { bannedDevices.Remove(_deviceId); }
    }

    /// <summary>What the server's operator does to ban a device, as a Lock request does: its
    /// rating requests are answered as banned.</summary>
    public void Ban(string _deviceId)
    {
        lock (sync) { bannedDevices.Add(_deviceId); }
    }

    public void Dispose()
    {
        if (listener.IsListening)
        {
            listener.Stop();
        }
        listener.Close();
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            catch (InvalidOperationException) { return; }

            try
            {
                Handle(context);
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }
    }

    private void Handle(HttpListenerContext _context)
    {
        string body;
        using (StreamReader reader = new StreamReader(_context.Request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        KeyValuePair<string, string>[] fields = ParseForm(body);
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> field in fields)
        {
            form[field.Key] = field.Value;
        }

        string file = _context.Request.Url.AbsolutePath.TrimStart('/');
        string answer;
        lock (sync)
        {
            switch (file)
            {
                case "message.php":
                case "path_android.php":
                case "iap_android.php":
                case "salary_log.php":
                    // InfoPanelController counts any reply that is not a network error as
                    // delivered (only www.isError queues a retry), so an empty 200 is the plainest
                    // answer.
                    received[file].Add(fields);
                    answer = string.Empty;
                    break;
                case "promocode.php": answer = Promocode(form); break;
                case "datetime.php": answer = DateTimeAnswer(form); break;
                case "banned.php": answer = Banned(form); break;
                case "rating.php": answer = Rating(form); break;
                case "news.php": answer = News(form); break;
                default: answer = null; break;
            }
        }

        byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "Not Found");
        _context.Response.StatusCode = answer == null ? 404 : 200;
        _context.Response.ContentType = "text/html; charset=utf-8";
        _context.Response.ContentLength64 = bytes.Length;
        _context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        _context.Response.Close();
    }

    /// <summary>application/x-www-form-urlencoded, as WWWForm posts string fields.</summary>
    private static KeyValuePair<string, string>[] ParseForm(string _body)
    {
        List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
        foreach (string pair in _body.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
            result.Add(new KeyValuePair<string, string>(Unescape(key), Unescape(value)));
        }
        return result.ToArray();
    }

    private static string Unescape(string _text)
    {
        return Uri.UnescapeDataString(_text.Replace('+', ' '));
    }

    private static string Field(Dictionary<string, string> _form, string _name)
    {
        string value;
        return _form.TryGetValue(_name, out value) ? value : string.Empty;
    }

    /// <summary>
    /// PromocodeWindowController.ParseResponse: "1@x@currency@amount[@purchaseId]" is a good code
    /// (currency "1" gold, else RUB; amount an int). The field after "1@" is not read by the
    /// client; the code itself is put there. A wrong code gets "0", which the client's
    /// length-under-4 branch shows as the error with the lockout countdown.
    /// </summary>
    private string Promocode(Dictionary<string, string> _form)
    {
        string code = Field(_form, "Promocode");
        string grant;
        if (promoCodes.TryGetValue(code, out grant))
        {
            return "1@" + code + "@" + grant;
        }
        return "0";
    }

    /// <summary>
    /// FraudManager.ParseDateTimeStr: "device time as sent|server time", the device time echoed
    /// from DeviceDateTime ("yyyy-MM-dd HH:mm:ss") and the server's own clock as
    /// "dd.MM.yyyy HH:mm:ss".
    /// </summary>
    private string DateTimeAnswer(Dictionary<string, string> _form)
    {
        return Field(_form, "DeviceDateTime") + "|" + (DateTime.Now + ClockOffset).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// FraudManager.SendServerLockMessage: "reason" is LockMessageType's display text, "0" Lock,
    /// "1" Unlock. A Lock bans the device. The answer is the device's state in the same terms:
    /// "1" (unlocked, which the client takes to lift its ban) or "0" (still locked).
    /// </summary>
    private string Banned(Dictionary<string, string> _form)
    {
        string deviceId = Field(_form, "deviceId");
        if (Field(_form, "reason") == "0")
        {
            bannedDevices.Add(deviceId);
        }
        return bannedDevices.Contains(deviceId) ? "0" : "1";
    }

    /// <summary>
    /// rating.php, the request kind in "Method": "1" set name and country (RatingManager
    /// .ChangePlayerNameRequest), "2" the player's own values (GetPlayerRatingValues), "3".."7" the
    /// rankings (ContentDownloaderRating*: efficiency, profit RUB, profit gold, level time,
    /// country). Answers are "status@payload"; an error is "0@code" (RatingManager's
    /// ERROR_CODE_*: 2 name taken, 3 incorrect data, 4 banned, 5 player not found).
    /// </summary>
    private string Rating(Dictionary<string, string> _form)
    {
        string method = Field(_form, "Method");
        string guid = Field(_form, "Guid");
        RatingPlayer player = players.Find(x => x.Guid == guid);

        if (method == "1")
        {
            string name = Field(_form, "Name");
            int country;
            if (guid.Length == 0 || name.Length == 0 || !int.TryParse(Field(_form, "Country"), out country))
            {
                return "0@3";
            }
            if (bannedDevices.Contains(Field(_form, "DeviceId")))
            {
                return "0@4";
            }
            // Names are compared ignoring case, as a database's usual text comparison does.
            if (players.Exists(x => x.Guid != guid && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return "0@2";
            }
            if (player == null)
            {
                player = new RatingPlayer { Guid = guid };
                players.Add(player);
            }
            player.DeviceId = Field(_form, "DeviceId");
            player.Name = name;
            player.Country = country;
        }
        else if (player == null)
        {
            return "0@5";
        }

        if (player.DeviceId != null && bannedDevices.Contains(player.DeviceId))
        {
            return "0@4";
        }

        if (method == "1" || method == "2")
        {
            player.Level = (int)Number(_form, "Level");
            player.Efficiency = Number(_form, "Efficiency");
            player.ProfitGold = Number(_form, "ProfitGold");
            player.ProfitRub = Number(_form, "ProfitRub");
            player.LevelTime = Number(_form, "LevelTime");

            // Four '|' fields, the first three read as ints: the player's positions in the order
            // RatingManager parses them (efficiency, profit RUB, profit gold). The fourth field is
            // not read; the level-time position is sent there (0 when not ranked).
            return string.Format("1@{0}|{1}|{2}|{3}",
                Position(Ranking(x => x.Efficiency), player),
                Position(Ranking(x => x.ProfitRub), player),
                Position(Ranking(x => x.ProfitGold), player),
                Position(LevelTimeRanking(), player));
        }

        switch (method)
        {
            case "3": return PlayerList(Ranking(x => x.Efficiency), x => x.Efficiency, player);
            case "4": return PlayerList(Ranking(x => x.ProfitRub), x => x.ProfitRub, player);
            case "5": return PlayerList(Ranking(x => x.ProfitGold), x => x.ProfitGold, player);
            case "6": return PlayerList(LevelTimeRanking(), x => x.LevelTime, player);
            case "7": return CountryList(player);
        }
        return "0@3";
    }

    private static double Number(Dictionary<string, string> _form, string _name)
    {
        double value;
        double.TryParse(Field(_form, _name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    private List<RatingPlayer> Ranking(Func<RatingPlayer, double> _value)
    {
        return players.OrderByDescending(_value).ToList();
    }

    /// <summary>The time taken to reach level 15 (LevelTime, seconds): players who have it,
    /// fastest first.</summary>
    private List<RatingPlayer> LevelTimeRanking()
    {
        return players.Where(x => x.LevelTime > 0).OrderBy(x => x.LevelTime).ToList();
    }

    private static int Position(List<RatingPlayer> _ranking, RatingPlayer _player)
    {
        return _ranking.IndexOf(_player) + 1;
    }

    private static string Value(double _value)
    {
        return _value.ToString("0.####", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// ContentDownloaderRating.ProcessResponse: "1@" then records split by '|', fields by '&amp;'
    /// (position, country, name, level, value); the last record is the requesting player's own,
    /// with position 0 when unranked (the window then shows its info text).
    /// </summary>
    private static string PlayerList(List<RatingPlayer> _ranking, Func<RatingPlayer, double> _value, RatingPlayer _player)
    {
        List<string> rows = new List<string>();
        for (int i = 0; i < _ranking.Count; i++)
        {
            rows.Add(PlayerRow(i + 1, _ranking[i], _value));
        }
        rows.Add(PlayerRow(Position(_ranking, _player), _player, _value));
        return "1@" + string.Join("|", rows);
    }

    private static string PlayerRow(int _position, RatingPlayer _player, Func<RatingPlayer, double> _value)
    {
        return string.Format("{0}&{1}&{2}&{3}&{4}", _position, _player.Country, _player.Name, _player.Level, Value(_value(_player)));
    }

    /// <summary>
    /// ContentDownloaderRatingCountry: records of three fields (position, country, value), the last
    /// the player's own country. The client shows the value with up to four decimals, so an
    /// average is served: the mean efficiency of the country's players.
    /// </summary>
    private string CountryList(RatingPlayer _player)
    {
        var countries = players.GroupBy(x => x.Country)
            .Select(g => new { Country = g.Key, Value = g.Average(x => x.Efficiency) })
            .OrderByDescending(x => x.Value).ToList();
        List<string> rows = new List<string>();
        for (int i = 0; i < countries.Count; i++)
        {
            rows.Add(string.Format("{0}&{1}&{2}", i + 1, countries[i].Country, Value(countries[i].Value)));
        }
        int own = countries.FindIndex(x => x.Country == _player.Country);
        rows.Add(string.Format("{0}&{1}&{2}", own + 1, _player.Country, Value(countries[own].Value)));
        return "1@" + string.Join("|", rows);
    }

    /// <summary>
    /// NewsManager: "newsId" is the unread ids joined by ','; "newsLang" is not used (one text per
    /// id). The answer is the texts in the order asked, split by '|', with "0" for an id the server
    /// has no news for (the client skips "0").
    /// </summary>
    private string News(Dictionary<string, string> _form)
    {
        List<string> items = new List<string>();
        foreach (string id in Field(_form, "newsId").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int newsId;
            string text;
            items.Add(int.TryParse(id, out newsId) && news.TryGetValue(newsId, out text) ? text : "0");
        }
        return items.Count > 0 ? string.Join("|", items) : "0";
    }
}
