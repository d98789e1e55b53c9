// Stand-in for the game's servers, time.example (Unix time) and scores.example (leaderboard), both on one HTTP port of 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class Program
{
    private const int ListSize = 50;
    private static readonly object Gate = new object();
    private static List<Row> rows = new List<Row>();

    public class Row
    {
        public string userID { get; set; }
        public string name { get; set; }
        public double score { get; set; }
        public string country { get; set; }
    }

    public static void Main(string[] args)
    {
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVER_PORT") ?? "5080");
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("server stand-in on http://127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    private static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                Stream stream = client.GetStream();
                BufferedStream input = new BufferedStream(stream);
                List<byte> head = new List<byte>();
                while (head.Count < 4 || head[head.Count - 1] != '\n' || head[head.Count - 3] != '\n')
                {
                    int b = input.ReadByte();
                    if (b < 0)
                    {
                        return;
                    }
                    head.Add((byte)b);
                }
                string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
                string[] start = lines[0].Split(' ');
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in lines.Skip(1).Where(l => l.Contains(':')))
                {
                    headers[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
                }
                string value;
                if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                }
                byte[] body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
                input.ReadExactly(body);
                string path = start[1].Split('?')[0];
                Dictionary<string, string> fields = ParseUrlEncoded(start[1].Contains('?') ? start[1].Substring(start[1].IndexOf('?') + 1) : "");
                foreach (KeyValuePair<string, string> f in ParseUrlEncoded(Encoding.UTF8.GetString(body)))
                {
                    fields[f.Key] = f.Value;
                }
                int status = 200;
                string answer;
                if (path == "/index.php")
                {
                    answer = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
                }
                else if (path == "/service/board/prison_post.php")
                {
                    answer = PostScore(fields, ref status);
                }
                else if (path == "/service/board/prison_get.php")
                {
                    answer = GetScores(fields);
                }
                else
                {
                    status = 404;
                    answer = "not found";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                string contentType = answer.StartsWith("{") ? "application/json" : "text/plain";
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : status == 400 ? " Bad Request" : " Not Found")
                    + "\r\nContent-Type: " + contentType + "; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
                stream.Write(bytes);
                Console.WriteLine(start[0] + " " + (headers.TryGetValue("Host", out value) ? value : "") + start[1] + " "
                    + string.Join("&", fields.Select(f => f.Key + "=" + f.Value)) + " -> " + status + " " + answer);
            }
            catch (Exception e)
            {
                Console.WriteLine("bad request: " + e.Message);
            }
        }
    }

    private static Dictionary<string, string> ParseUrlEncoded(string text)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }
        return fields;
    }

    /// <summary>Stores or updates the user's row with the posted score; name and country are kept unless posted.</summary>
    private static string PostScore(Dictionary<string, string> fields, ref int status)
    {
        string userID, text;
        double score;
        if (!fields.TryGetValue("userID", out userID) || userID == "" || !fields.TryGetValue("score", out text)
            || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out score))
        {
            status = 400;
            return "{\"status\":\"error\",\"message\":\"userID and a numeric score are required\"}";
        }
        lock (Gate)
        {
            Row row = rows.Find(r => r.userID == userID);
            if (row == null)
            {
                row = new Row { userID = userID, name = "", country = "" };
                rows.Add(row);
            }
            row.score = score;
            row.name = fields.TryGetValue("name", out text) && text != "" ? text : row.name;
            row.country = fields.TryGetValue("country", out text) && text != "" ? text : row.country;
            return JsonSerializer.Serialize(new { status = "ok", position = Ranked().IndexOf(row) + 1 });
        }
    }

    /// <summary>The top rows ranked by score (earlier posters first on ties) and the asking user's own row.</summary>
    private static string GetScores(Dictionary<string, string> fields)
    {
        string userID;
        fields.TryGetValue("userID", out userID);
        lock (Gate)
        {
            List<Row> ranked = Ranked();
            Row own = ranked.Find(r => r.userID == userID) ?? new Row { userID = userID ?? "", name = "", country = "" };
            Func<Row, object> item = r => new { r.userID, r.name, r.score, position = ranked.IndexOf(r) + 1, r.country };
            return JsonSerializer.Serialize(new { list_player = ranked.Take(ListSize).Select(item), current_player = item(own) });
        }
    }

    private static List<Row> Ranked()
    {
        return rows.OrderByDescending(r => r.score).ToList();
    }
}
