/*
 * Starts the host and checks that the divided updater calls a high-rate listener on its frames,
 * that the game configer sits on the entry object Host.Start returns, and how the configer builds
 * and bumps its version strings.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    private class CountingListener : IHFUpdateListener
    {
        public int calls;

        public void FrameUpdate(float deltaTime)
        {
            calls++;
        }
    }

    [Fact]
    public void StartDrivesTheUpdaterAndHoldsTheConfiger()
    {
        GameObject entry = Host.Start();
        CountingListener listener = new CountingListener();
        SDevidedUpdater.AddUpdateListener(listener);
        Host.Frames(4);
        SDevidedUpdater.RemoveUpdateListener(listener);

        // Adds take effect after the first pass, so four frames give three updates.
        Assert.Equal(3, listener.calls);
        AlbenorGameConfiger configer = AlbenorGameConfiger.GetInstance();
        Assert.Same(entry, configer.gameObject);

        // With five parts, VersionString joins them all and PublishVersionString takes the first
        // three; OnBuild raises the fourth, 45 to 46, and sets the fifth to 0.
        configer.UpdateVersion(new int[] { 1, 2, 3, 45, 6 });
        Assert.Equal("1.2.3.45.6", configer.VersionString);
        Assert.Equal("1.2.3", configer.PublishVersionString);
        configer.OnBuild();
        Assert.Equal("1.2.3.46.0", configer.VersionString);
    }
}
