using System;
using UnityEngine;

/// <summary>
/// The host: creates EntryObject with the start component, as the game's scene holds it, and runs
/// frames of 1/30 s, as many as the first argument says (300 by default).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        GameObject entry = new GameObject("EntryObject");
        entry.AddComponent<AlbenorEntry>();
        for (int i = 0; i < frames; i++)
        {
            EngineHost.RunFrame(1f / 30f);
        }
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F2") + " s of game time.");
    }
}
