/*
 * Local-clock helpers: the current time, a time built from ticks, and the whole seconds left until
 * the end of today.
 */
using System;

public class DateTimeHelper
{
    public static int TimeEndOfDay()
    {
        var now = GetTimeNow();
        DateTime date = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59, 999);
        // The fraction is truncated, so at 23:00:00 the gap is 3599.999 seconds and the result is
        // 3599.
        return (int)(date - now).TotalSeconds;
    }

    public static DateTime GetTimeNow()
    {
		return DateTime.Now;
    }
	
	public static DateTime GetTimeNow(long ticks)
    {
		return new DateTime(ticks);
    }
}
