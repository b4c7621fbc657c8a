/*
 * Event-raising timer driven by SDevidedUpdater, which updates it on every call as a
 * high-frequency listener. Each frame a delta policy turns the update delta into elapsed time. A
 * timeup handler subtracts that time from what remains, and an update handler decides whether an
 * interval has passed. StartTimer resets all three and registers the timer, and time-up or
 * StopTimer unregisters it.
 */
using System;
using UnityEngine;

/// <summary>
///  Time delta calculation policy
/// </summary>
public class DefaultTimerDelta : ITimerDeltaPolicy
{
    public void OnTimerStart() { }

    public float CalcuDelta(float updaterDelta)
    {
        return updaterDelta;
    }
}
/// <summary>
/// Real time delta calculation
/// Could be used when the game is paused while real time counting
/// </summary>
public class RealtimeDelta : ITimerDeltaPolicy
{
    private float _lastRealTime;

    public void OnTimerStart()
    {
        _lastRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Ignores the updater delta and returns real time since the previous call or OnTimerStart, so
    /// it keeps counting while Time.timeScale is zero.
    /// </summary>
    public float CalcuDelta(float updaterDelta)
    {
        var temp = Time.realtimeSinceStartup - _lastRealTime;
        _lastRealTime = Time.realtimeSinceStartup;
        return temp;
    }
}
/// <summary>
/// A albenorFramework dependency class.
/// Measures time based on SDevidedUpdater
/// </summary>
public class AlbenorTimer : IHFUpdateListener
{
	private ITimerDeltaPolicy mDeltaPolicy;
	private ITimerTimeupHandler mTimeupHandler;
	private ITimerUpdateHandler mUpdateHandler;

    private bool counting;
    private bool paused;

    /// <summary>
    /// One array is reused for every TimeUpdate and TimeInterval payload, so listeners get the same
    /// instance each frame and should copy the value rather than keep the array.
    /// </summary>
    private float[] LeftTimeArray = new float[1];

    public event TimerEvent OnAlbenorTimerEvent;
    #region Private Methods

    private AlbenorTimer()
    { }

    #endregion

    #region Construction Methods

    public static AlbenorTimer GenerateCountDownTimer()
    {
		return GenerateTimer(new DefaultTimerDelta(), new NormalTimeup(), new NormalTimerInterval());
    }

    public static AlbenorTimer GenerateInfinitIntervalTimer()
    {
		// NoneTimeup never reports time-up, so this timer runs until StopTimer and its LeftTime
		// stays 0.
		return GenerateTimer(new DefaultTimerDelta(), new NoneTimeup(), new NormalTimerInterval());
    }

	public static AlbenorTimer GenerateTimer(ITimerDeltaPolicy deltaPolicy, ITimerTimeupHandler timeupHandler, ITimerUpdateHandler updateHandler)
	{
		var timer = new AlbenorTimer();
		timer.mDeltaPolicy = deltaPolicy;
		timer.mTimeupHandler = timeupHandler;
		timer.mUpdateHandler = updateHandler;
		return timer;
	}

    #endregion

    #region Public Methods

    protected void InvokeEvent(AlbenorTimerEvent eventType, params float[] paramArray){
        if (OnAlbenorTimerEvent != null)
        {
            OnAlbenorTimerEvent(eventType, paramArray);
        }
    }

    public float LeftTime { get { return mTimeupHandler.LeftTime; } }

    /// <summary>
    /// With the default interval of 0, NormalTimerInterval triggers on every frame whose delta is
    /// non-negative. TimeStart is raised before the timer is registered with the updater.
    /// </summary>
    public void StartTimer(float duration = 0, float interval = 0)
    {
		mDeltaPolicy.OnTimerStart();
		mTimeupHandler.Setup(duration);
		mUpdateHandler.Setup(interval);
        paused = false;
		counting = true;
		InvokeEvent(AlbenorTimerEvent.TimeStart, mTimeupHandler.LeftTime);
		SDevidedUpdater.AddUpdateListener(this);
    }
    /// <summary>
    /// Unregisters before raising TimeUp, so a handler may call StartTimer and be registered again.
    /// </summary>
    public void OnTimeUp(){
        counting = false;
        SDevidedUpdater.RemoveUpdateListener(this);
        InvokeEvent(AlbenorTimerEvent.TimeUp);
    }

