/*
 * Static time utilities. They give the current time as Unix seconds or as a DateTime, and a debug
 * flag moves both a week ahead. ServerTime estimates server time from one sample by adding the
 * device seconds elapsed since that sample. Duration formatters clamp negative input to zero and
 * switch to whole days above 72 hours. Some methods read local time and others UTC, so their
 * results differ by the time zone offset.
 */
#region using

using System;
using System.Collections.Generic;
using Facebook.Unity;
using Utils.LocaleData;

#endregion

// ReSharper disable once CheckNamespace
public static class TimeHelper
{
	/// <summary>
	/// Both values are written together by the ServerTime setter. Until that happens both are 0, so
	/// ServerTime equals NowTotalSeconds.
	/// </summary>
	private static long serverTime, deviceSecondsWhenSampled;

	public const long MINUTE_IN_S = 60;
	public const long HOUR_IN_S = 3600;

	public static long BalancerServerTime;
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long NowTicks()
	{
		return Now().Ticks;
	}

	public static long NowTotalSeconds()
	{
		long correction = 0;
		if (GameStateMachine.DEBUG_FastTimeFlow)
		{
			// Adds 604800 seconds (7 days), the same shift Now() applies as a TimeSpan.
			correction += 3600 * 24*7;
		}
		// Based on UtcNow, so the result is true Unix seconds regardless of the device time zone.
		return (long) (DateTime.UtcNow - UnixEpoch).TotalSeconds + correction;

	}
	
	public static long NowLocalTotalSeconds()
	{
		// Uses local Now(), so the result is local wall-clock seconds. It exceeds NowTotalSeconds
		// by the UTC offset, for example by 10800 at UTC+3.
		return ToUnixTime(Now());

	}

