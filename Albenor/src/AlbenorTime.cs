/*
 * Static time helpers: Unix epoch conversions, and a server clock that anchors a server timestamp
 * to Time.realtimeSinceStartup and advances it by elapsed real time.
 */
using System;
using UnityEngine;

public class AlbenorTime
{
    private static DateTime serverDataTime;
    private static float _serverTime;

    private static DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);

    public static DateTime JavaTimeStampToDate(long timeStamp)
    {
        // The stamp is in milliseconds, and one millisecond is 10,000 ticks, so 1500 gives 1.5
        // seconds after the epoch.
        TimeSpan toNow = new TimeSpan(timeStamp * 10000);
        DateTime dtResult = dtStart.Add(toNow).ToLocalTime();
        return dtResult;
    }

    public static DateTime Now
    {
        get
        {
            return DateTime.Now;
        }
    }

    public static string TimeStampString
    {
        get
        {
            return TimeStamp.ToString();
        }
    }

    public static long TimeStamp
    {
        get
        {
            // This stamp is in seconds since the epoch, rounded to a whole number, unlike the
            // milliseconds that JavaTimeStampToDate takes.
            return Convert.ToInt64((DateTime.UtcNow - dtStart).TotalSeconds);
        }
    }

    public static void SetServerTime(long serverTime)
    {
        serverDataTime = JavaTimeStampToDate(serverTime);
        _serverTime = Time.realtimeSinceStartup;
    }

    public static DateTime ServerNow
    {
        get
        {
            // Real seconds since SetServerTime, times 10,000,000 ticks per second.
            var _interval = (Time.realtimeSinceStartup - _serverTime) * 10000000;
            return serverDataTime.Add(new TimeSpan((long)_interval));
        }
    }
}
