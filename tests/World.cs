// The test world: each test starts from a reset engine, the game's statics as at start-up, the
// scenes that example/ registers, and the feed stand-in served on loopback.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    /// <summary>
    /// Snapshots every static field of the game assembly that is neither const nor readonly, once
    /// per test run, so that Reset can put each one back to its start-up value.
    /// </summary>
    static readonly List<(FieldInfo field, object value)> statics = typeof(GameManager).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, Copy(f.GetValue(null)))).ToList();
    /// <summary>
    /// Holds the lines the feed server writes to stderr. The handler runs on another thread, so
    /// every access takes the lock.
    /// </summary>
    protected static readonly List<string> feedRequests = new List<string>();

    static World()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "feed"))) dir = Path.GetDirectoryName(dir);
        // Binding to port 0 makes the OS pick a free port. The listener is stopped straight away
        // so that the Python server can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory {Path.Combine(dir, "stubs", "feed")}")
        { RedirectStandardError = true, RedirectStandardOutput = true });
        server.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (feedRequests) feedRequests.Add(e.Data); };
        server.BeginErrorReadLine();
        // Kills the server when the test process exits.
        AppDomain.CurrentDomain.ProcessExit += (_, _) => server.Kill();
        Environment.SetEnvironmentVariable("UNITY_WWW_HOST", "http://127.0.0.1:" + port);
        // Polls up to 100 times at 100 ms intervals, about 10 seconds, until a feed request
        // succeeds, so tests start only once the server answers.
        for (int i = 0; i < 100 && new WWW("http://www.crosspromo.example/feed/promo.xml").error != null; i++) System.Threading.Thread.Sleep(100);
    }

    /// <summary>
    /// Arrays are cloned shallowly so that a test changing their elements leaves the snapshot
    /// intact. Any other value is kept as it is.
    /// </summary>
    static object Copy(object value) => value is Array a ? a.Clone() : value;

    protected World() => Reset();

    protected static void Reset()
    {
        Engine.Reset();
        // Gives each field its own fresh clone, so a change to it never leaks into the next test.
        foreach (var (field, value) in statics) field.SetValue(null, Copy(value));
        Scenes.Register();
    }

    /// <summary>Starts as example/ does: the first scene, then (given another) that scene.</summary>
    protected static void Start(string scene)
    {
        Engine.Load(Scenes.First);
        if (scene != Scenes.First) Engine.Load(scene);
        Engine.Step();
    }

    protected static void Run(float seconds) => Engine.Run(seconds);
    protected static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Takes the last match, which is the most recently added object with that name.
    /// </summary>
    protected static GameObject Named(string name) => Engine.objects.Last(g => g.name == name);
    protected static T Find<T>() => Engine.objects.SelectMany(g => g.components.OfType<T>()).First();
    protected static int Logged(string text) => Engine.log.Count(line => line.Contains(text));
    protected static int Coins => PlayerPrefs.GetInt("TotalCoins");
    /// <summary>
    /// OnCollisionEnter receives a Collision wrapping other. Every other message receives other's
    /// Collider.
    /// </summary>
    protected static void Contact(string method, GameObject target, GameObject other) =>
        Engine.Send(target, method, method == "OnCollisionEnter" ? new Collision(other) : other.GetComponent<Collider>());

    /// <summary>Starts the Game scene at level index `level` and runs past the countdown's GO.</summary>
    protected static MenuManager Race(int level = 0)
    {
        LevelSelectionScript.levelIndexNo = level;
        Start("Game");
        // 4.5 seconds carries the race past the countdown's GO.
        Run(4.5f);
        return MenuManager.Instance;
    }
}