	public static long ToUnixTime(DateTime time)
	{
		// DateTime subtraction ignores Kind, so a local time yields local-clock seconds, not
		// UTC-based Unix seconds.
		return (long)(time.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
	}

	public static long TotalSeconds(this DateTime date)
	{
		// Counts seconds from DateTime.MinValue (year 1), not from 1970. IsPeriodExpired compares
		// in this scale.
		return (long) date.Subtract(DateTime.MinValue).TotalSeconds;
	}
	
	public static long TotalSecondsUnix(DateTime date)
	{
		return (long) date.Subtract(UnixEpoch).TotalSeconds;
	}

	public static long TimeZoneOffsetMinutes()
	{
		// UtcNow minus Now gives the negated UTC offset, for example -180 at UTC+3 and 300 at
		// UTC-5.
		return (long)(DateTime.UtcNow - DateTime.Now).TotalMinutes;
	}

	public static DateTime Now()
	{
		TimeSpan correction = TimeSpan.Zero;
		if (GameStateMachine.DEBUG_FastTimeFlow)
		{
			correction += TimeSpan.FromDays(7);
		}
		return DateTime.Now + correction;
	}

	public static DateTime Next()
	{
		return Today().AddDays(1);
	}

	public static DateTime Today()
	{
		return DateTime.Today;
	}

	public static long NowTotalSecondsUnix()
	{
		return (long)Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
	}

	public static long ServerTime
	{
		// Example: set to 1000 while the device reads 5000; 30 seconds later the device reads
		// 5030, so this returns 1000 + 5030 - 5000 = 1030.
		get { return serverTime + NowTotalSeconds() - deviceSecondsWhenSampled; }
		set
		{
			serverTime = value;
			deviceSecondsWhenSampled = NowTotalSeconds();
		}
	}

	public static long ServerTimeMS
	{
		get { return ServerTime * 1000; }
	}

	public const int SECOND_IN_MS = 1000;
	public const int DAY_IN_S = 60 * 60 * 24;
	public const long DAY_IN_MS = DAY_IN_S * SECOND_IN_MS;

	/// <summary>
	/// TimeSpan.Seconds is only the seconds component, 0 to 59, so ticks for 90 seconds return 30.
	/// </summary>
	public static int TicksToSeconds(long ticks)
	{
		return TimeSpan.FromTicks(ticks).Seconds;
	}

	public static long SecondsToTicks(int seconds)
	{
		return TimeSpan.FromSeconds(seconds).Ticks;
	}

	public static string SecondsToDurationTime(long seconds)
	{
		seconds = Math.Max(0, seconds);
		var spanFromSec = TimeSpan.FromSeconds(seconds);
		// TotalHours is cast so hours do not wrap at 24. For example, 90061 seconds gives
		// "25:01:01".
		return string.Format("{0:00}:{1:00}:{2:00}", (int)spanFromSec.TotalHours, spanFromSec.Minutes, spanFromSec.Seconds);
	}
	
	public static UILocalizedTextData SecondsToDurationTimer72Hour(long seconds)
	{
		seconds = Math.Max(0, seconds);
		var spanFromSec = TimeSpan.FromSeconds(seconds);
		int hours = (int) spanFromSec.TotalHours;
		// Exactly 72 hours still shows "72:00:00". Days appear from 73 hours on and are truncated,
		// so 73 hours shows 3.
		if (hours > 72)
		{
			var days = (int) spanFromSec.TotalDays;
			var daysValue = new ConstTextData(days + " ");
			// Picks one of three plural-form keys for the day count, as GetMessageWithForm does.
			var daysText = GetMessageWithForm(days, "offer.timer.days");
			var daysKey = new LocalizedTextData(daysText);
			return new UILocalizedTextData(new List<TextDataBase> { daysValue, daysKey }, null);
		}

		string value = SecondsToDurationTime(seconds);

		return new UILocalizedTextData(new List<TextDataBase> { new ConstTextData(value) }, null);
	}
	
	public static UILocalizedTextData SecondsToDurationRewardLong(long seconds)
	{
		seconds = Math.Max(0, seconds);
		var spanFromSec = TimeSpan.FromSeconds(seconds);
		var hours = (int) spanFromSec.TotalHours;

		if (hours > 72)
		{
			var days = (int) spanFromSec.TotalDays;
			var daysValue = new ConstTextData(days + " ");
			var daysText = GetMessageWithForm(days, "offer.timer.days");
			var daysKey = new LocalizedTextData(daysText);
			return new UILocalizedTextData(new List<TextDataBase> { daysValue, daysKey }, null);
		}

		// One to 72 hours shows whole hours only; 5 hours 59 minutes shows 5.
		if (hours > 0)
		{
			var hourValue = new ConstTextData(hours + " ");
			var hourText = GetMessageWithForm(hours, "offer.timer.hours");
			var hourKey = new LocalizedTextData(hourText);
			return new UILocalizedTextData(new List<TextDataBase> { hourValue, hourKey }, null);
		}

		// Under an hour shows whole minutes and drops seconds, so 59:59 shows 59.
		if (hours == 0)
		{
			var minValue = new ConstTextData(spanFromSec.Minutes + " ");
			var minKey = new LocalizedTextData("timer.item.minutes");
			return new UILocalizedTextData(new List<TextDataBase> { minValue, minKey }, null);
		}
		

		throw new Exception("Incorrect seconds duration: " + seconds);
	}
	
	/// <summary>
	/// Same thresholds as the long variant, but the number and unit have no space between them. The
	/// unit text is built with the given size.
	/// </summary>
	public static UILocalizedTextData SecondsToDurationRewardShort(long seconds,float size)
	{
		seconds = Math.Max(0, seconds);
		var spanFromSec = TimeSpan.FromSeconds(seconds);
		var hours = (int) spanFromSec.TotalHours;
		if (hours > 72)
		{
			var days = (int) spanFromSec.TotalDays;
			var daysValue = new ConstTextData(days + string.Empty);
			var daysKey = new ResizedLocalizedTextData("timer.item.days", size);
			return new UILocalizedTextData(new List<TextDataBase> { daysValue, daysKey }, null);
		}

		if (hours > 0)
		{
			var hourValue = new ConstTextData(hours + string.Empty);
			var hourKey = new ResizedLocalizedTextData("timer.item.hours", size);
			return new UILocalizedTextData(new List<TextDataBase> { hourValue, hourKey }, null);
		}

		if (hours == 0)
		{
			var minValue = new ConstTextData(spanFromSec.Minutes + string.Empty);
			var minKey = new ResizedLocalizedTextData("timer.item.minutes", size);
			return new UILocalizedTextData(new List<TextDataBase> { minValue, minKey }, null);
		}
		

		throw new Exception("Incorrect seconds duration: " + seconds);
	}
	
	
	public static string GetMessageWithForm(int num, string keyPrefix)
	{
		// Builds the keys prefix.form1, prefix.form2 and prefix.form3 and lets UIUtils.GetForm
		// choose one for num.
		var msg = UIUtils.GetForm(num, $"{keyPrefix}.form1", $"{keyPrefix}.form2", $"{keyPrefix}.form3");
		return msg;
	}

	/// <summary>
	/// Check that checkPeriod seconds have passed since startTime
	/// </summary>
	/// <param name="startTimeSeconds">Start time in seconds</param>
	/// <param name="checkPeriod">Checking period</param>
	public static bool IsPeriodExpired(long startTimeSeconds, long checkPeriod)
	{
		// Reads DateTime.Now directly, so the debug shift is not applied. startTimeSeconds must be
		// in the seconds-since-year-1 local scale of TotalSeconds(), not Unix seconds.
		var localTimeSeconds = DateTime.Now;
		return localTimeSeconds.TotalSeconds() - startTimeSeconds >= checkPeriod;
	}
}
