// Stand-in for the game's two web servers (the community pickaxe counter and the friendship
// paintings), served over HTTP on loopback with real state. Requests arrive as /HOST/PATH, as
// the engine stand-in sends them when GAME_WEB_ROOT points here.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    public class GameServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _paintingsFolder;
        int _counter;

        public GameServer(int port, string paintingsFolder)
        {
            Port = port;
            _paintingsFolder = paintingsFolder;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public int Port { get; }
        public string Root => $"http://127.0.0.1:{Port}";
        public int Counter { get => _counter; set => _counter = value; }

        /// <summary>A server on a free loopback port, already started.</summary>
        public static GameServer StartOnFreePort(string paintingsFolder)
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new GameServer(port, paintingsFolder);
            server.Start();
            return server;
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // A failing request (a missing folder, a client gone) answers 500 or is dropped;
                // the server goes on.
                (int status, byte[] body) reply;
                try
                {
                    reply = Handle(context.Request.Url.AbsolutePath);
                }
                catch (Exception e)
                {
                    reply = (500, Encoding.UTF8.GetBytes(e.Message));
                }
                try
                {
                    context.Response.StatusCode = reply.status;
                    context.Response.ContentLength64 = reply.body.Length;
                    await context.Response.OutputStream.WriteAsync(reply.body);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        (int, byte[]) Handle(string path)
        {
            switch (path)
            {
                case "/counter-db.example/pickaxe/counter.json":
                    return Text(_counter.ToString());
                case "/counter-functions.example/pickaxe":
                    return Text(Add(1));
                case "/counter-functions.example/pickaxeSilver":
                    return Text(Add(3));
                case "/counter-functions.example/pickaxeGold":
                    return Text(Add(7));
                case "/paintings-db.example/friendship-paintings.json":
                    var urls = Directory.GetFiles(_paintingsFolder, "*.png").OrderBy(f => f)
                        .Select(f => "https://paintings-db.example/paintings/" + Path.GetFileName(f));
                    return Text("\"" + string.Join(" ", urls) + "\"");
            }
            const string paintings = "/paintings-db.example/paintings/";
            if (path.StartsWith(paintings))
            {
                var file = Path.Combine(_paintingsFolder, Path.GetFileName(path.Substring(paintings.Length)));
                if (file.EndsWith(".png") && File.Exists(file))
                {
                    return (200, File.ReadAllBytes(file));
                }
            }
            return (404, Encoding.UTF8.GetBytes("not found"));
        }

        string Add(int amount) => System.Threading.Interlocked.Add(ref _counter, amount).ToString();

        static (int, byte[]) Text(string text) => (200, Encoding.UTF8.GetBytes(text));
    }

    public static class Program
    {
        /// <summary>Usage: GameServer PORT PAINTINGS_FOLDER; runs until Enter or end of input.</summary>
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var folder = args.Length > 1 ? args[1] : ".";
            using var server = new GameServer(port, folder);
            server.Start();
            Console.WriteLine($"Game server stand-in on {server.Root} (paintings from {Path.GetFullPath(folder)}); set GAME_WEB_ROOT={server.Root}");
            if (Console.ReadLine() == null)
            {
                Task.Delay(-1).Wait();
            }
        }
    }
}
