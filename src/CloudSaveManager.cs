using UnityEngine;
using System.Collections.Generic;
using System;
using VoxelBusters.NativePlugins;

public class CloudSaveManager : MonoBehaviour
{
    #region [ КЛЮЧИ ХРАНИЛИЩА ]

        public const string KEY_SAVE_DATETIME = "KEY_SAVE_DATETIME";
        public const string KEY_SAVE_GAMEDATETIME = "KEY_SAVE_GAMEDATETIME";
        public const string KEY_SAVE_LVL = "KEY_SAVE_LVL";
        public const string KEY_SAVE_EXP = "KEY_SAVE_EXP";
        public const string KEY_SAVE_GAMEDATA = "KEY_SAVE_GAMEDATA";

    #endregion [ КЛЮЧИ ХРАНИЛИЩА ]

    #region [ КОНСТАНТЫ ]

        public const int SYNC_STATUS_REQUEST_DELAY = 5;  //интервал попыток инициализации получения параметров облачной синхронизации

    #endregion [ КОНСТАНТЫ ]




    #region [ ПЕРЕМЕННЫЕ ОБЪЕКТА ]

        protected bool isInited = false;  //признак того что проинициализировались как надо
        protected bool hasSaveRequest = false;  //запрос на сохранение
        protected bool forceSyncRequest = false;  //признак синхронизации с облаком
        protected bool playerSyncRequest = false; //признак того что синхронизацию запросил сам пользователь
        protected int syncCloudIntervalCounter = 0;  //счетчик вызовов для того что бы раз в определенный интервал сохранять в облако


        protected bool hasEventListners = false;   //есть ли слушатели событий

        protected bool isSyncStatusRequest = false;  //запрос на получение статуса была ли синхронизация с облаком или нет   
        protected int syncStatusRequestTimer = 0;    //задержка перед запросом статуса синхронизации     

    #endregion [ ПЕРЕМЕННЫЕ ОБЪЕКТА ]



    #region [ СВОЙСТВА ]

