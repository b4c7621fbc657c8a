/*
 * Checks the background music manager through its one AudioSource. A track fades in and loops, and
 * a cross-fade lets the old clip fade out before the new clip starts quiet and rises to full
 * volume. A load that fails resets CurBgm but keeps the old clip playing. A fade to zero stops
 * playback, and clearing the play flag holds the music until the flag is set again.
 */
using UnityEngine;
using Xunit;

public class AudioBgmTests
{
    [Fact]
    public void MusicFadesInLoopingAndCrossFadesToTheNextTrack()
    {
        Host.Frames(1);
        SimpleBgmManager bgm = SimpleBgmManager.GetInstance();
        AudioSource source = bgm.source;
        bgm.PlayBgmFlag = true;
        bgm.PlayBgm(2001);
        Host.RunUntil(delegate { return source.isPlaying && source.clip.name == "2001"; });
        Assert.True(source.loop);
        Assert.True(source.volume < 0.5f);
        Host.RunUntil(delegate { return source.volume == 1f; });

        // Five frames in, the old clip is still the one playing at reduced volume, so the swap to
        // the new clip comes only after the fade-out.
        bgm.CrossFade(2002);
        Host.Frames(5);
        Assert.Equal("2001", source.clip.name);
        Assert.True(source.isPlaying && source.volume < 1f);
        Host.RunUntil(delegate { return source.clip.name == "2002"; });
        Assert.True(source.isPlaying && source.volume < 0.5f);
        Host.RunUntil(delegate { return source.volume == 1f; });
        Assert.Equal(2002, bgm.CurBgm);
    }

    [Fact]
    public void AFailedLoadKeepsTheTrackAFadeToSilenceStopsItAndTheFlagHoldsTheMusic()
    {
        Host.Frames(1);
        SimpleBgmManager bgm = SimpleBgmManager.GetInstance();
        AudioSource source = bgm.source;
        bgm.PlayBgmFlag = true;
        bgm.PlayBgm(2002);
        Host.RunUntil(delegate { return source.isPlaying && source.volume == 1f && source.clip.name == "2002"; });

        // No clip loads for this id: CurBgm drops to 0 while 2002 keeps playing.
        bgm.PlayBgm(9999);
        Host.RunUntil(delegate { return bgm.CurBgm == 0; });
        Assert.True(source.isPlaying);
        Assert.Equal("2002", source.clip.name);

        bgm.FadeTo(0f);
        Host.RunUntil(delegate { return !source.isPlaying; });
        Assert.Equal(0f, source.volume);

        bgm.PlayBgmFlag = false;
        bgm.PlayBgm(2002);
        Host.Frames(3);
        Assert.False(source.isPlaying);
        bgm.PlayBgmFlag = true;
        Assert.True(source.isPlaying);
    }
}
