using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A countdown on the wall clock, kept in PlayerPrefs under its key so it runs on across a
/// restart. A timer made with reset false picks up the schedule stored under its key: it is
/// active at once, and ScheduleTimer keeps that schedule until Invalidate. Live timers are ticked
/// every frame: OnUpdate while running, OnComplete once at the end.
/// </summary>
public class Timer
{
    private static readonly List<Timer> liveTimers = new List<Timer>();

    public Callback OnUpdate;
    public Callback OnComplete;
    public bool isActive;

    private readonly string key;
    private DateTime startTime;
    private DateTime endTime;

    public Timer(string key, bool reset = false)
    {
        this.key = key;
        string stored = PlayerPrefs.GetString(key, "");
        if (reset || stored.Length == 0)
        {
            PlayerPrefs.DeleteKey(key);
            return;
        }
        string[] ticks = stored.Split('|');
        startTime = new DateTime(long.Parse(ticks[0]), DateTimeKind.Utc);
        endTime = new DateTime(long.Parse(ticks[1]), DateTimeKind.Utc);
        Track();
    }

    public void ScheduleTimer(TimeSpan duration)
    {
        if (isActive)
        {
            return;
        }
        startTime = DateTime.UtcNow;
        endTime = startTime + duration;
        PlayerPrefs.SetString(key, startTime.Ticks + "|" + endTime.Ticks);
        Track();
    }

    /// <summary>
    /// Joins the live timers that the frame loop ticks.
    /// </summary>
    private void Track()
    {
        isActive = true;
        liveTimers.Add(this);
        Engine.FrameHooks -= TickAll;
        Engine.FrameHooks += TickAll;
    }

    public void Invalidate()
    {
        isActive = false;
        liveTimers.Remove(this);
        PlayerPrefs.DeleteKey(key);
    }

    public TimeSpan GetTimeLeft()
    {
        TimeSpan left = endTime - DateTime.UtcNow;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    /// <summary>
    /// The part of the duration that has passed, 0 up to 1.
    /// </summary>
    public float GetPercentage()
    {
        double total = (endTime - startTime).TotalSeconds;
        return total <= 0 ? 1f : Mathf.Clamp01(1f - (float)(GetTimeLeft().TotalSeconds / total));
    }

    private static void TickAll(float deltaTime)
    {
        foreach (Timer timer in liveTimers.ToArray())
        {
            timer.Tick();
        }
    }

    private void Tick()
    {
        if (!isActive)
        {
            return;
        }
        // A timer whose listener was destroyed with its scene stops with it.
        if (OwnerDestroyed(OnComplete) || OwnerDestroyed(OnUpdate))
        {
            isActive = false;
            liveTimers.Remove(this);
            return;
        }
        if (DateTime.UtcNow < endTime)
        {
            OnUpdate?.Invoke();
            return;
        }
        Invalidate();
        OnUpdate?.Invoke();
        OnComplete?.Invoke();
    }

    private static bool OwnerDestroyed(Callback callback)
    {
        return callback != null && callback.Target is UnityEngine.Object owner && owner == null;
    }
}
