/*
 * Formats a count of seconds as hh:mm:ss, or as a short calendar date when it is more than 73
 * whole hours away.
 */
using UnityEngine;
using System;

public static class IntExtensions
{

	public static string ToTimeLeft(this int secondsLeft)
    {
        int hours = secondsLeft / 3600;

        // 74 hours or more, that is 266400 seconds and up, switches to the local date of now plus
        // the remaining time.
        if (hours > 73)
        {
            DateTime t = DateTime.Now;
            t = t.AddSeconds(secondsLeft);
            return t.ToShortDateString();
        }
        else
        {
            secondsLeft -= hours * 3600;
            int minutes = secondsLeft / 60;
            secondsLeft -= minutes * 60;

            // 3725 seconds gives 1 hour, 2 minutes and 5 seconds, and prints 01:02:05.
            return hours.TwoDigit() + ":" + minutes.TwoDigit() + ":" + secondsLeft.TwoDigit();
        }
    }

    public static string TwoDigit(this int i)
    {
        if (i <= 9)
        {
            return "0" + i;
        }

        return i.ToString();
    }

}
