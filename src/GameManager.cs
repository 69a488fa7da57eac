/*
 * Drives the game's lifecycle from one MonoBehaviour. Start runs a fixed sequence of startup
 * steps, each in its own try/catch that reports through SendException with a distinct number, so a
 * failing step does not stop the later ones. InitGame creates or accepts the game data object,
 * prepares it, and loads the current workshop through LoadWorkshop, which first clears every
 * tracked scene object. Update ticks the managers about once per second. StartNewGame and
 * RestartGameFromCloud delete the saves, rerun InitGame and refresh the UI. Objects created
 * through the Instantiate helpers are kept in two lists so the Destroy helpers can remove them
 * later.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using msg = UnityEngine.Debug;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.IO;

public class GameManager : MonoBehaviour
{
    public const string CANVAS_MAINBUTTON_UINAME = "CanvasMainButtons";
    public const string TAG_IGNORE_CAM_CANVAS = "IgnoreCamCanvas";
    public static bool canSave = true;

    /// <summary>
    /// Scene objects created by the InstantiateSceneObject overloads. DestroyGOScene removes an
    /// entry and destroys its object in the same call, which keeps this list and the scene in step;
    /// ClearDynamicGOList empties it.
    /// </summary>
    public List<GameObject> dynamicGOList = new List<GameObject>();
    /// <summary>
    /// UI objects handed out by InstantiateUIObject, whether pooled or newly instantiated;
    /// DestroyGOUI removes them.
    /// </summary>
    public List<GameObject> uiGOList = new List<GameObject>();

    public const int CURRENT_VERSION = -1000; //Если меняется серд. орг. или чита то присваиваем, иначе это просто для отслеживания версии

    /// <summary>
    /// Removes the object from the tracking list and then destroys it. If the object is not in the
    /// list, List.Remove just returns false and the object is still destroyed.
    /// </summary>
    public void DestroyGOScene(GameObject _go){
        dynamicGOList.Remove(_go);
        Destroy(_go);
    }

    /// <summary>
    /// Pooled objects go back to the pool instead of being destroyed, so PoolManager.GetObject in
    /// InstantiateUIObject can hand them out again. The Component returned by GetComponent converts
    /// to true only when the component exists.
    /// </summary>
    public void DestroyGOUI(GameObject _go){
        uiGOList.Remove(_go);
        if (_go.GetComponent(typeof(PoolObject))){
            _go.GetComponent<PoolObject>().ReturnToPool();
        }else{
            Destroy(_go);
        }
    }

    public void DoDestroy(GameObject _go){
        Destroy(_go);
    }

    public void ClearDynamicGOList(){
        // Always takes element 0, because DestroyGOScene removes it from the list. The count
        // therefore drops by one on each pass, and the loop ends when it reaches zero.
        while (dynamicGOList.Count > 0){
            GameObject _go = dynamicGOList[0];
            DestroyGOScene(_go);
        }

        // Arrow UI objects are found across the whole scene, whether or not they are in uiGOList.
        // Each one goes through DestroyGOUI, so pooled arrows return to their pool.
        UIArrowController[] _uiArrowController = FindObjectsOfType<UIArrowController>();
        foreach (var item in _uiArrowController){
            DestroyGOUI(item.gameObject);
        }
    }

    /// <summary>
    /// Clears the scene, then makes the matching workshop from workshopList the current one. After
    /// that it runs the workshop's own load and then the panel and view setup, in that order. An
    /// unknown id is logged and a SystemException is thrown; when called from InitGame, that
    /// exception is reported as error 24.
    /// </summary>
    public void LoadWorkshop(string _workshopId){
        ClearDynamicGOList();
        if (Singleton.Instance.gameDataManager.workshopList.Exists(x => x.WorkshopId == _workshopId)){
            Singleton.Instance.workshopState = Singleton.Instance.gameDataManager.workshopList.Find(x => x.WorkshopId == _workshopId);
        }else{
            Debug.LogError(string.Format(@"Не найден цех {0}", _workshopId));
            throw new System.SystemException();
        }
        // Stored only after the lookup succeeded, so an unknown id is never saved as the current
        // workshop.
        Singleton.Instance.gameDataManager.curWorkshopId = _workshopId;
        Singleton.Instance.workshopState.LoadWorkshop();
        InfoPanelController.Instance().InitWorkshopPanel();
        WorkshopAnimator.Instance.InitWorkshopView();
    }

    /// <summary>
    /// A null argument means a normal start: a new GameDataManager is created and loaded from
    /// storage. A non-null one, as from a cloud restore, is used as it is, and Load is skipped.
    /// Each step reports its own number from 18 to 26, so later steps still run after an earlier
    /// one fails. Defaults and validation come before loading the workshop, because the workshop id
    /// is read from the prepared data.
    /// </summary>
    public void InitGame(GameDataManager _gameDataManager = null){
        try{
            if (_gameDataManager == null){
                Singleton.Instance.gameDataManager = new GameDataManager();
            } else{
                Singleton.Instance.gameDataManager = _gameDataManager;
            }
        }catch(System.Exception _e){
            SendException(_e, 18);
        }
        try{
            if (_gameDataManager == null)
                Singleton.Instance.gameDataManager.Load();
        }catch(System.Exception _e){
            SendException(_e, 19);
        }

        try{
            Singleton.Instance.gameDataManager.InitDefault();
        }catch(System.Exception _e){
            SendException(_e, 20);
        }
        try{
            Singleton.Instance.gameDataManager.ValidateData();
        }catch(System.Exception _e){
            SendException(_e, 21);
        }

        try{
            // The isInited guard keeps resources from loading a second time when InitGame runs
            // again from StartNewGame or RestartGameFromCloud.
            if (!ResourceManager.Instance.isInited)
                ResourceManager.Instance.LoadResources();
        }catch(System.Exception _e){
            SendException(_e, 22);
        }

        try{
            Singleton.Instance.researchManager.InitDefault();
        }catch(System.Exception _e){
            SendException(_e, 23);
        }
        try{
            // Uses the current workshop id held by the data just prepared; an id missing from
            // workshopList makes LoadWorkshop throw.
            LoadWorkshop(Singleton.Instance.gameDataManager.curWorkshopId);
        }catch(System.Exception _e){
            SendException(_e, 24);
        }
        try{
            PlayersTargetState.LoadPlayersTargets();
        }catch(System.Exception _e){
            SendException(_e, 25);
        }
        try{
            Singleton.Instance.gameDataManager.specOfferManager.InitStage(true);
        }catch(System.Exception _e){
            SendException(_e, 26);
        }
    }

    /// <summary>
    /// Runs both checks every time, so a name that is both in the state list and in the scene logs
    /// two errors. Returns false if either check fails. Example: a name present in the list but not
    /// in the scene logs one error and returns false.
    /// </summary>
    public static bool ValidateObjectName(string _sceneObjectName, List<SceneObjectState> _list){
        bool _result = true;

        if (_list.Exists(x => x.SceneObjectId == _sceneObjectName)){
            Debug.LogError(string.Format(@"Массив уже содержит объект {0}", _sceneObjectName));
            _result = false;
        }

        // GameObject.Find only sees active objects, so an inactive object with this name does not
        // make the check fail.
        if (GameObject.Find(_sceneObjectName) != null){
            Debug.LogError(string.Format(@"Объект с именем {0} уже существует", _sceneObjectName));
            _result = false;
        }

        return _result;
    }

    /// <summary>
    /// Prefabs with a PoolObject component are taken from PoolManager by prefab name, at the
    /// prefab's position. Other prefabs are instantiated. Either way the result is tracked in
    /// uiGOList to match DestroyGOUI.
    /// </summary>
    public GameObject InstantiateUIObject(GameObject _gameObject){
        GameObject _tmpGameObject = null;
        if (_gameObject.GetComponent(typeof(PoolObject))){
            _tmpGameObject = PoolManager.GetObject(_gameObject.name, _gameObject.transform.position);
        }else{
            _tmpGameObject = Instantiate(_gameObject);
        }

        uiGOList.Add(_tmpGameObject);

        return _tmpGameObject;
    }

    /// <summary>Метод создания объекта</summary>
    public GameObject InstantiateSceneObject(GameObject _gameObject, SceneObjectState _sceneObjectState){
        GameObject _tmpGameObject = null;

        // The instance is named after its SceneObjectId, which lets ValidateObjectName detect a
        // duplicate name through GameObject.Find.
        _tmpGameObject = Instantiate(_gameObject);
        _tmpGameObject.name = _sceneObjectState.SceneObjectId;

        IsoObject _isoObject = _tmpGameObject.GetComponent<IsoObject>();
        // Scene objects are set up from their saved state through IsoObject. A prefab without that
        // component gets its instance destroyed, and an error is logged.
        if (_isoObject != null){
            _isoObject.InitFromObjectState(_sceneObjectState);
        }else{
            Destroy(_tmpGameObject);
            Debug.LogError(string.Format(@"Объект на сцене должен содержать компонент унаследованный от IsoObject"));
        }

        if (_tmpGameObject != null)
            dynamicGOList.Add(_tmpGameObject);

        return _tmpGameObject;
    }

    /// <summary>
    /// Plain overload: no renaming and no state setup, only instantiation and tracking in
    /// dynamicGOList.
    /// </summary>
    public GameObject InstantiateSceneObject(GameObject _gameObject){
        GameObject _tmpGameObject = null;

        _tmpGameObject = Instantiate(_gameObject);

        if (_tmpGameObject != null)
            dynamicGOList.Add(_tmpGameObject);

        return _tmpGameObject;
    }
    /// <summary>
    /// Вносим изменения в данные поступающие от сервера
    /// Должен выполниться хотя бы один раз при каждом старте игры
    /// </summary>
    public void StartInit(){
        // Each machine kind is added only when it is missing, so repeated runs create no
        // duplicates. AutomaticLathe and PipecuttingMachineCNC are added only when TurningCNC is
        // already available. Example: starting from {CrankPress, TurningCNC}, the list gains
        // BandSawMachine, AutomaticLathe, PipecuttingMachineCNC and GuillotineShears.
        try{
            //Востановленные сервисники
            if (Singleton.Instance.gameDataManager != null){
                if (!Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists(x => x == MachineDescription.KindOfMachine.CrankPress)){
                    Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(MachineDescription.KindOfMachine.CrankPress);
                }
            }
            if (Singleton.Instance.gameDataManager != null){
                if (!Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists(x => x == MachineDescription.KindOfMachine.BandSawMachine)){
                    Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(MachineDescription.KindOfMachine.BandSawMachine);
                }
            }
            if (Singleton.Instance.gameDataManager != null){
                if (!Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists(x => x == MachineDescription.KindOfMachine.AutomaticLathe)){
                    if (Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists(x => x == MachineDescription.KindOfMachine.TurningCNC)){
                        Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(MachineDescription.KindOfMachine.AutomaticLathe);
                    }
                }
            }
            if (Singleton.Instance.gameDataManager != null){
                if (!Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists(x => x == MachineDescription.KindOfMachine.PipecuttingMachineCNC)){
                    if (Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists(x => x == MachineDescription.KindOfMachine.TurningCNC)){
                        Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(MachineDescription.KindOfMachine.PipecuttingMachineCNC);
                    }
                }
            }
            if (Singleton.Instance.gameDataManager != null){
                if (!Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists(x => x == MachineDescription.KindOfMachine.GuillotineShears)){
                    Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(MachineDescription.KindOfMachine.GuillotineShears);
                }
            }
            // Resets the main engineer's research total time from its description; this is skipped
            // when there is no such research state.
            ResearchState _mainEngineerResearchState = BotButtonsController.MainEngineerResearchState;
            if (_mainEngineerResearchState != null){
                _mainEngineerResearchState.SetTotalTime(_mainEngineerResearchState.ResearchDescription.totalTime);
            }
            ResearchManager.InitTotalTimeResearchState(ResearchDescription.ResearchType.PremiumWorker);
            ResearchManager.InitTotalTimeResearchState(ResearchDescription.ResearchType.PremiumEngineer);
            ResearchManager.InitTotalTimeResearchState(ResearchDescription.ResearchType.PremiumRepairer);
        }catch (Exception _e){
            // Only the message is logged here, and execution continues to the tile block below.
            Debug.LogError(_e.Message);
        }

        //Бпаваемся от плиток
        try{
            // Clears every workshop's unwalkable and busy tile lists once. After the flag is set,
            // later calls skip this block.
            if (Singleton.Instance.gameDataManager != null && !Singleton.Instance.gameDataManager.wsTileListIsClear){
                foreach (var item in Singleton.Instance.gameDataManager.workshopList){
                    item.unwalkableTilesList.Clear();
                    item.busyTilesList.Clear();
                }
                Singleton.Instance.gameDataManager.wsTileListIsClear = true;
            }
        }catch (Exception _e){
            Debug.LogError(_e.Message);
        }
        // Lets the UI event system send pointer events to 2D colliders through the main camera.
        // This line is outside the try blocks, so an exception here reaches Start, which reports
        // it as 14.
        Camera.main.gameObject.AddComponent<UnityEngine.EventSystems.Physics2DRaycaster>();
    }

	/// <summary>
	/// Logs the message, then sends the same text to the server. Example: number 24 with message
	/// "X" gives "GameManager_ERROR_24 X". A failure while sending is caught and logged, so this
	/// method never throws to its caller.
	/// </summary>
	public static void SendException(Exception _e, int _num){
        Debug.LogError(string.Format(@"GameManager_ERROR_{1} {0}", _e.Message, _num));
        try{
            InfoPanelController.Instance().SendMessage2Server(string.Format(@"GameManager_ERROR_{1} {0}", _e.Message, _num));
        }catch{
            Debug.LogError(string.Format(@"Ошибка отправки сообщения об ошибке SendException()"));
        }
	}

    /// <summary>
    /// The order matters. Singleton is initialised before any game data is used, and buttons are
    /// enabled before InitGame while colliders are enabled only after it. IsFirstRunGame is read by
    /// earlier steps before it is set to false.
    /// </summary>
    void Start(){
        #region Игра не должна засыпать
        // Keeps the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        #endregion

        #region Записываем данные устанновк игры
        try{
            // On the first run, records the install date and resets the first-window and
            // free-coins flags. On later runs, the first window counts as already closed.
            if (Singleton.IsFirstRunGame){
                SettingManager.InstallDate = SettingManager.DateTime2Str(DateTime.Now);
                SettingManager.Instance.FirstWindowIsClosed = false;
                SettingManager.Instance.GetFreeCoinsWasShown = false;     
            }else{      
                SettingManager.Instance.FirstWindowIsClosed = true;       
            }
        }catch (Exception _e){
            SendException(_e, 1);
        }
        #endregion
        #region Инициализация синглтона
        try{
            Singleton.Instance.Init();
        }
        catch (Exception _e){
            SendException(_e, 2);
        }
        #endregion
        #region Отправляем ссылку себя в Синглтон
        try{
            Singleton.Instance.gameManager = this;
        }catch (Exception _e){
            SendException(_e, 3);
        }
        #endregion
        #region Активация всех кнопок, колайдеров. По умолчанию неактивны
        try{
            UIManager.SetActiveAllButtons(true);
        }catch (Exception _e){
            SendException(_e, 4);
        }
        #endregion
        #region Иньиацилизация игры
        try{
            InitGame(null);
        }catch (Exception _e){
            SendException(_e, 5);
        }
        #endregion
        #region Чтобы кнопки заработали
        try{
            UIManager.SetActiveAllColliders(true);
        }catch (Exception _e){
            SendException(_e, 6);
        }
        #endregion
		#region Запускаем модуль покупок
        try{
            // Purchases are initialised only when some network is reachable; with no network, this
            // start skips store initialisation.
            if (Application.internetReachability != NetworkReachability.NotReachable){
                IAPButton.IAPButtonStoreManager.Instance.Init();
            }
        }catch (Exception _e){
            SendException(_e, 7);
        }
        #endregion
        #region Проверяем нет ли завершенных целей
        try{
            PlayersTargetState.RefrashTargetsAlarmCircle();
        }catch (Exception _e){
            SendException(_e, 8);
        }
        #endregion
        #region Проварка выполнения услоий заказа
        try{
            OrderManager.RefrashOrdersAlarmCircle();
        }catch (Exception _e){
            SendException(_e, 9);
        }
        #endregion
        #region Проверка доступных отзывов
        try{
            FeedbackController.Instance.ShowDialog();
        }catch (Exception _e){
            SendException(_e, 10);
        }
        #endregion
        #region Проверяем доступность награды за посещение сайта
        try{
            EveryDayRewardState.ActivateIfLoaded();
        }catch (Exception _e){
            SendException(_e, 11);
        }
        #endregion
        #region Завершение загрузки игры
        try{
            //Статистика, обновления
            if (Singleton.Instance.gameDataManager.isFirstRun){
                AnalyticsController.Instance.LvlUpCustomEvent();
                Singleton.Instance.gameDataManager.isFirstRun = false;
            }
            if (Singleton.IsFirstRunGame){
                Singleton.Instance.gameDataManager.startGame = Singleton.CurrentDateTime;
            }
        }catch (Exception _e){
            SendException(_e, 12);
        }
        #endregion
        #region Изменение по первой инициализации игры
        try{
            // Must run after every check of IsFirstRunGame above, or the first-run branches would
            // not run on a first start.
            Singleton.IsFirstRunGame = false;
        }catch (Exception _e){
            SendException(_e, 13);
        }
        #endregion
        #region StartInit
        try{
            StartInit();
        }catch (Exception _e){
            SendException(_e, 14);
        }
        #endregion
        #region проверяем можно ли сохранять игру (игра должна сериализуватся полность)
        try{
            // Serializes the whole game data into a throwaway memory stream only to find out
            // whether serialization fails, which is reported as 15. Nothing is written to storage.
            MemoryStream _memoryStream = new MemoryStream();
            AbstractDataSaveManager.ConstructBinaryFormatter().Serialize(_memoryStream, Singleton.Instance.gameDataManager);
        }catch (Exception _e){
            SendException(_e, 15);
        }
        #endregion
        #region Сбрасываем бэйдж нотификаций
        try{
            NotifController.Instance.ClearNotifList();            
        }catch (Exception _e){
            SendException(_e, 16);
        } 
        #endregion
        #region check onSiteScreen
        try{
            PlayersTargetState_GetFreeCoins.DoActivate();
        }catch (Exception _e){
            SendException(_e, 27);
        }
        #endregion
        #region Проверяем данные облака
        try{
            // The game time is reinitialised before the online service and cloud saving are
            // started, and only then is a save requested.
            Singleton.Instance.gameDataManager.ReInitGameDateTime();
            GSManager.Instance.Init();
            CloudSaveManager.Instance.Init(true, true);
            CloudSaveManager.Instance.DoSaveRequest(false);
        }catch (Exception _e){
            SendException(_e, 28);
        }
        #endregion
        #region Отображаем верные цены на шаблонах предметов
        try{
            WorkshopItemRepository.RecalcPrice(false);
        }catch (Exception _e){
            SendException(_e, 29);
        }
        #endregion
        #region Ресурвы для рекламы
        try{
            AdvertManager.Instance.Init();
        }catch (Exception _e){
            SendException(_e, 30);
        }
        #endregion
        #region Активируем модификации версии 1.1
        try{
            // Version 1.1 changes run here on every start; RestartGameFromCloud repeats the same
            // sequence after a restore.
            ActivateVersion_1_1();
        }catch (Exception _e){
            SendException(_e, 31);
        }
        #endregion
        #region Проверка уровня поножнованности оборудования
        try{
            Singleton.Instance.gameDataManager.ValidateFullDegradation_v_1_1();
            PlayersTargetEduState_V11.GetEduMoneyOldPlayer();
            Singleton.Instance.gameDataManager.ReinitSpeedFactors();
            OrderCard.ReinitStatusAll();
            FraudManager.Instance.ValidateLocalTime();
            NewsManager.ShowNews();
        }catch (Exception _e){
            SendException(_e, 32);
        }
        #endregion
    }

    /// <summary>Метод запускается для выполнения действий при обновлении игры версии 1.1</summary>
    public void ActivateVersion_1_1(){
        OrderActiveState.ClearAllBoxEvents(true);
    }

    /// <summary>
    /// Seconds of frame time collected since the last tick.
    /// </summary>
    private float tickDelay = 0f;

    /// <summary>Раз в секунду вызывает секундные обновления состояний игры</summary>
    void Update(){
        // A tick runs only after at least one second has passed and the game data exists. The
        // counter is reset to zero instead of reduced by one, so the surplus is dropped. Example:
        // frames of 0.6 s and 0.6 s reach 1.2, a tick runs, and the 0.2 s surplus is discarded.
        tickDelay += Time.deltaTime;
        // While the game data is missing, the counter keeps growing, so the first frame after the
        // data appears runs a tick at once.
        if (tickDelay < 1f || !Singleton.Instance.IsGameDataManagerNotNull())
            return;
        tickDelay = 0f;
        Singleton.Instance.orderManager.UpdateStates();
        Singleton.Instance.hrManager.UpdateStates();
        Singleton.Instance.researchManager.UpdateStates();
        WorkshopState.UpdateStates();
        Singleton.Instance.machineManager.UpdateRepairedMachines();
        Singleton.Instance.gameDataManager.factoryState.ProcessTimer();
        Singleton.Instance.gameDataManager.factoryStatsManager.ProcessTimer();
        Singleton.Instance.gameDataManager.CompareSpeedFactors();
        Singleton.Instance.uiManager.UpdateStates();
        AdvertManager.Instance.ProcessTimer();
        DonateWindowController.Instance.ProcessTimer();
        CloudSaveManager.Instance.ProcessSyncByInterval();
        StockManager.Instance.Process();
        FraudManager.Instance.ProcessSendServerLockMessage();
        MainEngineerMessageWindowController.Instance.ProcessQueue();
        MainEngineerMessageWindowController.Instance.ShowMessageFromQueue();
        InfoActionDialogController.Instance().ShowMessageFromQueue();
        SettingWindowController.Instance.DoTimer();
        PromocodeWindowController.Instance.UpdateDelay();
        GSManager.Instance.ProcessUserLoginRequest();
        // Stamped after all managers have been processed in this tick.
        Singleton.Instance.gameDataManager.lastUpdateTick = Singleton.CurrentDateTime;
    }

    /// <summary>
    /// Does nothing when there is no game data. Otherwise the logout time is recorded before the
    /// data is saved.
    /// </summary>
    public void SaveGame(){
        if (Singleton.Instance.gameDataManager != null) {
            FraudManager.SaveLogOutDateTime();
            Singleton.Instance.gameDataManager.Save();
        }
    }

    /// <summary>
    /// Saves first, then schedules the local notifications.
    /// </summary>
    void OnApplicationQuit(){
        SaveGame();
        NotifController.Instance.AddAllNotifs();
    }

    void OnApplicationFocus(bool _focusStatus){
        // Losing focus resets the badge and schedules notifications without saving; saving happens
        // in OnApplicationPause. Regaining focus clears the notifications and rechecks dialogs and
        // rewards.
        if (!_focusStatus){
            NotifController.Instance.ResetAppBadgeIcon();
            NotifController.Instance.AddAllNotifs();
        }else{
            NotifController.Instance.ClearNotifList();
            FeedbackController.Instance.ShowDialog();
            EveryDayRewardState.ActivateIfLoaded();
        }
    }

    void OnApplicationPause(bool _pauseStatus){
        // Pausing saves the game and prepares notifications. Resuming checks the local time first,
        // then refreshes the dialogs and requests a cloud save.
        if (_pauseStatus){
            SaveGame();
            NotifController.Instance.ResetAppBadgeIcon();
            NotifController.Instance.AddAllNotifs();
            EveryDayRewardState.ActivateIfLoaded();
            NewsManager.ResetNews();
        }else{
            FraudManager.Instance.ValidateLocalTime();
            NotifController.Instance.ClearNotifList();
            FeedbackController.Instance.ShowDialog();
            PlayersTargetState_GetFreeCoins.DoActivate();
            GSManager.Instance.ValidateUserStatus(false, true, false);
            CloudSaveManager.Instance.DoSaveRequest(false);
            NewsManager.ShowNews();
        }
    }

    /// <summary>Метод вызывается при СБРОСЕ игры</summary>
    public void StartNewGame(){
        // The flag stays set for the whole reset and is cleared on the last line of this method.
        Singleton.isStartNewGame = true;
        AnalyticsController.Instance.StartNewGameEvent();
		ClearDynamicGOList();

		// Every stored copy and the preference entry are cleared before InitGame runs. InitGame,
		// called with no argument, then creates and loads a new GameDataManager.
		Singleton.Instance.gameDataManager.DeleteSaves();
        PlayerPrefs.SetString("PREFSKEY_GAMEDATA_1", String.Empty);

		Singleton.Instance.gameDataManager.DeleteSavesBkp();
		Singleton.Instance.gameDataManager.DeleteSavesDubleBkp();
		Singleton.Instance.gameDataManager.DeleteNativeBkp();

		InitGame();
		Singleton.Instance.gameDataManager.isFirstRun = false;//Этот ключ сбрасывается только для того чтобы не переустанавливать игру а так все ок
		Singleton.Instance.gameDataManager.startGame = Singleton.CurrentDateTime;
        Singleton.Instance.gameDataManager.Save();

		// Once the new data exists, the UI, panels, targets, orders and bottom buttons are rebuilt
		// from it.
		Singleton.Instance.uiManager.ClearGOWindowList();
		PlayerStatusManager.Instance.Reset();
		InfoPanelController.Instance().InitPanels();
        InfoPanelController.Instance().PlayerStatusTextAnimationEnable(false);
		PlayersTargetState.RefrashTargetsAlarmCircle();
		OrderManager.RefrashOrdersAlarmCircle();
        MoneyPanelController.Instance.InitDefault();
        Singleton.Instance.gameDataManager.specOfferManager.InitStage(true);
		BotButtonsController.Instance.DoUpdate(false);
		BotButtonsController.Instance.HideFast();
        AnalyticsController.Instance.LvlUpCustomEvent(); 
        Singleton.Instance.gameDataManager.SetNewGameDateTime();
        CloudSaveManager.Instance.DoSaveRequest(false);
        WorkshopItemRepository.RecalcPrice(false);
        PlayersTargetEduState_V11.ReinitView();
        // Clears the cheater lock and then rechecks the local time for the new game.
        FraudManager.Instance.UnlockCheater();
        FraudManager.Instance.ValidateLocalTime();
        Singleton.isStartNewGame = false;
	}

    /// <summary>
    /// Follows the same delete-and-reinit sequence as StartNewGame, but passes the cloud data to
    /// InitGame, so it skips Load. An active education is completed first, and the preloader is
    /// shown. The version 1.1 steps from Start are also rerun.
    /// </summary>
    public void RestartGameFromCloud(GameDataManager _gameDataManager){
        CloudSaveManager.Instance.GetPlayerPrefs();
        // Education is completed before the windows close and the data is replaced.
        if (Singleton.Instance.gameDataManager.educationIsActive)
            PlayersTargetEduState.DoneEducation();
        UIManager.CloseAllWindows();
        LoadScenePreloaderController.Instance.Show();

        ClearDynamicGOList();
        Singleton.Instance.gameDataManager.DeleteSaves();
        PlayerPrefs.SetString("PREFSKEY_GAMEDATA_1", String.Empty);

        Singleton.Instance.gameDataManager.DeleteSavesBkp();
        Singleton.Instance.gameDataManager.DeleteSavesDubleBkp();
        Singleton.Instance.gameDataManager.DeleteNativeBkp();

        InitGame(_gameDataManager);
        Singleton.Instance.gameDataManager.Save();

        Singleton.Instance.uiManager.ClearGOWindowList();
        PlayerStatusManager.Instance.Reset();
        InfoPanelController.Instance().InitPanels();
        InfoPanelController.Instance().PlayerStatusTextAnimationEnable(false);
        PlayersTargetState.RefrashTargetsAlarmCircle();
        OrderManager.RefrashOrdersAlarmCircle();
        MoneyPanelController.Instance.InitDefault();
        Singleton.Instance.gameDataManager.specOfferManager.InitStage(true);
        BotButtonsController.Instance.DoUpdate(false);
        BotButtonsController.Instance.HideFast();
        
        WorkshopItemRepository.RecalcPrice(false);
        ActivateVersion_1_1();
        Singleton.Instance.gameDataManager.ValidateFullDegradation_v_1_1();
        PlayersTargetEduState_V11.GetEduMoneyOldPlayer();
        Singleton.Instance.gameDataManager.ReinitSpeedFactors();
        OrderCard.ReinitStatusAll(); 
        PlayersTargetEduState_V11.ReinitView();
        FraudManager.Instance.ValidateLocalTime();
    }

    /// <summary>
    /// A price equal to the balance is enough to buy. Example: a price of 100 with a balance of 100
    /// returns true; with a balance of 99, the add-money dialog is shown and false is returned.
    /// </summary>
    public bool ValidateBuy(ItemDescription _itemDescription, Singleton.Currency _currency, string _massage = "Недостаточно денег"){
        bool _result = true;
       
        if (_itemDescription.PriceValue(_currency) > Singleton.Instance.gameDataManager.playerState.GetMoneyValue(_currency)){
			InfoActionDialogController.Instance().ShowDialogAddMoney(_massage);
            _result = false;
        }

        return _result;
    }

    public void GoToWorkshop(string _workshopId, bool _closeAllWindows = true){
        // The current workshop's id gives a dialog naming that id. An id missing from workshopList
        // is only logged. A workshop that is not yet constructed gives a dialog instead of a
        // switch.
        if (Singleton.Instance.workshopState.WorkshopId != _workshopId){
            var _workshopState = Singleton.Instance.gameDataManager.workshopList.Find(x => x.WorkshopId == _workshopId);
            if (_workshopState != null){
                if (_workshopState.isConstructed){
                    if (_closeAllWindows){
                        UIManager.CloseAllWindows();
                    }
                    if (Singleton.Instance.workshopState != null && Singleton.Instance.workshopState.workersInsideList != null){
                        // Workers still marked as in transit inside the workshop being left have
                        // the flag cleared before the switch.
                        List<ManState> _workerInTransitList = Singleton.Instance.workshopState.workersInsideList.FindAll(x => x.inTransit);
                        foreach (var item in _workerInTransitList){
                            item.inTransit = false;
                        }
                    }
                    LoadWorkshop(_workshopId);
                }else{
                    InfoActionDialogController.Instance().ShowDialog(string.Format(LangManager.Translate("LBLY0471")), LangManager.Translate("LBLY0424"));
                }
            }else{
                Debug.LogError(string.Format(@"Не найден цех {0}!", _workshopId));
            }
        }else{
            InfoActionDialogController.Instance().ShowDialog(string.Format(@"{0} {1}!", LangManager.Translate("LBLY0472"), _workshopId), LangManager.Translate("LBLY0424"));
        }
    }
}
