/*
 * Schedules and cancels Android local notifications by calling static methods of a Java class
 * through AndroidJavaClass, and hands out notification ids from a counter kept in PlayerPrefs.
 * GetNextId stores each id it returns, so CancelAllNotifications can cancel every id from FIRST_ID
 * up to the last one issued and then reset the counter. Delays and repeat intervals are taken in
 * seconds and multiplied by 1000 before the Java call.
 */
using UnityEngine;
using SeldavexStatic;

class AndroidLocalNotification 
{
	public enum NotificationExecuteMode { Inexact = 0, Exact = 1, ExactAndAllowWhileIdle = 2 }

	private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
	private static string mainActivityClassName = "com.unity3d.player.UnityPlayerNativeActivity";

	public const string ID_PREF_NAME = "ID_NOTIF_ANDROID_COUNTER";

	public const int FIRST_ID = 1;

	/// <summary>
	/// Returns FIRST_ID when no counter is stored, otherwise the stored value plus one, and saves
	/// the result before returning, so every call uses up an id. Example: stored 4 gives 5, and 5
	/// is stored.
	/// </summary>
	protected static int GetNextId()
	{
		var currId = FIRST_ID;
		if(PlayerPrefs.HasKey(ID_PREF_NAME))
		{
			currId = PlayerPrefs.GetInt(ID_PREF_NAME);
			currId++;
		}
		
		PlayerPrefs.SetInt(ID_PREF_NAME, currId);
		
		return currId;
	}

	/// <summary>
	/// Sets the counter to 0 instead of deleting the key, so the next GetNextId returns 0 + 1 = 1,
	/// the same as FIRST_ID.
	/// </summary>
	protected static void ClearIdCash()
	{
		if(PlayerPrefs.HasKey(ID_PREF_NAME))
		{
			PlayerPrefs.SetInt(ID_PREF_NAME, 0);
		}
	}
	
	/// <summary>
	/// Repeating notifications use DateTimeUtils.SecInDay as the interval, and _sound is passed for
	/// both sound and vibration; any exception is logged, not rethrown.
	/// </summary>
	public static void SendNotification(long _delay, string _title, string _message, bool _sound, bool _repeat)
	{
        try
        {
            Color bgColor = new Color32 (32, 186, 213, 255);

            int notifId = GetNextId();

            if (_repeat)
            {
                SendRepeatingNotification(notifId, _delay, DateTimeUtils.SecInDay, _title, _message, bgColor, _sound, _sound, true, string.Empty);
            }
            else
            {
                SendNotification(notifId, _delay, _title, _message, bgColor, _sound, _sound, true, string.Empty);
            }
        }
        catch
        {
            Debug.LogError("Ошибка отправки уведомлений андроид");
        }
	}

	public static void SendNotification(int _id, long _delay, string _title, string _message, Color32 _bgColor, 
		bool _sound = true, bool _vibrate = true, bool _lights = true, string _bigIcon = "", 
		NotificationExecuteMode _executeMode = NotificationExecuteMode.Inexact)
	{
		AndroidJavaClass javaClass = new AndroidJavaClass (fullClassName);
		if (javaClass != null) 
		{
			// The colour is packed as 0xRRGGBB, e.g. (32, 186, 213) gives 32*65536 + 186*256 + 213
			// = 2144981; _message is passed twice.
			javaClass.CallStatic ("SetNotification", _id, _delay * 1000, _title, _message, _message, _sound ? 1 : 0, _vibrate ? 1 : 0, _lights ? 1 : 0, _bigIcon, "notify_icon_small", _bgColor.r * 65536 + _bgColor.g * 256 + _bgColor.b, (int)_executeMode, mainActivityClassName);
		}
	}

	public static void SendRepeatingNotification(int _id, long _delay, long _timeout, string _title, string _message, Color32 _bgColor, 
		bool _sound = true, bool _vibrate = true, bool _lights = true, string _bigIcon = "")
	{
		AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
		if (javaClass != null) 
		{
            javaClass.CallStatic("SetRepeatingNotification", _id, _delay * 1000, _title, _message, _message, _timeout * 1000, _sound ? 1 : 0, _vibrate ? 1 : 0, _lights? 1 : 0, _bigIcon, "notify_icon_small", _bgColor.r * 65536 + _bgColor.g * 256 + _bgColor.b, mainActivityClassName);
		}
	}
	
	public static void CancelNotification(int _id)
	{
		AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
		if (javaClass != null) 
		{
			javaClass.CallStatic ("CancelNotification", _id);	
		}
	}
	
	public static void CancelAllNotifications()
	{
        try
        {
            // GetNextId advances the stored counter as a side effect, so one is subtracted to get
            // the last issued id. Example: stored 5 gives 6, lastId 5, ids 1 to 5 are cancelled;
            // with no key it returns 1, lastId is 0 and the loop is skipped.
            var lastId = GetNextId();
		    lastId--;

		    for(int i = FIRST_ID; i <= lastId; i++)
		    {
                CancelNotification(i);
		    }
            ClearIdCash();
        }
        catch
        {
            Debug.LogError("Ошибка очистки уведомлений андроид");
        }
    }
}
