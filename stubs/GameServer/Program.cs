// Stands in for the game's server. It listens on 127.0.0.1 (port from the command line, default
// 8080) and answers the game's GET requests by the request's file name: sponsor.php, game.php,
// rank.php and version.txt; anything else gets 404. It also answers requests sent to it as an
// HTTP proxy (absolute URL in the request line), so the game reaches it through http_proxy.
// Score records are kept in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class GameServer
{
    private class Record
    {
        public string Key, Name;
        public long Record1, Record2, Record3, Record4, Time, Order;
    }

    private static readonly object _lock = new object();
    private static readonly Dictionary<string, Record> _records = new Dictionary<string, Record>();
    private static long _order;
    private static string _sponsor, _version;

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        _sponsor = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sponsor.json"));
        _version = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "version.json"));

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        while (true) {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    private static void Serve(TcpClient client)
    {
        using (client) {
            try {
                client.ReceiveTimeout = 10000;
                client.SendTimeout = 10000;
                NetworkStream stream = client.GetStream();
                string line = ReadHead(stream);
                // Each request line is logged, so a caller can see which address the game asked for.
                Console.WriteLine(line);
                int status = 404;
                string body = "{\"code\":404}";
                string[] parts = line == null ? new string[0] : line.Split(' ');
                if (parts.Length == 3 && parts[0] == "GET") {
                    string answer = Answer(parts[1]);
                    if (answer != null) { status = 200; body = answer; }
                }
                byte[] data = Encoding.UTF8.GetBytes(body);
                string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n"
                    + "Content-Type: application/json; charset=utf-8\r\n"
                    + "Content-Length: " + data.Length + "\r\n"
                    + "Connection: close\r\n\r\n";
                byte[] headData = Encoding.ASCII.GetBytes(head);
                stream.Write(headData, 0, headData.Length);
                stream.Write(data, 0, data.Length);
                stream.Flush();
            } catch (Exception e) {
                Console.Error.WriteLine("request failed: " + e.Message);
            }
        }
    }

    // Reads up to the blank line ending the headers (a GET has no body); returns the request line.
    private static string ReadHead(NetworkStream stream)
    {
        MemoryStream head = new MemoryStream();
        byte[] one = new byte[1];
        int matched = 0;
        while (matched < 4 && head.Length < 65536 && stream.Read(one, 0, 1) == 1) {
            head.WriteByte(one[0]);
            matched = (one[0] == (matched % 2 == 0 ? '\r' : '\n')) ? matched + 1 : (one[0] == '\r' ? 1 : 0);
        }
        string text = Encoding.UTF8.GetString(head.ToArray());
        int end = text.IndexOf("\r\n", StringComparison.Ordinal);
        return end < 0 ? null : text.Substring(0, end);
    }

    // target is "/dir/file?query" or, as a proxy, "http://host:port/dir/file?query".
    private static string Answer(string target)
    {
        int scheme = target.IndexOf("://", StringComparison.Ordinal);
        if (scheme >= 0) {
            int slash = target.IndexOf('/', scheme + 3);
            target = slash < 0 ? "/" : target.Substring(slash);
        }
        int mark = target.IndexOf('?');
        string path = mark < 0 ? target : target.Substring(0, mark);
        Dictionary<string, string> query = ParseQuery(mark < 0 ? "" : target.Substring(mark + 1));
        switch (path.Substring(path.LastIndexOf('/') + 1)) {
            case "sponsor.php": return _sponsor;
            case "version.txt": return _version;
            case "game.php": return Save(query);
            case "rank.php": return Rank(query);
            default: return null;
        }
    }

    private static Dictionary<string, string> ParseQuery(string text)
    {
        Dictionary<string, string> query = new Dictionary<string, string>();
        foreach (string pair in text.Split('&')) {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            query[key] = WebUtility.UrlDecode(eq < 0 ? "" : pair.Substring(eq + 1));
        }
        return query;
    }

    private static string Get(Dictionary<string, string> query, string key)
    {
        string value;
        return query.TryGetValue(key, out value) ? value : "";
    }

    private static long Number(Dictionary<string, string> query, string key)
    {
        long value;
        return long.TryParse(Get(query, key), out value) ? value : 0;
    }

    // game.php: keeps the record under its user_key, answers its place by record2 and how many it beats.
    private static string Save(Dictionary<string, string> query)
    {
        lock (_lock) {
            string key = Get(query, "user_key");
            Record record;
            if (!_records.TryGetValue(key, out record)) {
                record = new Record { Key = key, Order = _order++ };
                _records[key] = record;
            }
            record.Name = Get(query, "user_name");
            record.Record1 = Number(query, "record1");
            record.Record2 = Number(query, "record2");
            record.Record3 = Number(query, "record3");
            record.Record4 = Number(query, "record4");
            record.Time = Number(query, "user_time");
            int win = 0;
            foreach (Record other in _records.Values) {
                if (other.Record2 < record.Record2) win++;
            }
            return "{\"code\":0,\"rank\":" + (Sorted().IndexOf(record) + 1) + ",\"win\":" + win + "}";
        }
    }

    // rank.php: every kept record, best record2 first, and the caller's place (0 when it has none).
    private static string Rank(Dictionary<string, string> query)
    {
        lock (_lock) {
            string key = Get(query, "user_key");
            List<Record> list = Sorted();
            int rank = 0;
            StringBuilder items = new StringBuilder();
            for (int i = 0; i < list.Count; i++) {
                Record r = list[i];
                if (r.Key == key) rank = i + 1;
                if (i > 0) items.Append(',');
                items.Append("{\"name\":" + Quote(r.Name) + ",\"record1\":" + r.Record1 + ",\"record2\":"
                    + r.Record2 + ",\"time\":" + r.Time + "}");
            }
            return "{\"code\":0,\"rank\":" + rank + ",\"rank_list\":[" + items + "]}";
        }
    }

    // Best record2 first; equal scores keep the order they were first reported in.
    private static List<Record> Sorted()
    {
        List<Record> list = new List<Record>(_records.Values);
        list.Sort((a, b) => a.Record2 != b.Record2 ? b.Record2.CompareTo(a.Record2) : a.Order.CompareTo(b.Order));
        return list;
    }

    // JSON string with Chinese kept as UTF-8; only quotes, backslashes and control characters escaped.
    private static string Quote(string text)
    {
        StringBuilder sb = new StringBuilder("\"");
        foreach (char c in text) {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.Append('"').ToString();
    }
}