        private static CloudSaveManager instance;
        public static CloudSaveManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.FindObjectsOfTypeAll<CloudSaveManager>()[0];
                }
                return instance;
            }
        }

    #endregion [ СВОЙСТВА ]



    //доп инициализация объекта
    public void Init(bool _checkLoginProcess = false, bool _checkLaterLoginRequest = false)
    {
        //если стим - валидируем открытое соединение
        GSManager.Instance.ValidateUserStatus(true, _checkLoginProcess, _checkLaterLoginRequest);

        //если облако включено - активируем
        if (SettingManager.Instance.CloudSaveEnabled && !isInited)  //если синхронизация с облаком включена и еще не была активирована
        {
            NPBinding.CloudServices.Initialise();
            isInited = true;
        }

        //назначаем слушатели событий
        if (!hasEventListners)
        {
            CloudServices.KeyValueStoreDidSynchroniseEvent += OnKeyValueStoreDidSynchronise;
            CloudServices.KeyValueStoreDidChangeExternallyEvent += OnKeyValueStoreChanged;
            hasEventListners = true;
        }
    }


    //отключает локально механизм синхронизации
    public void Disable(bool _showMessage = false, bool _syncSaveStatusToCloud = false)
    {
        //отключаем синхронизацию в локальнной настройке
        if (SettingManager.Instance.CloudSaveEnabled)
        {
            SettingManager.Instance.CloudSaveEnabled = false;
            if (_showMessage) InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0458"));  //Автоматическая синхронизация отключена.
        }

        //обнуляем значения слушаетелей событий
        if (hasEventListners)
        {
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnKeyValueStoreDidSynchronise;
            CloudServices.KeyValueStoreDidChangeExternallyEvent -= OnKeyValueStoreChanged;
            hasEventListners = false;
        }

        //сохраняем признак того что синхронизация локально была отключена (до последующей перезагрузки)
        if (_syncSaveStatusToCloud == true)
        {
            NPBinding.CloudServices.SetDouble("PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE", 0);
            NPBinding.CloudServices.Synchronise();
        }

        //сохраняем в настройках
        SettingWindowController.Instance.InitSyncToggleView();
    }


    //локально включает механизм синхронизации
    public void Enable(bool _doSaveRequest = true)
    {
        if (!SettingManager.Instance.CloudSaveEnabled)
        {
            //обнуляем флаг подключения из за того то функция используется для отката признака изменения синхронизации, а не для согласия на включение синхронизации
            GSManager.Instance.forceCanAutoLogin = true;

            SettingManager.Instance.CloudSaveEnabled = true;  //включаем синхронизацию в локальных настройках
            this.Init();
            if (_doSaveRequest) DoSaveRequest(true);  //отправляем данные на сервер как будто бы синхронизация была только что подключена (для того что бы данные с облака восстановились локально)
        }
    }


    //выполняет запрос на получение статуса синхронизации с облаком (была синхронизация или нет) - запрос отправляется вне зависимости от настроекпериодичности сохранения настроек в облако
    public void DoSyncStatusRequest()
    {
        //если сейчас синхронизация с облаком отключена
        if (!SettingManager.Instance.CloudSaveEnabled)
        {
            //моментально включаем синхронизацию
            SettingManager.Instance.CloudSaveEnabled = true;
            this.Init();

            //выключаем обратно
            SettingManager.Instance.CloudSaveEnabled = false;
        }

        isSyncStatusRequest = true;
        syncStatusRequestTimer = 0;
        NPBinding.CloudServices.Synchronise();
    }


    /// <summary>
    ///Получает признак того что синхронизация в облаке была вообще когда-то включена (именно с текущим созданным аккаунтом GooglePlay /AppStore /Steam)
    ///Если синхронизация была включена - функции Restore и Save уже закрыты и их можно использовать
    ///Если синхронизация ранее не была включена - синхронизация подключается и данная функция вызывается еще один раз
    /// </summary>
    protected void GetSyncStatusFromCloud()
    {
        bool isCloudSyncStarted = !AbstractDataSaveManager.StrIsNull(NPBinding.CloudServices.GetString(KEY_SAVE_DATETIME));   //была ли конкретно синхронизация с облаком с момента создания аккаунта
        bool cloudSaveEnabled = NPBinding.CloudServices.GetBool("PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE");  //проверяет (boolean) был ли автоматическая синхронизация отключена на последней активированной автоматической синхронизации (НА ЛЮБОМ девайсе)
        bool isCloudEnabled = (isCloudSyncStarted == false || cloudSaveEnabled == true);  //признак того была ли синхронизация подключена до этого юзера или он ее только что запустил
        if (SettingManager.Instance.CloudSaveEnabled != isCloudEnabled)  //если локально признак синхронизации был отключен, но при этом с облаком не было даже ни одной синхронизации
        {
            if (isCloudEnabled)
            {
                this.Enable(false);  //момент синхронизации сейчас будет моментально остановлен, а вызовет его только тогда когда будет совершен первый платеж в облако (для того что бы он не перезатер там ничего лишнего)
            }
            else
            {
                this.Disable(false, false);  //функция отключает синхронизацию ничего в облако при этом не сохраняя 
            }
        }

        if (SettingManager.Instance.CloudSaveEnabled)
        {
            //синхронизируем
            SaveToCloud(true);
            RestoreFromCloud();

            hasSaveRequest = false;  //обнуляем в любом случае, т.к. сохранение идет вне зависимости от таймера
        }
        else
        {
            Disable(false, false);
        }

        SettingWindowController.Instance.EnableAutoSyncToggle(true);  //активируем панельку изменения признака синхронизации
        SettingWindowController.Instance.InitSyncToggleView();  //показываем ее, если надо
    }


    //получает статус (успешно/неуспешно) синхронизации
    protected void OnKeyValueStoreDidSynchronise(bool _success)
    {
        if (_success)
        {
            if (isSyncStatusRequest)  //была синхронизация
            {
                syncStatusRequestTimer = 0;
                isSyncStatusRequest = false;

                GetSyncStatusFromCloud();
                return;
            }
            else
            {
                if (hasSaveRequest)  //если был запрос на сохранение 
                {
                    SaveToCloud(playerSyncRequest);  //сохраняем
                    hasSaveRequest = false;
                }

                RestoreFromCloud();
            }

        }
        else
        {
            ProfileSyncDialog.Instance.Show(ProfileSyncDialog.DialogType.SyncError);
            if (StockManager.Instance.GSSendErrors) InfoPanelController.Instance().SendMessage2Server(String.Format("CloudSaveManager.OnKeyValueStoreDidSynchronise _success = false"));
        }
        if (forceSyncRequest)
        {
            forceSyncRequest = false;

            if (!SettingManager.Instance.CloudSaveEnabled) Disable(false, false);
        }
        playerSyncRequest = false;  //обнуляем синхронизацию от пользователя

        SettingWindowController.Instance.SetActiveSyncButton(true);
    }

    //вызывается когда из-за пределов приложения изменились данные по синхронизации и приложение получило признак этого изменения
    private void OnKeyValueStoreChanged(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys)
    {
    }


    //этот вариант после нажатия кнопки синхронизации в окршке профиля - установка в сейв настроек и игры и сохранение в облако
    public void SetAllDataToCloud(bool _setNewGameDate = false)
    {
        if (_setNewGameDate)
        {
            Singleton.Instance.gameDataManager.SetNewGameDateTime();
        }

        if (GSManager.Instance.CloudIsReady(true))
        {
            string gameDataStr = Singleton.Instance.gameDataManager.GetSaveString();
            if (!AbstractDataSaveManager.StrIsNull(gameDataStr))  //если в облако сохраняемые данные не пустые
            {
                NPBinding.CloudServices.SetString(KEY_SAVE_GAMEDATETIME, Singleton.Instance.gameDataManager.GameDateTimeStr);
                NPBinding.CloudServices.SetLong(KEY_SAVE_LVL, Singleton.Instance.gameDataManager.playerState.Lvl);
                NPBinding.CloudServices.SetLong(KEY_SAVE_EXP, Singleton.Instance.gameDataManager.playerState.Experience);
                NPBinding.CloudServices.SetString(KEY_SAVE_DATETIME, SettingManager.DateTime2Str(Singleton.CurrentDateTime));
                NPBinding.CloudServices.SetString(KEY_SAVE_GAMEDATA, gameDataStr);
                SetPlayerPrefs();

                NPBinding.CloudServices.Synchronise();  //синхронизировать сохраняемые данные
            }
        }
    }


    //1) Функционал по синхронизации (получает данные по облачной синхронизации и отсылает при необходимости)
    protected void SaveToCloud(bool _forceSave = false)
    {
        try
        {
            if (Singleton.Instance.gameDataManager != null)
            {
                //очищаем таймер запроса синхронизаии (даже если он вызван не будет)
                hasSaveRequest = false;
                playerSyncRequest = false;

                //вычисляем данные из облака
                DateTime cloudGameDateTime = SettingManager.Str2DateTime(NPBinding.CloudServices.GetString(KEY_SAVE_GAMEDATETIME), "yyyy-MM-dd HH:mm:ss");
                long cloudLvl = NPBinding.CloudServices.GetLong(KEY_SAVE_LVL);
                long cloudExp = NPBinding.CloudServices.GetLong(KEY_SAVE_EXP);

                if (Singleton.Instance.gameDataManager.gameDateTime > cloudGameDateTime ||
                    (Singleton.Instance.gameDataManager.gameDateTime == cloudGameDateTime && Singleton.Instance.gameDataManager.playerState.Lvl > cloudLvl) ||
                    (Singleton.Instance.gameDataManager.gameDateTime == cloudGameDateTime && Singleton.Instance.gameDataManager.playerState.Lvl == cloudLvl && Singleton.Instance.gameDataManager.playerState.Experience > cloudExp) ||
                    (_forceSave == true && Singleton.Instance.gameDataManager.gameDateTime == cloudGameDateTime && Singleton.Instance.gameDataManager.playerState.Lvl == cloudLvl && Singleton.Instance.gameDataManager.playerState.Experience == cloudExp)
                    )  //если данные по сохранению из игры новее чем с облака
                {
                    SetAllDataToCloud();
                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogError(String.Format("CloudSaveManager.SaveToCloud() | {0}", ex.Message));
        }
    }

    //вычисляет объект игрового менеджера из облака
    public GameDataManager GetGameDataManagerFromCloud()
    {
        string gameDataStr = NPBinding.CloudServices.GetString(KEY_SAVE_GAMEDATA);
        GameDataManager tmpGameDataManager = GameDataManager.ResotreFromStr(gameDataStr);

        return tmpGameDataManager;
    }


    //2) Функционал по восстановлению данных
    protected void RestoreFromCloud()
    {
        try
        {
            if (Singleton.Instance.gameDataManager != null)
            {
                //вычисляем данные из облака
                DateTime cloudGameDateTime = SettingManager.Str2DateTime(NPBinding.CloudServices.GetString(KEY_SAVE_GAMEDATETIME), "yyyy-MM-dd HH:mm:ss");
                long cloudLvl = NPBinding.CloudServices.GetLong(KEY_SAVE_LVL);
                long cloudExp = NPBinding.CloudServices.GetLong(KEY_SAVE_EXP);

                if (Singleton.Instance.gameDataManager.gameDateTime < cloudGameDateTime ||
                    (Singleton.Instance.gameDataManager.gameDateTime == cloudGameDateTime && Singleton.Instance.gameDataManager.playerState.Lvl < cloudLvl) ||
                    (Singleton.Instance.gameDataManager.gameDateTime == cloudGameDateTime && Singleton.Instance.gameDataManager.playerState.Lvl == cloudLvl && Singleton.Instance.gameDataManager.playerState.Experience < cloudExp)
                    )  //если данные по сохранению в облаке новее чем в игре
                {
                    //формируем объект игровой базы 
                    GameDataManager tmpGameDataManager = GetGameDataManagerFromCloud();

                    //сравниваем время диапазона данных по игре из облака и локально
                    if (Singleton.Instance.gameDataManager.gameDateTime < tmpGameDataManager.gameDateTime ||
                        (Singleton.Instance.gameDataManager.gameDateTime == tmpGameDataManager.gameDateTime && Singleton.Instance.gameDataManager.playerState.Lvl < tmpGameDataManager.playerState.Lvl) ||
                        (Singleton.Instance.gameDataManager.gameDateTime == tmpGameDataManager.gameDateTime && Singleton.Instance.gameDataManager.playerState.Lvl == tmpGameDataManager.playerState.Lvl && Singleton.Instance.gameDataManager.playerState.Experience < tmpGameDataManager.playerState.Experience)
                        )
                    {
                        //открываем диалог с запросом на восстановление данных через сервис
                        ProfileSyncDialog.Instance.Show(tmpGameDataManager);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format("CloudSaveManager.RestoreFromCloud() | {0}", ex.Message));
        }
    }


    //выполняет запрос от playerState что сейчас необходимо отправить данные на сервер
    public void DoSaveRequest(bool _forceSave = false)
    {
        if (Singleton.Instance.gameDataManager != null)
        {
            if (SettingManager.Instance.CloudSaveEnabled || _forceSave)  //если автосинхронизация подключена или не подключена, но _forceSave = true
            {
                if (GSManager.Instance.CloudIsReady(true))
                {
                    hasSaveRequest = true;
                    playerSyncRequest = _forceSave;

                    //включаем синхронизацию для того что бы запрос ушел при нажатии кнопки ОК в настройках игрока
                    if (!SettingManager.Instance.CloudSaveEnabled && _forceSave)
                    {
                        forceSyncRequest = true;  //очищает кнопку синхронизации после ее получения

                        //моментально включаем синхронизацию
                        SettingManager.Instance.CloudSaveEnabled = true;
                        this.Init();

                        //выключаем обратно
                        SettingManager.Instance.CloudSaveEnabled = false;
                    }

                    NPBinding.CloudServices.Synchronise();
                }
            }
        }
    }


    //возвращает последнюю дату синхронизации с облаком
    public string GetSyncDateStr()
    {
        string tmpStr = NPBinding.CloudServices.GetString(KEY_SAVE_DATETIME);
        if (!AbstractDataSaveManager.StrIsNull(tmpStr))
        {
            DateTime tmpDateTime = SettingManager.Str2DateTime(tmpStr, "yyyy-MM-dd HH:mm:ss");
            try
            {
                tmpStr = tmpDateTime.ToString("dd.MM.yyyy HH:mm:ss");
            }
            catch { }
        }

        if (AbstractDataSaveManager.StrIsNull(tmpStr)) tmpStr = "--.--.---- --:--:--";  //обозначает что данных в облаке нет

        string tmpReturn = String.Format("{0} {1}", LangManager.Translate("LBLY0459"), tmpStr);  //Последняя синхронизация:

        return tmpReturn;
    }


    //доп универсальная проверка интервалов синхронизации
    public void ProcessSyncByInterval()
    {
        try
        {
            if (SettingManager.Instance.CloudSaveEnabled && StockManager.Instance.SyncCloudInterval > 0 && syncCloudIntervalCounter > StockManager.Instance.SyncCloudInterval)  //периодическая проверка с сервера облака на наличие новых данных (и отсылка этих данных в облако если есть такой запрос)
            {
                syncCloudIntervalCounter = 0;
                DoSaveRequest();
            }

            if (isSyncStatusRequest)
            {
                if (syncStatusRequestTimer >= SYNC_STATUS_REQUEST_DELAY && Application.internetReachability != NetworkReachability.NotReachable)  //счетчик попытки получения сведений о запросе в облако
                {
                    DoSyncStatusRequest();
                }

                syncStatusRequestTimer++;
            }

            syncCloudIntervalCounter++;
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format("CloudSaveManager.ProcessSyncByInterval() | {0}", ex.Message));
        }
    }


    public enum PrefsDataType
    {
        strType = 0,
        intType = 1
    }


    //получает ассоциативный массив ключей плэйер префсов и типов данных, которые мы с ними сохраняем - НЕ связано с версией уровня прежде всего (с версией только то что сохраняем на уровне)
    public Dictionary<string, PrefsDataType> GetPlayerPrefsKeyList()
    {
        Dictionary<string, PrefsDataType> outDictionary = new Dictionary<string, PrefsDataType>();

        //оценка игры
        outDictionary.Add("FeedbackState_v4", PrefsDataType.intType);

        //окно первозапуска
        outDictionary.Add("PLAYER_PREF_INSTALL_DATE_V1", PrefsDataType.strType);
        outDictionary.Add("IS_FIRST_RUN_PREFS_NAME", PrefsDataType.intType);
        outDictionary.Add("PLAYER_PREF_BACKTRACK", PrefsDataType.intType);
        outDictionary.Add("PLAYER_PREF_OTHERSOUNDS", PrefsDataType.intType);
        outDictionary.Add("PLAYER_PREF_FIRST_WINDOW_CLOSED", PrefsDataType.intType);

        //бесплатные голды
        outDictionary.Add("PLAYER_PREF_GET_FREE_COINS_SHOWN", PrefsDataType.intType);

        //настройки 
        outDictionary.Add("PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE", PrefsDataType.intType);
        outDictionary.Add("PLAYERPREFS_KEY_FORCE_GS_AUTOLOGIN", PrefsDataType.intType);
        outDictionary.Add("PLAYERPREFS_KEY_LOGIN_REQUEST_STATUS", PrefsDataType.intType);
        outDictionary.Add("PLAYERPREFS_KEY_LOGIN_REQUEST_LAST_DT", PrefsDataType.intType);
        outDictionary.Add("PLAYERPREFS_KEY_RATING_GUID", PrefsDataType.strType);
        outDictionary.Add("PLAYERPREFS_KEY_RATING_NAME", PrefsDataType.strType);
        outDictionary.Add("PLAYERPREFS_KEY_RATING_COUNTRY", PrefsDataType.intType);
        return outDictionary;
    }


    //устанавливает в облако параметры плеерпрефсов согласно их типам
    protected void SetPrefsValueByType(PrefsDataType _type, string _key)
    {
        if (PlayerPrefs.HasKey(_key))
        {
            switch (_type)
            {
                case PrefsDataType.intType:
                    NPBinding.CloudServices.SetLong(_key, PlayerPrefs.GetInt(_key));
                    break;

                case PrefsDataType.strType:
                    NPBinding.CloudServices.SetString(_key, PlayerPrefs.GetString(_key));
                    break;

                default:
                    Debug.LogError(String.Format("CloudSaveManager.SetPrefsValueByType() Неизвестный тип данных {0}", _type));
                    break;
            }
        }
    }


    //получает из облака параметры плеерпрефсов согласно их типам и устанавливает оные в плеерпрефсы
    protected void GetPrefsValueByType(PrefsDataType _type, string _key)
    {
        switch (_type)
        {
            case PrefsDataType.intType:
                int tmpValueInt = (int)NPBinding.CloudServices.GetLong(_key);
                if (_key == "PLAYERPREFS_KEY_RATING_COUNTRY")  //если страна - ставим признак того что игрок рейтинга заслужил смену страны
                {
                    if (SettingManager.NeedUpdateRatingPrefsInt(tmpValueInt, _key))
                    {
                        PlayerPrefs.SetInt(_key, tmpValueInt);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt(_key, tmpValueInt);
                }
                break;

            case PrefsDataType.strType:
                string tmpValueStr = NPBinding.CloudServices.GetString(_key);
                if (_key == "PLAYERPREFS_KEY_RATING_GUID" || _key == "PLAYERPREFS_KEY_RATING_NAME")  //если данные по рейтингу
                {
                    if (SettingManager.NeedUpdateRatingPrefsStr(tmpValueStr, _key))
                    {
                        PlayerPrefs.SetString(_key, tmpValueStr);
                    }
                }
                else
                {
                    PlayerPrefs.SetString(_key, tmpValueStr);
                }           
                break;

            default:
                Debug.LogError(String.Format("CloudSaveManager.GetPrefsValueByType() Неизвестный тип данных {0}", _type));
                break;
        }
    }


    //сохраняет в облако параметры настроек для прибора
    public void SetPlayerPrefs()
    {
        try
        {
            Dictionary<string, PrefsDataType> settings = GetPlayerPrefsKeyList();
            foreach (string _k in settings.Keys)
            {
                SetPrefsValueByType(settings[_k], _k);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format("CloudSaveManager.SetPlayerPrefs() | {0}", ex.Message));
        }
    }


    //восстанавливает из облака параметры для локальных настроек прибора
    public void GetPlayerPrefs()
    {
        try
        {
            //статус синхронизации исключается из восстановления, т.к. применяется тока один раз - при запуске игры
            bool cloudIsSyncState = SettingManager.Instance.CloudSaveEnabled;

            Dictionary<string, PrefsDataType> settings = GetPlayerPrefsKeyList();
            foreach (string _k in settings.Keys)
            {
                GetPrefsValueByType(settings[_k], _k);
            }

            SoundManager.Instance().InitBacktrackSound();  //повторно инициализируем музыку для зацикленности

            //если статус синхронизации поменялся - меняем его обратно
            if (SettingManager.Instance.CloudSaveEnabled != cloudIsSyncState)
            {
                if (cloudIsSyncState)
                {
                    Enable(false);  //подключение без сохранения в облако
                }
                else
                {
                    Disable(false, false);  //отключение без сохранения в облако
                }

                SettingWindowController.Instance.InitSyncToggleView();  //обновляем панельку переключения синхронизации на тот случай если она была активирована
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format("CloudSaveManager.GetPlayerPrefs() | {0}", ex.Message));
        }
    }

}