    public void StopTimer()
    {
        counting = false;
        SDevidedUpdater.RemoveUpdateListener(this);
        InvokeEvent(AlbenorTimerEvent.Stopped);
    }

    public bool IsCounting { get { return counting; } }

    public bool IsPaused { get { return paused; } }

    /// <summary>
    /// Toggles, so a second call resumes. A resume starts the delta policy again, so the paused
    /// time is not counted.
    /// </summary>
    public void Pause()
    {
        // While paused the timer stays registered, but FrameUpdate skips all work.
        paused = !paused;
        if (!paused)
        {
            mDeltaPolicy.OnTimerStart();
        }
    }
    

	public void ExtendTime(float extention)
	{
		mTimeupHandler.Extend(extention);
	}

    #endregion

    #region IHFUpdateListener Members

    /// <summary>
    /// When time runs out, only TimeUp is raised for that frame. Otherwise TimeUpdate is raised
    /// every frame, plus TimeInterval on frames where the update handler triggers, both carrying
    /// the time left.
    /// </summary>
    public virtual void FrameUpdate(float deltaTime)
    {
        if (!paused && counting)
        {
			var delta = mDeltaPolicy.CalcuDelta(deltaTime);

			if (mTimeupHandler.IsTimeup(delta))
            {
                OnTimeUp();
            }
            else
            {
                LeftTimeArray[0] = LeftTime;
				InvokeEvent(AlbenorTimerEvent.TimeUpdate, LeftTimeArray);

				if (mUpdateHandler.IsTriggered(delta))
				{
                    InvokeEvent(AlbenorTimerEvent.TimeInterval, LeftTimeArray);
				}
            }
        }
    }

    #endregion
}

/// <summary>
/// A normal countdown time measurement in seconds
/// </summary>
public class NormalTimeup : ITimerTimeupHandler
{
    private float _left;
    public float LeftTime { get { return _left; } }

    public void Setup(float duration)
    {
        // A non-positive duration is logged but still stored, so the first IsTimeup call reports
        // time-up.
        if (duration <= 0)
            Debug.LogError("duration time is error" + duration);
        _left = duration;
    }

	public void Extend(float extention)
	{
		if (extention <= 0)
			throw new ArgumentOutOfRangeException();
		_left += extention;
	}

	public bool IsTimeup(float delta)
	{
		// Example: with 2 s left, a 0.5 s delta leaves 1.5 and returns false; reaching exactly 0
		// counts as time-up.
		_left -= delta;
		return _left <= 0;
	}
}

public class NoneTimeup : ITimerTimeupHandler {
    public float LeftTime
    {
        get { return 0; }
    }

    public void Setup(float duration) { }

    public void Extend(float extention){ }

    public bool IsTimeup(float delta)
    {
        return false;
    }
}

/// <summary>
/// A normal interval delegate accumulated in seconds 
/// </summary>
public class NormalTimerInterval:ITimerUpdateHandler
{
	private float _interval;
	private float _passed;

	#region ITimerUpdateHandler implementation
	public void Setup(float interval)
	{
		_interval = interval;
		_passed = 0;
	}

	public bool IsTriggered(float delta)
	{
		// The excess carries over. With interval 1 and deltas of 0.4, the sum reaches 1.2 on the
		// third call, which returns true and keeps 0.2. A call triggers at most once, even if
		// delta covers several intervals.
		_passed += delta;

		if (_passed >= _interval)
		{
			_passed -= _interval;
			return true;
		}
		return false;
	}
	#endregion
}

//time measurement in 1/10 second
public class HighAccurateTimerInterval : ITimerUpdateHandler
{
    private float _interval;
    private float _passed;

    #region ITimerUpdateHandler implementation
    public void Setup(float interval)
    {
        // Interval and delta are both scaled by 10, so the count is kept in tenths of a second.
        _interval = interval * 10;
        _passed = 0;
    }

    public bool IsTriggered(float delta)
    {
        _passed += delta * 10;

        if (_passed >= _interval)
        {
            _passed -= _interval;
            return true;
        }
        return false;
    }
    #endregion
}
