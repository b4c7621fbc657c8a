/*
 * Exercises the pooled sound managers built on AudioManagerBase. Sounds play on child
 * CombatAudioPlayer components, and a finished clip hands its player back for reuse, so the pool
 * does not grow. Pause and mute pass down to the players, the play flag and an id of 0 block
 * playback, Release stops everything until Init runs again, and NPC sounds loop on their own
 * player. The helpers prepare a manager and count its children that report IsPlaying.
 */
using System;
using UnityEngine;
using Xunit;

public class AudioTests
{
    /// <summary>
    /// The manager from the start, ready to play, once the sounds of earlier tests have ended.
    /// </summary>
    internal static T Ready<T>(T manager) where T : AudioManagerBase
    {
        // Six frames give clips left playing by an earlier test time to end, so the playing counts
        // start from zero.
        Host.Frames(6);
        manager.Init();
        manager.PlayAudioFlag = true;
        return manager;
    }

    internal static CombatAudioPlayer[] Players(MonoBehaviour manager)
    {
        return manager.GetComponentsInChildren<CombatAudioPlayer>();
    }

    internal static int Playing(MonoBehaviour manager)
    {
        return Array.FindAll(Players(manager), p => p.IsPlaying).Length;
    }

    [Fact]
    public void CombatSoundsPlayOnPooledPlayersThatGoBackToThePoolWhenTheirClipEnds()
    {
        Host.Frames(1);
        CombatAudioManager manager = Ready(CombatAudioManager.GetInstance());
        // With fewer than two players, the pool is expected to grow to exactly two when two sounds
        // play together; with more, its size must stay unchanged.
        int pooled = Math.Max(Players(manager).Length, 2);
        manager.volume = 0.5f;

        manager.Play(1001);
        manager.Play(1001);
        Host.RunUntil(delegate { return Playing(manager) == 2; });
        CombatAudioPlayer player = Array.Find(Players(manager), p => p.IsPlaying);
        Assert.Equal("1001", player.source.clip.name);
        // The manager's volume of 0.5 is copied onto the player that plays the sound.
        Assert.Equal(0.5f, player.volume);
        Assert.Equal(pooled, Players(manager).Length);

        // Six frames let both clips end, so their players return to the pool and serve the next
        // two plays instead of new players being made.
        Host.Frames(6);
        Assert.Equal(0, Playing(manager));
        manager.Play(1001);
        manager.Play(1001);
        Assert.Equal(2, Playing(manager));
        Assert.Equal(pooled, Players(manager).Length);
    }

    [Fact]
    public void APausedSoundEndsAfterItResumesAndNothingPlaysWithoutTheFlagOrForNoId()
    {
        Host.Frames(1);
        CombatAudioManager manager = Ready(CombatAudioManager.GetInstance());
        manager.Play(1001);
        Host.RunUntil(delegate { return Playing(manager) == 1; });
        CombatAudioPlayer player = Array.Find(Players(manager), p => p.IsPlaying);
        manager.Mute = true;
        Assert.True(player.Mute);
        manager.Pause = true;
        // While paused, IsPlaying is false although the clip has not ended; resuming brings it
        // back, and the clip then ends within six more frames.
        Host.Frames(10);
        Assert.False(player.IsPlaying);
        manager.Pause = false;
        Assert.True(player.IsPlaying);
        Host.Frames(6);
        Assert.False(player.IsPlaying);
        manager.Mute = false;

        manager.PlayAudioFlag = false;
        manager.Play(1001);
        manager.PlayAudioFlag = true;
        // Neither a play with the flag off nor an id of 0 starts a player.
        manager.Play(0);
        Assert.Equal(0, Playing(manager));
        manager.Play(1001);
        Assert.Equal(1, Playing(manager));
    }

    [Fact]
    public void StopHaltsAPlayerAndAReleasedManagerPlaysNothingUntilItIsInitAgain()
    {
        Host.Frames(1);
        StoryAudioManager manager = Ready(StoryAudioManager.GetInstance());
        manager.Play(1001);
        manager.Play(1001);
        Host.RunUntil(delegate { return Playing(manager) == 2; });

        CombatAudioPlayer player = Array.Find(Players(manager), p => p.IsPlaying);
        bool stopped = false;
        player.OnPlayStopped += delegate { stopped = true; };
        // Stop raises OnPlayStopped before it returns and halts the AudioSource.
        player.Stop();
        Assert.True(stopped);
        Assert.False(player.source.isPlaying);

        manager.Release();
        Assert.Equal(0, Playing(manager));
        manager.Play(1001);
        Assert.Equal(0, Playing(manager));
        manager.Init();
        manager.Play(1001);
        Host.RunUntil(delegate { return Playing(manager) == 1; });
    }

    [Fact]
    public void NpcSoundsLoopOnTheirOwnPlayerUntilStopped()
    {
        Host.Frames(1);
        CombatAudioManager manager = Ready(CombatAudioManager.GetInstance());
        manager.PlayNPCSound(1001, true);
        Host.RunUntil(delegate { return Playing(manager) == 1; });
        CombatAudioPlayer npc = Array.Find(Players(manager), p => p.IsPlaying);
        Host.Frames(10);
        Assert.True(npc.IsPlaying);

        manager.StopNpcSound();
        Assert.False(npc.IsPlaying);
        // Called without the loop argument, the sound reuses the same player and ends with its
        // clip.
        manager.PlayNPCSound(1001);
        Assert.True(npc.IsPlaying);
        Host.Frames(6);
        Assert.False(npc.IsPlaying);
    }

    [Fact]
    public void UISoundsPlayOnPooledPlayersAndAFailedLoadGivesThePlayerBack()
    {
        Host.Frames(7);
        UIFuncAudioManager manager = UIFuncAudioManager.GetInstance();
        manager.Init();
        manager.PlayAudioFlag = true;
        manager.Play(1001);
        Host.RunUntil(delegate { return Playing(manager) == 1; });
        int pooled = Players(manager).Length;
        Assert.Equal("UIAudioPlayer", Array.Find(Players(manager), p => p.IsPlaying).name);

        Host.Frames(6);
        // Id 0 fails to load; the next play leaving the pool size unchanged shows that the player
        // it took was given back.
        manager.Play(0);
        Host.Frames(3);
        manager.Play(1001);
        Assert.Equal(1, Playing(manager));
        Assert.Equal(pooled, Players(manager).Length);
    }
}
