/*
 * Wraps the native game-services plugin for signing the player in and out, and links that to cloud
 * saves and the settings store. The login request state and the last "later" time are cached here
 * and written through to SettingManager, which also holds the login-in-progress, logged-in and
 * forced-auto-login flags these methods read. A login starts in UserLogIn and finishes in
 * OnLocalUserAuthenticate. On success it requests a cloud sync status and sends any pending save;
 * on failure it goes to ShowUserLoginError. Init must run first, because both login and sign-out
 * check the availability it caches.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class GSManager : MonoBehaviour
{
	/// <summary>
	/// Player level at or above which ProcessUserLoginRequest first offers the login dialog.
	/// </summary>
	public const int LOGIN_LVL = 4;
	public const int LOGIN_REQUEST_DELAY = 3;

	/// <summary>
	/// MinValue means not yet loaded; the GSLaterLastDT getter then reads the stored value.
	/// </summary>
	protected System.DateTime gsLaterLastDT = System.DateTime.MinValue;
	protected bool isAvailable;
	protected float loginRequestTimer;
	protected bool hasLoginRequest;
	protected SettingManager.GSLoginRequestStatus gsLoginRequestState;
	/// <summary>
	/// Lets CanAutoLogIn pass regardless of the stored state; ValidateUserStatus sets it only
	/// around a single UserLogIn call.
	/// </summary>
	public bool forceCanAutoLogin;
	public bool hasSyncStatusRequest;
	/// <summary>
	/// Set when a cloud save was asked for while signed out, so the save is sent after the next
	/// successful login.
	/// </summary>
	public bool hasCloudSyncRequest;
	/// <summary>
	/// Set when login failed and Play Games is not installed; ValidateUserStatus then skips silent
	/// re-login unless it is told to skip errors.
	/// </summary>
	public bool hasUserLoginError; 

	private static GSManager instance;
	
	public bool IsAvailable
	{
		get { return isAvailable; }
	}
	
	public bool UserIsAuthenticated
	{
		get { return NPBinding.GameServices.LocalUser.IsAuthenticated; }
	}
	
	public SettingManager.GSLoginRequestStatus GSLoginRequestState
	{
		get 
		{ 
			// None also means not loaded: the stored state is read here, and read again for as
			// long as it stays None.
			if (gsLoginRequestState == SettingManager.GSLoginRequestStatus.None) gsLoginRequestState = SettingManager.Instance.GSLoginRequestState;
			return gsLoginRequestState; 
		}
		set 
		{ 
			gsLoginRequestState = value;
			SettingManager.Instance.GSLoginRequestState = gsLoginRequestState;
		}
	}
	
	public System.DateTime GSLaterLastDT
	{
		get 
		{
			if (gsLaterLastDT == System.DateTime.MinValue) gsLaterLastDT = SettingManager.GSLaterLastDT;
			return gsLaterLastDT; 
		}
		set 
		{ 
			gsLaterLastDT = value;
			SettingManager.GSLaterLastDT = gsLaterLastDT;
		}
	}

	public static GSManager Instance
	{
		get 
		{
			if ( !instance )
			{
				instance = Resources.FindObjectsOfTypeAll<GSManager>()[0];
			}
			return instance;
		}
	}

	public void Init()
	{
		isAvailable = NPBinding.GameServices.IsAvailable();
	}
	
	public static string GameServiceName()
	{
		// Platforms other than Android and iPhone get an empty name.
		string retValue = string.Empty;
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			retValue = LangManager.Translate("LBLY0393");
			break;
		case RuntimePlatform.IPhonePlayer:
			retValue = LangManager.Translate("LBLY0394");
			break;
		}
		return retValue; 
	}

	public static void ShowLoginInternetError()
	{	
		InfoActionDialogController.Instance( ).ShowMessage( string.Format("{0} {1} {2}", LangManager.Translate("LBLY0395"), GameServiceName(), LangManager.Translate("LBLY0396")) );
	}
	
	public void UserLogIn(bool _forceLoging = false)
	{
		// Login runs only if services are available, auto login is allowed or forced, the user is
		// not yet signed in and some network is reachable; otherwise the call does nothing.
		if (isAvailable && (_forceLoging || CanAutoLogIn()) && !UserIsAuthenticated && Application.internetReachability != NetworkReachability.NotReachable)
		{
			SettingManager.Instance.GSHasLaterLoginRequest = false;
			SettingManager.Instance.IsGoogleGamesAvailable = IsPlayServicesAvailable(); 
			SettingManager.Instance.GSLoginProcessIsActive = true; //Процесс авторизации начался
			SettingWindowController.Instance.SetActiveLogInButton(false); //Мы сейчас не даем нажимать кнопку подтвердить лиошного игрока, пока приложение туда логинится
			NPBinding.GameServices.LocalUser.Authenticate(OnLocalUserAuthenticate);
		}
	}
	
	public void UserSignOut()
	{
		if (isAvailable && UserIsAuthenticated)
		{
			NPBinding.GameServices.LocalUser.SignOut(OnLocalUserSignOut);
		}
	}

	public void OnLocalUserSignOut(bool _success, string _error)
	{
		if ( _success )
		{
			SettingManager.Instance.GSUserLoggedIn = false;
			
			DisableCloudSave();
		}
		else
		{
			InfoPanelController.Instance( ).SendMessage2Server( string.Format( "GSManager.OnLocalUserSignOut | {0}", _error ) );
		}
		
		SettingWindowController.Instance.InitUserLogInButtonText();
	}

	protected void OnLocalUserAuthenticate(bool _success, string _error)
	{
		// The in-progress flag is cleared first, on success and on failure, so ValidateUserStatus
		// and CloudIsReady stop treating a login as pending.
		SettingManager.Instance.GSLoginProcessIsActive = false; //Закончили синхронизацию
		
		if (_success)
		{
			hasUserLoginError = false;
			SettingManager.Instance.GSUserLoggedIn = true;
			
			// After one success, later sessions may log in automatically without asking again.
			SettingManager.Instance.ForceCanAutoLogin = true;

			GSLoginRequestState = SettingManager.GSLoginRequestStatus.Done;
			hasSyncStatusRequest = false; //На случай первой синхронизации
			
			CloudSaveManager.Instance.DoSyncStatusRequest();
			
			// A save deferred by CloudIsReady is sent here, and its flag is cleared before
			// sending.
			if (hasCloudSyncRequest)
			{
				hasCloudSyncRequest = false;
				CloudSaveManager.Instance.DoSaveRequest(false);
			}
			
			SettingManager.Instance.IsFirstUserLoginGS = false;
			
		}
		else
		{
			bool playServicesIsAvailable = IsPlayServicesAvailable();
			ShowUserLoginError(playServicesIsAvailable, _error);
		}
	}

	protected void ShowUserLoginError(bool _playServicesIsAvailable, string _error)
	{
		// The error dialog appears only when Play Games is not installed; the login button is
		// re-enabled in every case.
		if ( !_playServicesIsAvailable )
		{
			hasUserLoginError = true;
			ProfileSyncDialog.Instance .ShowUserLoginError();
		}
		
		SettingWindowController.Instance.SetActiveLogInButton(true);
		
		if ( StockManager.Instance.GSSendErrors )
		{
			InfoPanelController.Instance( ).SendMessage2Server( string.Format( "{0} GSManager.OnLocalUserAuthenticate | {1}", _playServicesIsAvailable, _error ) );
		}
	}

	protected void DisableCloudSave(string _message = "")
	{
		CloudSaveManager.Instance.Disable();
		
		// With an empty message, cloud saving is disabled without any dialog.
		if ( !AbstractDataSaveManager.StrIsNull(_message) ) 
			InfoActionDialogController.Instance( ).ShowMessage( _message );
	}

	/// <summary>
	/// проверка готовности сейвинга в облако
	/// </summary>
	/// <param name="_doSyncRequest">Если облако не готово, мы будем отправлять запорс на синхронизацию</param>
	/// <returns>true - если облако готово, false - если облако не готово</returns>
	public bool CloudIsReady(bool _doSyncRequest = false)
	{
		bool retValue = true;
		{
			retValue = UserIsAuthenticated; //Мы получаем состояние до последней попытке то, что мы успели авторизоватаься 
			// When not signed in and a sync is wanted, the request is remembered and a login is
			// started unless one is already running; this call still returns false.
			if ( !retValue && _doSyncRequest )
			{
				hasCloudSyncRequest = true;
				if ( !SettingManager.Instance.GSLoginProcessIsActive ) UserLogIn();
			}
		}
		
		return retValue;
	}

	/// <summary>
	/// Проверка проходила ли авторизавция или мы первый раз, то нужно показывать диалог запроса на авторизацию
	/// </summary>
	public bool CanAutoLogIn()
	{
		bool retValue = true;
		{
			// Example: a player whose stored state is Never can auto-login only if one of the two
			// force flags is set.
			retValue = forceCanAutoLogin || SettingManager.Instance.ForceCanAutoLogin || GSLoginRequestState == SettingManager.GSLoginRequestStatus.Done;
		}
		return retValue;
	}
	
	/// <summary>
	/// Устанавливаем в запрос в позже
	/// </summary>
	public void SetLaterUserLoginRequest()
	{
		GSLoginRequestState = SettingManager.GSLoginRequestStatus.Later;
		GSLaterLastDT = Singleton.CurrentDateTime;
	}
	
	/// <summary>
	/// Устанавливаем запрос в никогда
	/// </summary>
	public void SetNeverUserLoginRequest()
	{
		GSLoginRequestState = SettingManager.GSLoginRequestStatus.Never;
	}
	
	/// <summary>
	/// Проверка необходимости показа запроса на ауентификацию
	/// </summary>
	public void ProcessUserLoginRequest()
	{
		// Later: the dialog comes back once more than a day has passed since GSLaterLastDT. Any
		// state other than Done or Never: it appears once the player reaches LOGIN_LVL while no
		// new-level window is open. In both cases the state becomes Done before the dialog shows,
		// so it is offered only once.
		if (GSLoginRequestState == SettingManager.GSLoginRequestStatus.Later)
		{	
			if (System.DateTime.Now > GSLaterLastDT.AddDays(1))
			{
				GSLoginRequestState = SettingManager.GSLoginRequestStatus.Done;
				ProfileSyncDialog.Instance.ShowLogInRequest();
			}
		}
		else
		if (GSLoginRequestState != SettingManager.GSLoginRequestStatus.Done && GSLoginRequestState != SettingManager.GSLoginRequestStatus.Never)
		{
			if (Singleton.Instance.gameDataManager != null && Singleton.Instance.gameDataManager.playerState.Lvl >= LOGIN_LVL && !NewLevelInfoController.Instance.gameObject.activeSelf )
			{
				GSLoginRequestState = SettingManager.GSLoginRequestStatus.Done;
				ProfileSyncDialog.Instance.ShowLogInRequest();
			}
			
		}
	}

	/// <summary>
	/// Branches are tried in order: a login still marked in progress, then a pending later request
	/// that forces a login, then a silent re-login when settings say the user was logged in but the
	/// plugin says not.
	/// </summary>
	public void ValidateUserStatus(bool _skipErrors = true, bool _checkLoginProcess = false, bool _checkLaterLoginRequest = false)
	{
		
		if ( _checkLoginProcess && SettingManager.Instance.GSLoginProcessIsActive )
		{
			if ( !SettingManager.Instance.IsGoogleGamesAvailable )
			{
				//Если мы сложно определили что сейвинги не работают, будем дальше ожидать авторизации от мобильной платформы
				bool playServicesIsAvailable = IsPlayServicesAvailable();
				
				//Если произошло состояние отвода приложения, то мы пытаемся сложно определить что не проивзошла авторизация (playServicesIsAvailable = true)
				if ( SettingManager.Instance.IsGoogleGamesAvailable != playServicesIsAvailable )
				{
					//В этом случае повторяем попытку авторизации
					SettingManager.Instance.IsGoogleGamesAvailable = playServicesIsAvailable; 
					
					// The force flag is raised only for this call, so UserLogIn ignores
					// CanAutoLogIn, and it is lowered again afterwards.
					forceCanAutoLogin = true;
					UserLogIn();
					forceCanAutoLogin = false;
				}
				else
				{
					//Если состояние справочный информации актуально, то мы должны сбросить признак авторизации и показать ошибку, т.к. авторизация провалилась
					SettingManager.Instance.GSLoginProcessIsActive = false;
					// The fresh check matched the stored value, so the pending login is treated as
					// failed.
					ShowUserLoginError( false, LangManager.Translate("LBLY0397") );
				}
			}
		}
		else
		if ( _checkLaterLoginRequest && SettingManager.Instance.GSHasLaterLoginRequest )
		{
			UserLogIn(true);
		}
		else
		if ( !hasUserLoginError || _skipErrors )
		{
			if ( SettingManager.Instance.GSUserLoggedIn && !UserIsAuthenticated) 
			{
				UserLogIn();
			}
		}
		
	}

	protected void Update()
	{
	}
	
	//Проверка доступности гугловских сейвов по налчию сервисов
	public bool IsPlayServicesAvailable()
	{
		// Play Games counts as present when Android returns a launch intent for its package; any
		// exception leaves the intent null, and the result is then false.
		bool retValue = true;
		AndroidJavaObject launchIntent = null;
		try
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			
			AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"); 
			
			AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
			
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",
			                                                      "com.google.android.play.games");
		}
		catch(System.Exception ex)
		{}
		
		if(launchIntent == null)
			retValue = false;
		else 
			retValue = true;
		return retValue; 
	}

	/// <summary>
	/// Returns user name.
	/// </summary>
	public string UserName
	{
		get
		{
			// UserName and UserId both return an empty string until the user is authenticated.
			string retValue = string.Empty;
			
			if (UserIsAuthenticated)
			{
				retValue = NPBinding.GameServices.LocalUser.Name;
			}
			return retValue;
		}
	}

	/// <summary>
	/// Returns user id.
	/// </summary>
	public string UserId
	{
		get
		{
			string retValue = string.Empty;
			
			if (UserIsAuthenticated)
			{
				retValue = NPBinding.GameServices.LocalUser.Identifier;
			}
			return retValue;
		}
	}

}
