/*
 * Base for the scene tests: one static ad server starts on a free loopback port and becomes the
 * default proxy for every HttpClient. Each test then captures console output, deletes saved prefs
 * and loads a fresh scene. Do, Numbers, Logged and Shows read the results back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using AdServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the start's scene afresh, with the ad server stand-in on a loopback port as its proxy.</summary>
public abstract class SceneTests
{
    protected static readonly Server server = StartServer();
    protected readonly StringWriter log = new StringWriter();
    protected Scene scene;

    protected SceneTests()
    {
        Console.SetOut(TextWriter.Synchronized(log));
        File.Delete(PlayerPrefs.path);
        AdSdkStandIns.StandInAd.UserSkips = false;
        // Locked because Shows reads the same list under this lock.
        lock (server.shows) { server.shows.Clear(); }
        scene = Scene.Load();
    }

    private static Server StartServer()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        int port = FreePort();
        Server started = new Server(port, Path.Combine(AppContext.BaseDirectory, "ads.json"));
        started.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        return started;
    }

    protected static int FreePort()
    {
        // Port 0 lets the system pick a free port; the listener is stopped again so the server can
        // bind it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected string Do(params string[] commands)
    {
        foreach (string command in commands) { scene.Do(command); }
        return scene.State();
    }

    /// <summary>
    /// For example, " player=0.00,-10.00 " gives [0, -10].
    /// </summary>
    protected static float[] Numbers(string state, string key) => Regex.Match(state, " " + key + "=([^ ]+)").Groups[1].Value
        .Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();

    protected int Logged(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;

    protected Show[] Shows(string pttype, string ggtype)
    {
        lock (server.shows) { return server.shows.Where(s => s.pttype == pttype && s.ggtype == ggtype).ToArray(); }
    }
}
