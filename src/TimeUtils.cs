/*
 * Keeps a server-synchronised Unix time in seconds for the game, fetched once over HTTP and then
 * advanced locally. loadTimeFromServer starts a coroutine that downloads, optionally checks a
 * signature, parses the value and hands it to initServerTime, then reports to the caller's
 * handler. After that, onTimer adds one second every second and raises SERVER_TIME_EVENT, so
 * listeners can poll isNewMinute, isNewHour and isNewDay. The remaining methods convert or format
 * timestamps. The static instance is set in Start, so it is null before then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class TimeUtils : MonoBehaviour
{
	public delegate void LoadServerTimeHandler(bool isError,string errorMsg);
	
	public static string KEY_SERV_TIME = "SERVER_TIME_KEY_PLACEHOLDER";
	
	static TimeUtils _instance;
	private LoadServerTimeHandler handler;
	const string INVOKE_ONTIMER = "onTimer";
	long _serverTime;
	StringBuilder sb = new StringBuilder ();
	public TimeUtils()
	{
	}

	public static TimeUtils instance
	{
		get{ return _instance;}
	}

	public void testSetInstance(TimeUtils value)
	{
		_instance = value;
	}

	void Start () 
	{
		_instance = this;
	}

	public void loadTimeFromServer(LoadServerTimeHandler handler)
	{
		this.handler = handler;
		StartCoroutine (getTimeFromServer ());
	}

	/// <summary>
	/// The response is "time" or "time|sign". The signature is checked only when a second part
	/// exists, by comparing the upper-cased sign with the Md5 of the time text plus KEY_SERV_TIME.
	/// </summary>
	IEnumerator getTimeFromServer() {
		WWW www = new WWW(Main.API_URL + "gettime.php");
		yield return www;
		if (www.error != null) {
			handler(true,www.error);
		} else {
			string[] timeAry = www.text.Split('|');
			string serverTimeStr = timeAry[0];
			if(timeAry.Length>1)
			{
				string sign = timeAry[1];
				string checkSign = PanelCDKey.Md5(serverTimeStr + KEY_SERV_TIME);
				if(!sign.ToUpper().Equals(checkSign))
				{
					handler(true,"sign error");
					yield break;
				}
			}

			long tmpServerTime;
			if(!long.TryParse(serverTimeStr, out tmpServerTime))
			{
				handler(true,"time parse error");
				yield break;
			}
			// Stores the time through the static instance, not this, and that instance must
			// already be set.
			instance.initServerTime(tmpServerTime);
			handler(false,null);
		}
	}
	
	public long getClientTimestamp(){
		System.DateTime startTime=new System.DateTime(1970,1,1);
		return (System.DateTime.UtcNow.Ticks-startTime.Ticks)/10000000;
	}
	
	public DateTime GetTime(long timeStamp)
	{
		DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		// Appending seven zeros turns seconds into 100-nanosecond ticks, so 5 becomes 50000000.
		long lTime = long.Parse(timeStamp + "0000000");  
        TimeSpan toNow = new TimeSpan(lTime);
		return dateTimeStart.Add(toNow);
	}
	
	public DateTime getCurDateTime()
	{
		return GetTime (serverTime);
	}

	public string getTimeformat()
	{
		DateTime dt = GetTime (serverTime);
		return dt.Year + "-" + dt.Month + "-" + dt.Day + " " + dt.Hour + ":" + dt.Minute + ":" + dt.Second;
	}
	
	public string getTimeFormatByTimeStamp(long timeStamp)
	{
		DateTime dt = GetTime (timeStamp);
		return dt.Year + "-" + dt.Month + "-" + dt.Day + " " + dt.Hour + ":" + dt.Minute + ":" + dt.Second;
	}
	
	public string getYearMonthDateHourByTimeStamp(long timeStamp)
	{
		DateTime dt = GetTime (timeStamp);
		return dt.Year + "年" +dt.Month + "月" + dt.Day + "日" + dt.Hour +"时";
	}
	
	public string getMonthDateHourByTimeStamp(long timeStamp)
	{
		DateTime dt = GetTime (timeStamp);
		return dt.Month + "月" + dt.Day + "日" + dt.Hour +"时";
	}
	
	public string getHourMinByTimestamp(long timeStamp)
	{
		DateTime dt = GetTime (timeStamp);
		return dt.Hour +"点" + dt.Minute + "分";
	}
	
	/// <summary>
	/// Gives the seconds until the next multiple of durationSec. With a serverTime of 100 and a
	/// durationSec of 60, left is 40 and the result is 20. Exactly on a boundary, the result is 0.
	/// </summary>
	public long getTimeFormatByLeftTimeStamp(int durationSec)
	{
		long left = _serverTime % durationSec;
		if (left == 0) {
			return 0;
		}

		return durationSec - left;
	}

	/// <summary>
	/// Reuses the shared builder. Hours are not wrapped at 24, and 3725 gives "01:02:05".
	/// </summary>
	public string getLeftTimeFormatBySec(long leftSec)
	{
		sb.Length = 0;
		long hour = leftSec / 3600;
		long min = (leftSec % 3600) / 60;
		long sec = leftSec % 60;

		if (hour<10) {
			sb.Append("0");
		}
		sb.Append("" + hour);
		sb.Append(":");
		if (min<10) {
			sb.Append("0");
		}
		sb.Append("" + min);
		sb.Append(":");
		if (sec<10) {
			sb.Append("0");
		}
		sb.Append("" + sec);
		return sb.ToString ();
	}
	
	
	public void initServerTime(long value)
	{
		_serverTime = value;

		// Cancels any pending tick so that only one chain of onTimer calls exists. Otherwise each
		// reload would make time advance more than once a second.
		if (IsInvoking (INVOKE_ONTIMER)) {
			CancelInvoke(INVOKE_ONTIMER);
		}
		Invoke (INVOKE_ONTIMER, 1f);
	}

	public void testSetServerTime(long value)
	{
		_serverTime = value;
	}

	/// <summary>
	/// Increments before raising the event, so listeners see the new second. It then schedules
	/// itself again.
	/// </summary>
	void onTimer()
	{
		_serverTime ++;
		EventsMgr.instance.TriggerEvent (GameEvents.SERVER_TIME_EVENT, null);
		Invoke (INVOKE_ONTIMER, 1f);
	}

	public bool isNewDay
	{
		// True at the start of UTC hour 16, which is hour 0 after the 8-hour shift used by
		// curTimeZoneServerTime.
		get{ return isNewHour && 16 == (_serverTime/3600)%24; }
	}

	public bool isNewMinute
	{
		get { return 0 == _serverTime % 60;}
	}

	public bool isNewHour
	{
		get { return 0 == _serverTime % 3600;}
	}
				

	public long serverTime
	{
		get{return _serverTime;}
	}

	public long curTimeZoneServerTime
	{
		get{ return serverTime + 8*3600;}
	}
	
	public long getCurDateTimestamp(long timestamp)
	{
		// Finds the start of the day in the 8-hour-shifted clock. For 86400, the remainder is
		// 28800, so the result is 57600.
		return timestamp - (timestamp + 8 * 3600) % (3600 * 24);
	}

	public long curDateTime
	{
		get{ return serverTime - (serverTime + 8 * 3600) % (3600 * 24);}
	}
	
	public static long ConvertDateTimeToInt(System.DateTime time)  
	{  
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));  
		long t = (time.Ticks - startTime.Ticks) / 10000000; 
		return t;  
	}
	
}
