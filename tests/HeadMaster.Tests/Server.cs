using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// Runs the game server stand-in on a free loopback port; the game reaches it through the proxy setting.
public static class Server
{
    // The lines the stand-in printed: "listening on …", then each request line it was sent.
    public static readonly List<string> Requests = new List<string>();

    private static Process _process;
    private static int _port;

    public static void Up()
    {
        if (_process != null)
        {
            return;
        }
        if (_port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Read once, by the game's first HttpClient.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + _port);
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Down();
        }
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + " " + _port);
        start.RedirectStandardOutput = true;
        _process = Process.Start(start);
        var listening = new ManualResetEventSlim();
        _process.OutputDataReceived += (sender, args) =>
        {
            lock (Requests)
            {
                Requests.Add(args.Data ?? "");
            }
            listening.Set();
        };
        _process.BeginOutputReadLine();
        listening.Wait();
    }

    public static void Down()
    {
        if (_process != null)
        {
            _process.Kill();
            _process.WaitForExit();
            _process = null;
        }
    }
}
