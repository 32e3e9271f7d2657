/*
 * Extension returning the span from tick count last until DateTime.Now.
 */
using System;
using UnityEngine;

public static class GameTimer
{
    public static TimeSpan Timer(this TimeSpan ts,long last)
    {
        long l = DateTime.Now.Ticks;
        return new TimeSpan(l - last);
    }
}
