using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part, as example/ does it: EntryObject with the start, and frames run one by one.
/// </summary>
internal static class Host
{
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
}
