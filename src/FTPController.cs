/*
 * Uploads the game's save file to an FTP host. SendSaveFile takes the file path from the game data
 * manager and asks it to save, then UploadFile reads the whole file and starts an asynchronous
 * upload. The remote name is built from the current game time and the device identifier. Instance
 * finds the first FTPController among all loaded objects, inactive ones included, and stays null
 * if there is none; SendSaveFileStatic checks for that case.
 */
using UnityEngine;
using System.Net;

public class FTPController : MonoBehaviour
{

	private static FTPController instance;
	public string filePath;

	//Path to Server
	public string FTPHost = string.Empty;
	public string FTPUserName = string.Empty;
	public string FTPPassword = string.Empty;

	public static FTPController Instance
	{
		get
		{
			if ( !instance )
			{
				FTPController[] objList = Resources.FindObjectsOfTypeAll<FTPController>();
				if (objList.Length > 0)
				{
					instance = objList[0];
				}
			}
			return instance;
		}
	}

	protected void UploadFile()
	{ 
		WebClient request = new WebClient();
		// The remote name is the host, a slash, the formatted timestamp, an underscore, the device
		// identifier and ".dat".
		System.Uri ftpUri = new System.Uri(FTPHost+'/'+ DateTime2Str(Singleton.CurrentDateTime)+'_'+ SystemInfo.deviceUniqueIdentifier+".dat");
		request.Credentials = new NetworkCredential(FTPUserName, FTPPassword);
        try
		{
			using ( System.IO.FileStream stream = System.IO.File.Open(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read) )
			{
				byte[] buffer = new byte[stream.Length] ;
				stream.Read(buffer, 0, buffer.Length);
				// UploadDataAsync returns at once; the transfer continues in the background from
				// the buffer already read, after the stream is closed.
				request.UploadDataAsync(ftpUri, buffer);
				stream.Close();
			}
		}
		catch
        {
        }

    }

	public static string DateTime2Str(System.DateTime _dateTime)
	{
		string _retValue;
		_retValue = _dateTime.ToString();
		// Widths 4 for the year and 2 for the other fields go to StrAddZero, and the parts are
		// joined as year-month-day_hour-minute-second.
		_retValue = string.Format("{0}-{1}-{2}_{3}-{4}-{5}", 
		                          SettingManager.StrAddZero(Singleton.Int2Str(_dateTime.Year),4),
		                          SettingManager.StrAddZero(Singleton.Int2Str(_dateTime.Month),2),
		                          SettingManager.StrAddZero(Singleton.Int2Str(_dateTime.Day),2),
		                          SettingManager.StrAddZero(Singleton.Int2Str(_dateTime.Hour),2),
		                          SettingManager.StrAddZero(Singleton.Int2Str(_dateTime.Minute),2),
		                          SettingManager.StrAddZero(Singleton.Int2Str(_dateTime.Second),2));
		return _retValue;
	}

	public void SendSaveFile()
	{
		filePath = Singleton.Instance.gameDataManager.FullDataFileName();
		// Save runs before UploadFile reads the file at filePath.
		Singleton.Instance.gameDataManager.Save();
		UploadFile();
	}

	public static void SendSaveFileStatic()
	{
		if ( Instance )
			Instance.SendSaveFile();
	}

}
