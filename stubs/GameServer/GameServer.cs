// Stand-in for the game's server (index.php/home/user/{login,save,load,rand}): a small HTTP server on 127.0.0.1
// that does the real work of the four requests with the saves kept in memory.
//   login (u: the device)   -> c, time (the server's time, Unix seconds), o (the device's player id; a new id for a new device)
//   save  (u: the player, l: the save) -> c, and keeps l for u
//   load  (u: the player)   -> l, the save kept for u (nothing when there is none)
//   rand  (i)               -> l, the save of a saved player picked at random (nothing when there is none)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

public class GameServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string> players = new Dictionary<string, string>();
    readonly Dictionary<string, string> saves = new Dictionary<string, string>();
    readonly Random random = new Random();
    int nextId = 100000;

    /// <summary>The base of the four addresses, e.g. http://127.0.0.1:5123/index.php/home/user/</summary>
    public string Url { get; }

    public GameServer(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = "http://127.0.0.1:" + port + "/index.php/home/user/";
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    /// <summary>The saves kept, by player id.</summary>
    public IReadOnlyDictionary<string, string> Saves { get { lock (saves) return new Dictionary<string, string>(saves); } }

    public GameServer Start()
    {
        listener.Start();
        listener.BeginGetContext(OnRequest, null);
        return this;
    }

    void OnRequest(IAsyncResult result)
    {
        HttpListenerContext context;
        try { context = listener.EndGetContext(result); listener.BeginGetContext(OnRequest, null); }
        catch (Exception) { return; }
        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
        var answer = Answer(context.Request.Url.AbsolutePath.Split('/').Last(), form);
        byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    Dictionary<string, object> Answer(string request, Dictionary<string, string> form)
    {
        var answer = new Dictionary<string, object>();
        lock (saves)
        {
            if (request == "login" && form.TryGetValue("u", out string device))
            {
                if (!players.TryGetValue(device, out string id)) players[device] = id = (++nextId).ToString();
                answer["c"] = 1;
                answer["time"] = DateTimeOffset.Now.ToUnixTimeSeconds();
                answer["o"] = id;
            }
            else if (request == "save" && form.TryGetValue("u", out string player) && form.TryGetValue("l", out string save))
            {
                saves[player] = save;
                answer["c"] = 1;
            }
            else if (request == "load" && form.TryGetValue("u", out string owner) && saves.TryGetValue(owner, out string kept))
            {
                answer["l"] = kept;
            }
            else if (request == "rand" && saves.Count > 0)
            {
                answer["l"] = saves.Values.ElementAt(random.Next(saves.Count));
            }
        }
        return answer;
    }

    public void Dispose() { listener.Close(); }
}
