/*
 * Lazily created singleton that estimates server time from one server reading plus the local
 * clock. CheckSystemTime asks ProxyServer for the server time; on success the callback stores the
 * local time and the server timestamp converted to milliseconds, and GetTimeStampMilliSeconds adds
 * the local time elapsed since then. On failure it retries after one second through a coroutine,
 * with no limit, and until a success the getters return 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ValleTra
{
public class CurrentTimeProvider{
	private static CurrentTimeProvider mIns = null;

	public static CurrentTimeProvider get(){
		if(mIns == null){
			mIns = new CurrentTimeProvider ();
		}
		return mIns;
	}
	private DateTime mStartLocalTime = DateTime.Now;
	private long mStartServerTimestamp_MilliSeconds = 0L;
	private bool mStatus = false;

	public void CheckSystemTime(){
		uint token = ProxyServer.Inst.GetToken();
		ProxyServer.Inst.PrepareServerTime (token, PrepareServerTimeDone);
	}

	private void PrepareServerTimeDone(uint token, int ret, long timestamp){
		if (ret == 0) {
			mStatus = true;
			mStartLocalTime = DateTime.Now;
			// The server value arrives in seconds; e.g. 1000 becomes 1,000,000 ms, and a call 2.5
			// s of local time later returns 1,002,500, or 1002 from GetTimeStampSeconds.
			mStartServerTimestamp_MilliSeconds = timestamp * 1000;

			StringBuilder sb = new StringBuilder ();
			sb.AppendFormat("PrepareServerTimeDone:local=[{0}--{1}]server=[{2}]",
				mStartLocalTime,
				ConvertDateTimeToTimestamp_MilliSeconds(mStartLocalTime),
				mStartServerTimestamp_MilliSeconds);
			DordatorLog.LogInfo ("CurrentTimeProvider", sb.ToString());
		} else {
			DordatorLog.LogError ("CurrentTimeProvider", "PrepareServerTimeDone:"+ret);
			VRServiceManager.GetGameObjectService().StartCoroutine(CoSecondTask());
		}
	}

	/// <summary>
	/// Gets the time stamp seconds.
	/// </summary>
	/// <returns>The time stamp seconds.</returns>
	public long GetTimeStampSeconds(){
		return GetTimeStampMilliSeconds () / 1000;
	}

	/// <summary>
	/// Gets the time stamp milli seconds.
	/// </summary>
	/// <returns>The time stamp milli seconds.</returns>
	public long GetTimeStampMilliSeconds(){
		if (mStatus) {
			DateTime cur = DateTime.Now;
			double milli_seconds_delta = (cur - mStartLocalTime).TotalMilliseconds;
			// The delta comes from DateTime.Now, so changing the local clock after the reading
			// shifts the result by the same amount.
			long ret = mStartServerTimestamp_MilliSeconds + (long)milli_seconds_delta;
			DordatorLog.LogInfo ("CurrentTimeProvider", string.Format(
				"GetTimeStampMilliSeconds() StartLocalTime=[{0}],CurrentLocalTime=[{1}],milli_seconds_delta=[{2}],StartServerTime=[{3}],realServerTime={4}"
				,mStartLocalTime,cur,milli_seconds_delta,mStartServerTimestamp_MilliSeconds,ret));
			return ret;
		} else {
			DordatorLog.LogError ("CurrentTimeProvider", "Server time not getted!!");
			return 0;
		}
	}

	/// <summary>
	/// Used only for the log line; gives milliseconds since 1970-01-01 midnight taken as local
	/// time.
	/// </summary>
	private double ConvertDateTimeToTimestamp_MilliSeconds(DateTime time){
		DateTime utc_start_time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
		double ret = (time - utc_start_time).TotalMilliseconds; 
		return ret;
	}

	private IEnumerator CoSecondTask(){
		yield return new WaitForSeconds (1f);
		DordatorLog.LogInfo ("CurrentTimeProvider", "CoSecondTask");
		CheckSystemTime ();
	}
}
}//end namespace ValleTra
