/*
 * Checks the voice wrapper GV as it joins, switches and leaves team and anchor rooms, recording
 * each anchor-join callback as "isOpenVoice,roomType,status". GV is a singleton shared by all
 * tests, so the constructor steps a frame, quits any room and steps again before subscribing.
 * Dispose restores the shared room type, role and pause state. Join results arrive a frame after
 * the call, which is why tests step Host.Frames before checking GetbHaveJoin or the engine's room,
 * mic and speaker state.
 */
using System;
using System.Collections.Generic;
using gcloud_voice;
using UnityEngine;
using Xunit;

public class GVTests : IDisposable
{
    private readonly GV _gv = GV.GetInstance();
    private readonly List<string> _events = new List<string>();

    public GVTests()
    {
        // What an earlier test left due arrives, and a room it left joined is quit.
        Host.Frames(1);
        _gv.QuitRoom();
        Host.Frames(1);
        // Subscribing last keeps the clean-up quit out of _events.
        _gv.OnAnchorJoneEvent += OnAnchor;
    }

    public void Dispose()
    {
        _gv.OnAnchorJoneEvent -= OnAnchor;
        // Room type and role live on a shared singleton that tests change, so both go back to 1,
        // and the engine is unpaused even when a test fails midway.
        GVoiceShareData.GetInstance().roomType = 1;
        GVoiceShareData.GetInstance().role = 1;
        EngineHost.ApplicationPause(false);
    }

    private void OnAnchor(int isOpenVoice, int roomType, int status)
    {
        _events.Add(isOpenVoice + "," + roomType + "," + status);
    }

    private GCloudVoice Engine
    {
        // The engine GV holds, read as GCloudVoice, so tests can inspect its room, role, mic and
        // speaker state.
        get { return (GCloudVoice)_gv.m_voiceengine; }
    }

    private void Join(int isMic, int roomType)
    {
        // Every join uses room "1200"; only isMic and roomType vary.
        _gv.initVoice("app", "key", "player", isMic, "1200", roomType);
    }

    [Fact]
    public void JoinsATeamRoomAndLeavesIt()
    {
        // A team room reports room type 0: joining gives "1,0,1" and quitting gives "1,0,0".
        // Quitting clears the room, mic and speaker at once, but GetbHaveJoin turns false only a
        // frame later.
        Join(1, GV._TEAM);
        Assert.False(_gv.GetbHaveJoin());
        Host.Frames(1);
        Assert.True(_gv.GetbHaveJoin());
        Assert.True(Engine.IsTeamRoom);
        Assert.True(Engine.IsMicOpen);
        Assert.True(Engine.IsSpeakerOpen);

        _gv.QuitRoom();
        Assert.Null(Engine.RoomName);
        Assert.False(Engine.IsMicOpen);
        Assert.False(Engine.IsSpeakerOpen);
        Host.Frames(1);
        Assert.False(_gv.GetbHaveJoin());
        Assert.Equal(new List<string> { "1,0,1", "1,0,0" }, _events);
    }

    [Fact]
    public void TheQuitReportsTheTypeOfTheRoomLeft()
    {
        Join(1, GV._TEAM);
        Host.Frames(1);
        _gv.QuitRoom();
        Host.Frames(1);
        Join(1, GV._ANCHOR);
        Host.Frames(1);
        _gv.QuitRoom();
        Host.Frames(1);

        // The anchor room reports type 1 in both its join and its quit.
        Assert.Equal(new List<string> { "1,0,1", "1,0,0", "1,1,1", "1,1,0" }, _events);
    }

    [Fact]
    public void SwitchingRoomsLeavesTheOldRoomForTheNewOne()
    {
        // The first join is as audience (isMic 0) in nation-9. Joining anchor-3 from there yields
        // a quit event between the two joins, and leaves the engine in anchor-3 as ANCHOR.
        _gv.initVoice("app", "key", "player", 0, "nation-9", GV._ANCHOR);
        Host.Frames(1);
        _gv.initVoice("app", "key", "player", 1, "anchor-3", GV._ANCHOR);
        Host.Frames(1);

        Assert.Equal("anchor-3", Engine.RoomName);
        Assert.Equal(GCloudVoiceRole.ANCHOR, Engine.Role);
        Assert.Equal(new List<string> { "1,1,1", "1,1,0", "1,1,1" }, _events);
        _gv.QuitRoom();
        Assert.Null(Engine.RoomName);
    }

