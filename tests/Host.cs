using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part, as example/ does it: EntryObject with the start, and frames run one by one.
/// </summary>
internal static class Host
{
    public delegate bool Condition();

    /// <summary>
    /// The tests' persistent-data folder, a fresh one removed when they end.
    /// </summary>
    public static readonly string PersistentDataPath = Path.Combine(Path.GetTempPath(), "albenor-tests-" + Guid.NewGuid().ToString("N"));

    static Host()
    {
        Environment.SetEnvironmentVariable(Application.PersistentDataPathSetting, PersistentDataPath);
        AppDomain.CurrentDomain.ProcessExit += delegate
        {
            if (Directory.Exists(PersistentDataPath))
            {
                Directory.Delete(PersistentDataPath, true);
            }
        };
    }

    public static GameObject Start()
    {
        GameObject entry = GameObject.Find("EntryObject");
        if (entry == null)
        {
            entry = new GameObject("EntryObject");
        }
        if (entry.GetComponent<AlbenorEntry>() == null)
        {
            entry.AddComponent<AlbenorEntry>();
        }
        return entry;
    }

    public static void Frames(int count, float seconds = 0.1f)
    {
        Start();
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame(seconds);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds, for five seconds at most.
    /// </summary>
    public static void RunUntil(Condition done)
    {
        Start();
        DateTime end = DateTime.Now.AddSeconds(5);
        while (!done())
        {
            Assert.True(DateTime.Now < end, "Timed out");
            EngineHost.RunFrame(0.1f);
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// A port on 127.0.0.1 that nothing listens on at the moment.
    /// </summary>
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
