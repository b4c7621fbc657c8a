/*
 * Checks timers made by AlbenorTimer's factory methods, which combine a delta source, a time-up
 * policy and an interval policy and report through OnAlbenorTimerEvent. It also checks the divided
 * updater, which feeds listeners at high, medium and low rates, and the server clock in
 * AlbenorTime. Frames advance 0.1 s each, and the frame after StartTimer only registers the timer,
 * so counted time runs one frame behind the frame count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TimerTests
{
    /// <summary>
    /// Stores each event with its first parameter, the time left, or NaN when the event carries
    /// none.
    /// </summary>
    private class Recorder
    {
        public readonly List<AlbenorTimerEvent> events = new List<AlbenorTimerEvent>();
        public readonly List<float> left = new List<float>();

        public void Handle(AlbenorTimerEvent eventType, float[] paramArray)
        {
            events.Add(eventType);
            left.Add(paramArray.Length > 0 ? paramArray[0] : float.NaN);
        }

        public int Count(AlbenorTimerEvent eventType)
        {
            return events.FindAll(e => e == eventType).Count;
        }
    }

    /// <summary>
    /// The marker interface a listener implements picks its queue: IHFUpdateListener the high one,
    /// ILFUpdateListener the low one, and plain IUpdateListener the medium one.
    /// </summary>
    private class Listener : IUpdateListener
    {
        public readonly List<float> deltas = new List<float>();

        public void FrameUpdate(float deltaTime)
        {
            deltas.Add(deltaTime);
        }
    }

    private class HFListener : Listener, IHFUpdateListener
    {
    }

    private class LFListener : Listener, ILFUpdateListener
    {
    }

    [Fact]
    public void CountDownTimerRunsThroughItsEventsAsFramesPass()
    {
        Host.Start();
        AlbenorTimer timer = AlbenorTimer.GenerateCountDownTimer();
        Recorder recorder = new Recorder();
        timer.OnAlbenorTimerEvent += recorder.Handle;

        // One second in all, with an interval every 0.3 s.
        timer.StartTimer(1f, 0.3f);
        Host.Frames(12);

        // The first frame only registers the timer; ten frames of 0.1 s then count the second down.
        Assert.Equal(AlbenorTimerEvent.TimeStart, recorder.events[0]);
        Assert.Equal(1f, recorder.left[0]);
        Assert.Equal(9, recorder.Count(AlbenorTimerEvent.TimeUpdate));
        // Intervals fall at 0.3, 0.6 and 0.9 s of counting; the tenth tick ends the second with
        // TimeUp instead of an update, which leaves nine updates.
        Assert.Equal(3, recorder.Count(AlbenorTimerEvent.TimeInterval));
        Assert.Equal(AlbenorTimerEvent.TimeUp, recorder.events[recorder.events.Count - 1]);
        Assert.False(timer.IsCounting);
        // After the first counted tick, 0.9 s is left.
        Assert.Equal(0.9f, recorder.left[1], 3);
    }

    [Fact]
    public void PauseExtendAndStopShapeTheCount()
    {
        AlbenorTimer timer = AlbenorTimer.GenerateCountDownTimer();
        Recorder recorder = new Recorder();
        timer.OnAlbenorTimerEvent += recorder.Handle;
        timer.StartTimer(0.5f);
        Host.Frames(3);
        // The registering frame plus two ticks of 0.1 s leave 0.3 of the 0.5.
        Assert.Equal(0.3f, timer.LeftTime, 3);

        timer.Pause();
        Host.Frames(5);
        Assert.Equal(0.3f, timer.LeftTime, 3);
        // A second Pause resumes the timer.
        timer.Pause();
        timer.ExtendTime(1f);
        Host.Frames(2);
        // 1 s is added to the 0.3 left, and two ticks bring 1.3 down to 1.1.
        Assert.Equal(1.1f, timer.LeftTime, 3);
        // An extension of zero is refused.
        Assert.Throws<ArgumentOutOfRangeException>(() => timer.ExtendTime(0f));

        timer.StopTimer();
        Host.Frames(2);
        Assert.Equal(AlbenorTimerEvent.Stopped, recorder.events[recorder.events.Count - 1]);
        // Stopping early raises Stopped and never TimeUp.
        Assert.Equal(0, recorder.Count(AlbenorTimerEvent.TimeUp));
    }

    [Fact]
    public void ARealTimeTimerDoesNotCountItsPause()
    {
        Host.Start();
        // The delta source here is real time instead of game time.
        AlbenorTimer timer = AlbenorTimer.GenerateTimer(new RealtimeDelta(), new NormalTimeup(), new NormalTimerInterval());
        timer.StartTimer(1f);
        Host.Frames(3);
        float left = timer.LeftTime;
        timer.Pause();
        Host.Frames(10);
        timer.Pause();
        Host.Frames(1);
        timer.StopTimer();

        // Only the single frame after the resume counts; the ten paused frames do not.
        Assert.Equal(left - 0.1f, timer.LeftTime, 3);
    }

    [Fact]
    public void IntervalTimersFollowTheirPolicies()
    {
        AlbenorTimer endless = AlbenorTimer.GenerateInfinitIntervalTimer();
        Recorder endlessEvents = new Recorder();
        endless.OnAlbenorTimerEvent += endlessEvents.Handle;
        // A total of 0 with a 0.25 s interval, and this timer never times up.
        endless.StartTimer(0f, 0.25f);

        AlbenorTimer realtime = AlbenorTimer.GenerateTimer(new RealtimeDelta(), new NoneTimeup(), new HighAccurateTimerInterval());
        Recorder realtimeEvents = new Recorder();
        realtime.OnAlbenorTimerEvent += realtimeEvents.Handle;
        realtime.StartTimer(0f, 0.5f);

        float scale = Time.timeScale;
        // Game time stands still for these eleven frames, the first of which also registers both
        // timers.
        Time.timeScale = 0f;
        Host.Frames(11);
        Time.timeScale = scale;
        Host.Frames(10);
        endless.StopTimer();
        realtime.StopTimer();

        // Game time stands still while the scale is 0; real time does not. The real-time timer's
        // first delta also spans the frame that registered it.
        Assert.Equal(4, endlessEvents.Count(AlbenorTimerEvent.TimeInterval));
        Assert.Equal(0, endlessEvents.Count(AlbenorTimerEvent.TimeUp));
        // The real-time timer counts all 21 frames, 2.1 s, which holds four 0.5 s intervals.
        Assert.Equal(4, realtimeEvents.Count(AlbenorTimerEvent.TimeInterval));
    }

    [Fact]
    public void UpdaterRunsEachQueueAtItsRate()
    {
        Host.Start();
        HFListener hf = new HFListener();
        Listener mf = new Listener();
        LFListener lf = new LFListener();
        SDevidedUpdater.AddUpdateListener(hf);
        SDevidedUpdater.AddUpdateListener(mf);
        SDevidedUpdater.AddUpdateListener(lf);
        Host.Frames(45);
        SDevidedUpdater.RemoveUpdateListener(hf);
        SDevidedUpdater.RemoveUpdateListener(mf);
        SDevidedUpdater.RemoveUpdateListener(lf);

        // Each queue takes a listener in after one pass of its own.
        Assert.Equal(44, hf.deltas.Count);
        Assert.Equal(8, mf.deltas.Count);
        Assert.Equal(2, lf.deltas.Count);
        Assert.Equal(0.1f, hf.deltas[0], 3);
        Assert.Equal(0.5f, mf.deltas[0], 3);
        Assert.Equal(1.5f, lf.deltas[0], 3);
    }

    [Fact]
    public void ClockFollowsTheServerTime()
    {
        AlbenorTime.SetServerTime(1500);
        // JavaTimeStampToDate reads milliseconds since the Unix epoch and returns local time.
        DateTime start = AlbenorTime.JavaTimeStampToDate(1500);
        Host.Frames(25);

        Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime().AddMilliseconds(1500), start);
        // 25 frames of 0.1 s move the server clock 2.5 s past the stamp it was set to.
        Assert.Equal(2.5, (AlbenorTime.ServerNow - start).TotalSeconds, 3);
        long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        // TimeStamp is in seconds and follows the machine's current UTC time, not the server time
        // set above.
        Assert.InRange(AlbenorTime.TimeStamp, now - 1, now + 2);
    }

    [Fact]
    public void ServerTimeInSummerIsTheLocalTimeOfItsInstant()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
        // On Unix, .NET takes the local zone from TZ, and the cache must be cleared for the change
        // to apply; the finally block restores both.
        TimeZoneInfo.ClearCachedData();
        try
        {
            AlbenorTime.SetServerTime(1719792000000);
            Host.Frames(1);
            // The expected value is the instant's wall-clock time under Berlin summer time, UTC+2,
            // not standard time.
            Assert.Equal(new DateTime(2024, 7, 1, 2, 0, 0), AlbenorTime.JavaTimeStampToDate(1719792000000));
            // One frame later the clock is 100 ms on, allowing 10 ms either way.
            Assert.Equal(new DateTime(2024, 7, 1, 2, 0, 0, 100), AlbenorTime.ServerNow, TimeSpan.FromMilliseconds(10));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
