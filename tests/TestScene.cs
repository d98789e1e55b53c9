extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// SampleScene built by the player's own scene code on a fresh prefs file, run frame by frame. Start
/// again for a restart on the same prefs. The log collects what the game and the stand-ins print.
/// </summary>
public class TestScene : IDisposable
{
    public readonly List<string> Log = new List<string>();
    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
    private static string hosts;

    public TestScene(bool internet = false)
    {
        Environment.SetEnvironmentVariable("GAME_HOSTS", internet ? Hosts() : null);
        Environment.SetEnvironmentVariable("FB_USER", null);
        UnityEngine.Purchasing.StoreStandIn.PayForTest = false;
        Start();
    }

    /// <summary>Loads SampleScene as the player does (again, for a restart).</summary>
    public void Start()
    {
        EngineLoop.Reset();
        EngineLoop.Log = line => { lock (Log) Log.Add(line); };
        PlayerPrefs.FilePath = PrefsFile;
        SceneBuilder.Register();
        SceneManager.LoadScene("SampleScene");
        Run(0.1f);
    }

    public void Run(float seconds)
    {
        EngineLoop.Run(seconds, 0.02f);
    }

    /// <summary>Calls a handler as a tap would, then lets two frames run.</summary>
    public void Tap(string target, string method, string arg = null)
    {
        Program.Tap(target, method, arg);
        Run(0.04f);
    }

    /// <summary>The component T on the object of that name (active or not), or the first T in the scene.</summary>
    public static T Get<T>(string name = null) where T : Component
    {
        if (name != null)
        {
            return Program.Find(name).GetComponent<T>();
        }
        return EngineLoop.Roots.Select(r => r.GetComponentInChildren<T>(true)).FirstOrDefault(c => c != null);
    }

    public static string Text(string name)
    {
        return Program.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    public bool Logged(string part)
    {
        lock (Log) return Log.Any(l => l.Contains(part));
    }

    /// <summary>Lines that tell of an exception inside a message, coroutine or Invoke.</summary>
    public string[] Errors()
    {
        lock (Log) return Log.Where(l => l.Contains("Exception")).ToArray();
    }

    /// <summary>The server stand-in on a free port of 127.0.0.1, started once, as GAME_HOSTS.</summary>
    public static string Hosts()
    {
        if (hosts == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => server::Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            Thread.Sleep(300);
            hosts = "time.example=127.0.0.1:" + port + ",scores.example=127.0.0.1:" + port;
        }
        return hosts;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        File.Delete(PrefsFile);
    }
}
