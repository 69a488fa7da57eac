/*
 * Fills the top info panel with level, experience bar, worker count, workshop name and machine
 * count taken from game data. It also uploads purchase records, free-text messages, path errors
 * and salary-log errors as form posts to server scripts. Each public Send method starts an upload
 * coroutine, and an upload that returns an error stores its arguments in a matching queue field.
 * Start fills the panels and launches PurchInfoRepeatSender, which empties those queues every few
 * seconds by resending each entry. Queues live only in this component's memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;



public class InfoPanelController : MonoBehaviour
{
	public Text emplInfoText;

	public Text lvlText;
	public Text expText;
	public Image expProgressbarLine;

	public Text RUBText;
	public Text goldText;

	public Text workshopNameText;
	public Text playerStatusText;

	public Text machineCounterText;


	public UIProgressbarDynamicSimpleExp progressbarDynamicSimpleExp;

	public Animator playerStatusTextAnimator;

	public const string STRING_INT_FORMAT = "0";

	/// <summary>
	/// Pending purchases keyed by purchase id, so one purchase holds at most one entry; values are
	/// purchId, productId, beforeRub, beforeGold, afterRub, afterGold in the order the retry loop
	/// casts them.
	/// </summary>
	protected Dictionary<string, ArrayList> sendList = new Dictionary<string, ArrayList>();
	protected List<string> tmpSendList;
	/// <summary>
	/// Failed messages, de-duplicated by string value.
	/// </summary>
	protected List<string> messageList = new List<string>();
	/// <summary>
	/// Each entry holds old path, new path, comment and error code as strings, in the order
	/// ProcessPathErrorList casts them.
	/// </summary>
	protected List<ArrayList> pathErrorList = new List<ArrayList>();

	/// <summary>
	/// Each entry holds two DateTimeOffset values followed by two DateTime values, matching the
	/// casts in ProcessSalaryLogError.
	/// </summary>
	protected List<ArrayList> salaryLogErrorList = new List<ArrayList>();



	private static InfoPanelController instance;

	public static InfoPanelController Instance()
	{
		if (!instance)
		{
			// Also finds inactive objects; the first match is cached for later calls.
			instance = Resources.FindObjectsOfTypeAll<InfoPanelController>()[0];
			if (!instance)
			{
				Debug.LogError("InfoPanelController не найден");
			}
		}
		return instance;
	}


	public void InitMoneyPanel()
	{
	}


	public void InitExpInfoPanel()
	{
		float expNeed4Lvl		= Singleton.Instance.gameDataManager.playerState.GetExp4LvlUp();
		float expValue			= Singleton.Instance.gameDataManager.playerState.Experience;

		progressbarDynamicSimpleExp.ExpValue4Lvl	= expNeed4Lvl;
		// Bar fill is the experience ratio, e.g. 150 of 600 gives 0.25; a zero requirement shows a
		// full bar instead of dividing by zero.
		progressbarDynamicSimpleExp.FillAmount		= (expNeed4Lvl == 0) ? 1 : expValue/expNeed4Lvl;

		lvlText.text			= Singleton.Instance.gameDataManager.playerState.Lvl.ToString(STRING_INT_FORMAT);

		PlayerStatusManager.Instance.InitStatus();
	}


	public void InitEmplInfoPanel()
	{
		int totalPersons 		= Singleton.Instance.hrManager.CalcAllEmpl(false, ManState.ManType.Worker);
		emplInfoText.text		= string.Format("{0}", Singleton.Int2Str(totalPersons));
	}


	public void InitWorkshopPanel()
	{
		// The translated label is followed directly by the workshop id.
		workshopNameText.text   = LangManager.Translate("LBLY0312") + Singleton.Instance.workshopState.WorkshopId;
	}

	public void InitMachineInfoPanel()
	{
		// Any exception from the machine list is only logged, so InitPanels goes on.
		try
		{
			if (Singleton.Instance.machineManager != null)
			{
				machineCounterText.text		= Singleton.Int2Str(Singleton.Instance.machineManager.GetMachineList(true).Count);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError( string.Format("InfoPanelController.InitMachinePanel() error {0}", ex.Message));
		}
	}


	public void InitPanels()
	{
		InitMoneyPanel();
		InitExpInfoPanel();
		InitEmplInfoPanel();
		InitWorkshopPanel();
		InitMachineInfoPanel();
	}

	public void ShowPlayerStatusWindow()
	{
		PlayerStatusWindowController.Instance.ShowPlayerStatusWindow();
	}

	public void PlayerStatusTextAnimationEnable(bool _value)
	{
		if (playerStatusTextAnimator)
		{
			if (_value)
			{
				// Both trigger names must exist in the Animator controller; with no animator
				// assigned the call does nothing.
				playerStatusTextAnimator.SetTrigger("OnAlarm");
            }
			else
			{
				playerStatusTextAnimator.SetTrigger("OffAlarm");
            }
        }
	}



	// Use this for initialization
	void Start ()
	{
		InitPanels();
		// The retry loop runs as long as this component keeps its coroutines, which Unity stops if
		// the object is disabled or destroyed.
		StartCoroutine(PurchInfoRepeatSender());
	}

    // Update is called once per frame
    void Update()
    {
    }

	protected void ProcessPathErrorList()
	{
		if (pathErrorList.Count > 0)
		{
			// FindAll with an always-true predicate makes a copy, so entries can be removed from
			// the original list inside the loop.
			foreach (var x in pathErrorList.FindAll(x => true))
			{
				// Removed before resending; the resend only starts a coroutine, and a new failure
				// queues the entry again later.
				pathErrorList.Remove(x);
				SendPathError((string)x[0], (string)x[1], (string)x[2], (string)x[3]);
			}
		}
	}

	public void SendSalaryLogError(DateTimeOffset _currentDateTime, DateTimeOffset _preCurrentDateTime, 
									DateTime _lastPayDateTime, DateTime _preLastPayDateTime)
	{
		StartCoroutine(UploadSalaryLogError(_currentDateTime, _preCurrentDateTime, _lastPayDateTime, _preLastPayDateTime));
	}

	IEnumerator UploadSalaryLogError(DateTimeOffset _currentDateTime, DateTimeOffset _preCurrentDateTime, 
									DateTime _lastPayDateTime, DateTime _preLastPayDateTime)
	{
		WWWForm form = new WWWForm();

		// Current times are converted to local time before formatting, while the last-pay times
		// are sent as given.
		form.AddField("CurrentDateTime",	SettingManager.DateTime2Str(_currentDateTime.LocalDateTime));
		form.AddField("PreCurrentDateTime", SettingManager.DateTime2Str(_preCurrentDateTime.LocalDateTime));
		form.AddField("LastPayDateTime", 	SettingManager.DateTime2Str(_lastPayDateTime));
		form.AddField("PreLastPayDateTime", SettingManager.DateTime2Str(_preLastPayDateTime));

		// Offset in hours, e.g. a +03:00 offset is sent as "3".
		form.AddField("Offset", 			_currentDateTime.Offset.TotalHours.ToString());

		form.AddField("DeviceId", 			SystemInfo.deviceUniqueIdentifier);
		form.AddField("AppVersion", 		Application.version);
		form.AddField("InstallDate", 		SettingManager.InstallDate);

		UnityWebRequest www = UnityWebRequest.Post(Singleton.BuildRequestURL("salary_log.php"), form);
		// The coroutine pauses here until the request finishes; the error check below runs
		// afterwards.
		yield return www.Send();

		ArrayList parmList = new ArrayList();

		parmList.Add(_currentDateTime);
		parmList.Add(_preCurrentDateTime);
		parmList.Add(_lastPayDateTime);
		parmList.Add(_preLastPayDateTime);

		if (www.isError)
		{
			if (!salaryLogErrorList.Contains(parmList))
			{
				salaryLogErrorList.Add(parmList);
			}
		}
		else
		{
			if (salaryLogErrorList.Contains(parmList))
			{
				salaryLogErrorList.Remove(parmList);
			}
		}
	}

	protected void ProcessSalaryLogError()
	{
		if (salaryLogErrorList.Count > 0)
		{
			try
			{
				// Iterates over a copy for safe removal; a bad cast in one entry is caught and
				// logged, and entries after it wait for the next pass.
				foreach (var x in salaryLogErrorList.FindAll(x => true))
				{
					salaryLogErrorList.Remove(x);
					SendSalaryLogError((DateTimeOffset)x[0], (DateTimeOffset)x[1], (DateTime)x[2], (DateTime)x[3]);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(string.Format("ProcessSalaryLogError | {0}", ex.Message));
			}
		}
	}

	public void SendPathError(string _oldPath, string _newPath, string _comment, string _errorCode)
	{
		StartCoroutine(UploadPathError(_oldPath, _newPath, _comment, _errorCode));
	}

	IEnumerator UploadPathError(string _oldPath, string _newPath, string _comment, string _errorCode)
	{
		// Null arguments become the text "Null", and the queued retry entry holds these replaced
		// values.
		if (_newPath == null)
		{
			_newPath = "Null";
		}

		if (_oldPath == null)
		{
			_oldPath = "Null";
		}

		if (_errorCode == null)
		{
			_errorCode = "Null";
		}

		if (_comment == null)
		{
			_comment = "Null";
		}

			WWWForm form = new WWWForm();

			form.AddField("PathError", 1);
			form.AddField("OldPath", _oldPath);
			form.AddField("NewPath", _newPath);
			form.AddField("AndroidVersion", SystemInfo.operatingSystem);
			form.AddField("Comment", _comment);

			form.AddField("DeviceId", SystemInfo.deviceUniqueIdentifier);
			form.AddField("AppVersion", Application.version);
			form.AddField("InstallDate", SettingManager.InstallDate);
			form.AddField("ErrorCode", _errorCode);

			UnityWebRequest www = UnityWebRequest.Post(Singleton.BuildRequestURL("path_android.php"), form);
			yield return www.Send();

			ArrayList parmList = new ArrayList();

			parmList.Add(_oldPath);
			parmList.Add(_newPath);
			parmList.Add(_comment);
			parmList.Add(_errorCode);

			if (www.isError)
			{
				Debug.Log(www.error);
				if (!pathErrorList.Contains(parmList))
				{
					pathErrorList.Add(parmList);
				}
			}
			else
			{
				Debug.Log("PathError Form upload complete!");
				if (pathErrorList.Contains(parmList))
				{
					pathErrorList.Remove(parmList);
				}
			}
	}



	/// <summary>
	/// Retry loop running every 3 seconds: path errors, salary logs, queued purchases, then messages.
	/// Each entry is removed before it is resent, and an upload that fails again queues itself
	/// back.
	/// </summary>
	IEnumerator PurchInfoRepeatSender()
	{
		while (true)
		{
			ProcessPathErrorList();
			ProcessSalaryLogError();
			// Keys are copied first because removing from a Dictionary while enumerating its Keys
			// throws.
			tmpSendList = new List<string>();
			foreach (var x in sendList.Keys)
			{
				tmpSendList.Add(x);
			}

			foreach (var x in tmpSendList)
			{
				ArrayList tmp = sendList[x];
				sendList.Remove(x);
				// The casts depend on the value order built in UploadPurchInfo; a different order
				// throws InvalidCastException.
				SendPurchInfo2Server((string)tmp[0], (string)tmp[1], (int)tmp[2], (int)tmp[3], (int)tmp[4], (int)tmp[5]);
			}
		
			if (messageList.Count > 0)
			{
				foreach	 (var x in messageList.FindAll(x => true))
				{
					messageList.Remove(x);
					SendMessage2Server(x);
				}
 			}

			// WaitForSeconds uses scaled time, so the loop stalls while Time.timeScale is 0.
			yield return new WaitForSeconds(3);
		}
	}

	public void SendPurchInfo2Server(string _purchId, string _productId, int _beforeRub, int _beforeGold, int _afterRub, int _afterGold)
	{
		StartCoroutine(UploadPurchInfo(_purchId, _productId, _beforeRub, _beforeGold, _afterRub, _afterGold));
	}

	IEnumerator UploadPurchInfo(string _purchId, string _productId, int _beforeRub, int _beforeGold, int _afterRub, int _afterGold)
	{
			WWWForm form = new WWWForm();

			form.AddField("BeforeRub", _beforeRub);
			form.AddField("BeforeGold", _beforeGold);
			form.AddField("AfterRub", _afterRub);
			form.AddField("AfterGold", _afterGold);
			form.AddField("PurchId", _purchId);
			form.AddField("ProductId", _productId);

			form.AddField("DeviceId", SystemInfo.deviceUniqueIdentifier);
			form.AddField("AppVersion", Application.version);
			form.AddField("InstallDate", SettingManager.InstallDate);
			form.AddField("Level", Singleton.Instance.gameDataManager.playerState.Lvl);
			form.AddField("Platform", Application.platform.ToString());

			UnityWebRequest www = UnityWebRequest.Post(Singleton.BuildRequestURL("iap_android.php"), form);
			yield return www.Send();

			if (www.isError)
			{
				Debug.Log(www.error);
				// Keyed by purchase id, so repeated failures of the same purchase keep a single
				// pending entry.
				if (!sendList.ContainsKey(_purchId)) 
				{ 
					sendList.Add(_purchId, 
								new ArrayList{	_purchId,
												_productId, 
												_beforeRub,
												_beforeGold,
												_afterRub,
												_afterGold});
				}
			}
			else
			{
				Debug.Log("Purch Form upload complete!");
				if (sendList.ContainsKey(_purchId)) 
				{
					sendList.Remove(_purchId);
				}
			}
	}

	public void SendMessage2Server(string _message)
	{
		StartCoroutine(UploadMessage2Server(_message));
	}

	IEnumerator UploadMessage2Server(string _message)
	{
		WWWForm form = new WWWForm();
			
		form.AddField("Message", _message);

		form.AddField("DeviceId", SystemInfo.deviceUniqueIdentifier);
		form.AddField("AppVersion", Application.version);

		// Level 0 is sent when no game data exists yet, so messages can be sent before loading.
		if (Singleton.Instance.gameDataManager != null)
		{
			form.AddField("Level", Singleton.Instance.gameDataManager.playerState.Lvl);
		}
		else
		{
			form.AddField("Level", 0);
		}

		form.AddField("Platform", Application.platform.ToString());

		UnityWebRequest www = UnityWebRequest.Post(Singleton.BuildRequestURL("message.php"), form);
		yield return www.Send();

		if (www.isError) 
		{
			Debug.Log(www.error);
			if (!messageList.Contains(_message))
			{
				messageList.Add(_message);
			}
		}
		else
		{
			Debug.Log("Message Form upload complete!");
			if (messageList.Contains(_message))
			{
				messageList.Remove(_message);
			}
		}
	}
}