    [Fact]
    public void JoinsANationalRoomAsAnchorThenAsAudience()
    {
        Join(1, GV._ANCHOR);
        Host.Frames(1);
        Assert.False(Engine.IsTeamRoom);
        Assert.Equal(GCloudVoiceRole.ANCHOR, Engine.Role);
        Assert.True(Engine.IsMicOpen);

        // The joined room is quit first; an audience hears but does not speak.
        Join(0, GV._ANCHOR);
        Host.Frames(1);
        Assert.True(_gv.GetbHaveJoin());
        Assert.Equal(GCloudVoiceRole.AUDIENCE, Engine.Role);
        Assert.False(Engine.IsMicOpen);
        Assert.True(Engine.IsSpeakerOpen);
        // Three events: the first join, the quit of that room and the second join.
        Assert.Equal(3, _events.Count);
        Assert.Equal("1,1,1", _events[2]);
    }

    [Fact]
    public void AJoinAnsweredAlreadyInARoomQuitsAndJoinsAgain()
    {
        Join(1, GV._TEAM);
        // The first join has not completed, so GV does not know it is in the room.
        Join(1, GV._TEAM);
        // Only the second call reports straight away, as "0,0,1". A frame later there are four
        // events, and the last is a completed join.
        Assert.Equal(new List<string> { "0,0,1" }, _events);

        Host.Frames(1);
        Assert.True(_gv.GetbHaveJoin());
        Assert.Equal("1200", Engine.RoomName);
        Assert.True(Engine.IsMicOpen);
        Assert.Equal(4, _events.Count);
        Assert.Equal("1,0,1", _events[3]);
    }

    /// <summary>
    /// Answers JoinTeamRoom with 8193 until its 50th call and QuitRoom with 0, counting each join
    /// attempt.
    /// </summary>
    private class BusyEngine : GCloudVoice
    {
        public int joins;

        public override int JoinTeamRoom(string roomName, int msTimeout)
        {
            joins++;
            return joins < 50 ? 8193 : 0;
        }

        public override int QuitRoom(string roomName, int msTimeout)
        {
            return 0;
        }
    }

    [Fact]
    public void AJoinStillAnsweredAlreadyInARoomIsRetriedOnce()
    {
        IGCloudVoice engine = _gv.m_voiceengine;
        BusyEngine busy = new BusyEngine();
        _gv.m_voiceengine = busy;
        try
        {
            // The finally block puts the real engine back even if OpenTeamRoom throws. The test
            // expects exactly two join attempts and two events.
            _gv.OpenTeamRoom();
        }
        finally
        {
            _gv.m_voiceengine = engine;
        }

        Assert.Equal(2, busy.joins);
        Assert.Equal(2, _events.Count);
    }

    [Fact]
    public void MicAndSpeakerButtonsFollowTheSharedRoomTypeAndRole()
    {
        Join(1, GV._TEAM);
        Host.Frames(1);
        // MicOpenCount shows whether a button call opened the mic.
        int opens = Engine.MicOpenCount;
        GVoiceShareData share = GVoiceShareData.GetInstance();

        // In an anchor room, role 2 leaves an open mic as it is.
        share.roomType = GV._ANCHOR;
        share.role = 2;
        _gv.CloseMicBtn_Click();
        Assert.Equal(opens, Engine.MicOpenCount);

        // Otherwise the close button closes the mic, and the open button opens it again.
        share.role = 1;
        _gv.CloseMicBtn_Click();
        Assert.False(Engine.IsMicOpen);
        _gv.CloseMicBtn_Click();
        Assert.False(Engine.IsMicOpen);
        Assert.Equal(opens, Engine.MicOpenCount);
        _gv.OpenMicBtn_Click();
        Assert.True(Engine.IsMicOpen);

        _gv.CloseSpeak();
        Assert.False(Engine.IsSpeakerOpen);
        _gv.OpenSpeak(true);
        Assert.True(Engine.IsSpeakerOpen);
    }

    [Fact]
    public void ApplicationPauseHoldsTheVoiceEngineUntilResumed()
    {
        Join(1, GV._TEAM);
        EngineHost.ApplicationPause(true);
        // While the application is paused, two frames pass without the join completing; one frame
        // after resuming, it has.
        Host.Frames(2);
        Assert.False(_gv.GetbHaveJoin());

        EngineHost.ApplicationPause(false);
        Host.Frames(1);
        Assert.True(_gv.GetbHaveJoin());
    }
}
