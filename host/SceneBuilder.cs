// The start: the game's two scenes, built in code as the Unity player loads them from the build.
// "Preloader" holds PreloaderController, which loads "Main"; "Main" holds every component that the
// code finds through Singleton, the Instance getters and Resources.FindObjectsOfTypeAll. Their
// serialized fields are filled as the inspector would have them (Fill): a child object carrying
// the component for a component field, a blank placeholder for an asset, and for a prefab field
// an object under an inactive root carrying the components the code takes from its instances.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Where the game's servers are: the game and time server (StockManager's addresses, ending in
// '/') and the FTP host that receives a locked player's save; and the remote settings' file.
public class HostSettings
{
    /// <summary>
    /// Null or empty means no remote settings are applied. A path that does not exist makes
    /// File.ReadAllLines in BuildMain throw while the main scene is being built.
    /// </summary>
    public string SettingsFile;
    public string ServerUrl = "http://127.0.0.1:9/";
    /// <summary>
    /// These three FTP values go unchanged into FTPController's FTPHost, FTPUserName and
    /// FTPPassword fields. Nothing in the host overrides them.
    /// </summary>
    public string FtpHost = "ftp://127.0.0.1:2121";
    public string FtpUser = "factory";
    public string FtpPassword = "factory";
}

public static partial class SceneBuilder
{
    /// <summary>
    /// Register maps both names to builder callbacks. Program loads PreloaderScene first, and
    /// BuildPreloader points the preloader's sceneName at MainScene.
    /// </summary>
    public const string PreloaderScene = "Preloader";
    public const string MainScene = "Main";

    /// <summary>
    /// This bounds how deep generated objects nest. Make and MakeObject return null at depth 4 or
    /// more, so two scripts that hold fields of each other's type stop after four levels instead of
    /// recursing without end, and the deepest fields stay null.
    /// </summary>
    private const int MaxDepth = 4;
    /// <summary>
    /// The set includes DeclaredOnly because Fill walks the base classes itself. Asking each level
    /// for its own fields returns every field once, including private fields of base classes, which
    /// GetFields on the derived type would not return.
    /// </summary>
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // The main scene in start order: the catalogues before GameManager (it loads the game from
    // them in its Start), the panels after it (they read the loaded game in theirs).
    private static readonly Type[] Managers =
    {
        typeof(EmplRepositoryIniter), typeof(MachineRepositoryIniter), typeof(UIManager), typeof(GameManager),
        typeof(StockManager), typeof(FraudManager), typeof(ThreadManager), typeof(SoundManager), typeof(PoolSetup),
        typeof(PreloadIniter), typeof(AnalyticsController), typeof(CloudSaveManager), typeof(GSManager),
        typeof(NewsManager), typeof(RatingManager), typeof(FTPController), typeof(IAPListenerHalper), typeof(WorkshopAnimator),
    };

    // On the canvas "CanvasMainButtons", shown.
    private static readonly Type[] Panels =
    {
        typeof(InfoPanelController), typeof(MoneyPanelController), typeof(BotButtonsController), typeof(SettingController),
    };

    // Each on its own object, hidden until shown: a window's object is its canvas (windowCanvas),
    // as EnableOtherButtonCanvas takes any active WindowController for an open window.
    private static readonly Type[] Windows =
    {
        typeof(FactoryPanelWindowController), typeof(ImproveFactoryServicesWindow), typeof(GoToWorkshopWindowController),
        typeof(DonateWindowController), typeof(DonateHelpWindowController), typeof(StockWindowController),
        typeof(FraudMessageWindow), typeof(FraudSceneLocker), typeof(ProfileSyncDialog), typeof(OkCancelGlobalDialogController),
        typeof(InfoActionDialogController), typeof(NewLevelInfoController), typeof(MEMessageEveryDayRewardController),
        typeof(PlayerStatusWindowController), typeof(WindowMachineStateController), typeof(WindowOrdersInfoController),
        typeof(RatingNameEditWindow), typeof(NewsWindowController), typeof(SettingWindowController),
        typeof(MainEngineerMessageWindowController), typeof(PromocodeWindowController), typeof(FeedbackController),
        typeof(LoadScenePreloaderController), typeof(InfoCloudDialog), typeof(SaveDataPreloader),
        typeof(DonateStoreResponsePreloader), typeof(ChangeLanguagePreloaderController),
    };

    // GameObject fields by name (a name ending in '_' stands for every field starting with it):
    // whether the field holds a prefab, and the components the code takes from its object.
    private static readonly Dictionary<string, KeyValuePair<bool, Type[]>> Parts = new Dictionary<string, KeyValuePair<bool, Type[]>>
    {
        { "Machine_", Prefab(typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(MachineController)) },
        { "Worker_", Prefab(typeof(SpriteRenderer), typeof(Animator), typeof(WorkerController)) },
        { "Engineer_", Prefab(typeof(SpriteRenderer), typeof(Animator), typeof(EngineerController)) },
        { "Repairer_", Prefab(typeof(SpriteRenderer), typeof(Animator), typeof(RepairerController)) },
        { "prefabDefaultWindow", Prefab(typeof(Canvas), typeof(WindowDefaultController)) },
        { "prefabWindowContent", Prefab(typeof(WindowContentMEngineerTxtController)) },
        { "prefabWindowContentScrollH", Prefab(typeof(WindowContentScrollHController)) },
        { "prefabWindowContentScrollHLow", Prefab(typeof(WindowContentScrollHControllerLow)) },
        { "prefabWindowContentScrollV", Prefab(typeof(WindowContentScrollVController)) },
        { "prefabEmplInfoWindowTab", Prefab(typeof(WindowContentEmplInfoController)) },
        { "prefabStatGraphWindowTabPhone", Prefab(typeof(WindowContentStatGraph)) },
        { "prefabStatGraphWindowTabPad", Prefab(typeof(WindowContentStatGraph)) },
        { "prefabEmplInfoContentPanel", Prefab(typeof(EmplInfoContentPanelController)) },
        { "prefabWindowTileBuyItem", Prefab(typeof(Image), typeof(WindowTileIniterBuyItem)) },
        { "prefabEnlargerWindowTile", Prefab(typeof(Image), typeof(WindowTileIniterBuyItem)) },
        { "prefabWindowTileRecruitMan", Prefab(typeof(Image), typeof(WindowTileIniterRecruitMan)) },
        { "prefabWindowTileStoreMaterial", Prefab(typeof(Image), typeof(WindowTileIniterStoreMaterial)) },
        { "prefabWindowTileStoreMachine", Prefab(typeof(Image), typeof(WindowTileIniterStoreMachine)) },
        { "prefabWindowTileOrderListAll", Prefab(typeof(Image), typeof(WindowTileIniterOrderListAll)) },
        { "prefabWindowTileOrderListActive", Prefab(typeof(Image), typeof(WindowTileIniterOrderListActive)) },
        { "prefabWindowTileOrderInfoItem", Prefab(typeof(Image), typeof(Outline), typeof(WindowTileIniterOrderInfoItem)) },
        { "prefabWindowTileResearchDefault", Prefab(typeof(Image), typeof(WindowTileIniterResearch)) },
        { "prefabWindowTileResearchPremium", Prefab(typeof(Image), typeof(WindowTileIniterResearch)) },
        { "prefabWindowTileEmplList", Prefab(typeof(Image), typeof(WindowTileIniterEmplList)) },
        { "prefabWindowTileWorkdhopGoTo", Prefab(typeof(Image), typeof(WindowTileIniterWorkshopGoTo)) },
        { "prefabWindowTilePlayersTarget", Prefab(typeof(Image), typeof(WindowTileIniterPlayersTarget)) },
        { "prefabWindowTilePlayerStatus", Prefab(typeof(Image), typeof(GrayscaleImage), typeof(WindowTileIniterPlayerStatus)) },
        { "prefabWindowTileMachineList", Prefab(typeof(Image), typeof(WindowTileIniterMachineList)) },
        { "prefabWindowTileNewLvlInfo", Prefab(typeof(Image), typeof(WindowTileIniterNewLvlInfo)) },
        { "prefabWindowTileRatingLine", Prefab(typeof(Image), typeof(WindowTileIniterRatingLine)) },
        { "prefabWindowTileImproveFactory", Prefab(typeof(Image), typeof(WindowTileIniterImproveFactory)) },
        { "prefabSceneProgressBar", Prefab(typeof(SpriteRenderer), typeof(SceneProgressbar)) },
        { "prefabMachineReward", Prefab(typeof(SpriteRenderer), typeof(Animator), typeof(RewardController)) },
        { "prefabArrowRightUI", Prefab(typeof(UIArrowController)) },
        { "prefabArrowLeftUI", Prefab(typeof(UIArrowController)) },
        { "prefabArrowSmallDownUI", Prefab(typeof(UIArrowController)) },
        { "prefabArrowTopUI", Prefab(typeof(UIArrowController)) },
        { "tabButtonPrefab", Prefab(typeof(Image), typeof(Button), typeof(TabButtonIniter)) },
        { "scrollBarGO", Child(typeof(Scrollbar)) },
        { "backgroundTile", Child(typeof(SpriteRenderer)) },
        { "machineSprite", Child(typeof(SpriteRenderer)) },
        { "workDesk", Child(typeof(SpriteRenderer)) },
        { "mainEngineerContent", Child(typeof(WindowContentMEngineerTxtController)) },
        { "emplInfoContentPanel", Child(typeof(EmplInfoContentPanelController)) },
        { "performanceProgressBackground", Child(typeof(UIProgressbarDynamic)) },
        { "reliabilityProgressBackground", Child(typeof(UIProgressbarDynamic)) },
        { "depricationProgressBackground", Child(typeof(UIProgressbarDynamic)) },
        { "durabilityProgressBackground", Child(typeof(UIProgressbarDynamicCircleHour)) },
        { "machineImprovementPanel", Child(typeof(MEMessageMachineImprovementController)) },
        { "payableServiceInfoPanel", Child(typeof(MEMessagePayableServiceController)) },
        { "machineInfoPanel", Child(typeof(MEMessageMachineController)) },
        { "playersTargetInfoPanel", Child(typeof(MEMessagePlayersTargetController)) },
        { "machineScrollPlace", Child(typeof(WindowContentScrollHOrderInfoController)) },
        { "emplScrollPlace", Child(typeof(WindowContentScrollHOrderInfoController)) },
        { "materialScrollPlace", Child(typeof(WindowContentScrollHOrderInfoController)) },
        { "mainSprite", Child(typeof(SpriteRenderer)) },
    };

    /// <summary>
    /// This state is per scene, and BeginScene resets it. MakeObject caches prefab objects by field
    /// name, and WireButtons indexes s_Prefabs by name, so those names must be cached during
    /// BuildMain's Fill pass before WireButtons runs.
    /// </summary>
    private static Transform s_PrefabRoot;
    private static Dictionary<string, GameObject> s_Prefabs;

    /// <summary>
    /// Key true marks a prefab: one shared object under the inactive root, made once per field
    /// name.
    /// </summary>
    private static KeyValuePair<bool, Type[]> Prefab(params Type[] components)
    {
        return new KeyValuePair<bool, Type[]>(true, components);
    }

    /// <summary>
    /// Key false gives each field its own new child of the owning object. Called with no types, it
    /// describes an empty object, which is MakeObject's fallback.
    /// </summary>
    private static KeyValuePair<bool, Type[]> Child(params Type[] components)
    {
        return new KeyValuePair<bool, Type[]>(false, components);
    }

    /// <summary>
    /// Nothing is built here. The lambdas run when SceneManager loads each scene, and the main
    /// builder reads the settings object at that time.
    /// </summary>
    public static void Register(HostSettings settings)
    {
        SceneManager.RegisterScene(PreloaderScene, BuildPreloader);
        SceneManager.RegisterScene(MainScene, () => BuildMain(settings));
    }

    /// <summary>
    /// The preloader waits 0.5 s before loading MainScene. Fill at depth 0 then gives the
    /// preloader's remaining object fields their generated values.
    /// </summary>
    private static void BuildPreloader()
    {
        BeginScene();
        PreloaderController preloader = NewCanvas("Canvas").AddComponent<PreloaderController>();
        preloader.sceneName = MainScene;
        preloader.delayTime = 0.5f;
        Fill(preloader, 0);
    }

    /// <summary>
    /// The order matters. All objects are created first, then the server addresses and remote
    /// settings are applied, then the store buttons are made, then Fill runs, then listeners that
    /// need filled fields are added, and WireButtons runs last. Moving a listener above Fill would
    /// dereference a null field.
    /// </summary>
    private static void BuildMain(HostSettings settings)
    {
        BeginScene();
        List<Component> all = new List<Component>();
        // In Unity, Camera.main looks up the "MainCamera" tag.
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        CamController cam = camera.AddComponent<CamController>();
        camera.AddComponent<CamControllerMouse>();
        // The main canvas is named with GameManager's constant, and its CanvasScaler is handed to
        // CamController.
        GameObject canvas = NewCanvas(GameManager.CANVAS_MAINBUTTON_UINAME);
        cam.canvasScalerMainButtons = canvas.AddComponent<CanvasScaler>();
        all.Add(cam);
        // Each manager gets a root object named after its type. It is added to `all` in array
        // order, and later Find calls return the first match from `all`.
        foreach (Type type in Managers)
            all.Add(new GameObject(type.Name).AddComponent(type));
        // Panels become children of the main canvas. AddParts adds an Image and a "Text" child
        // only for Selectable types.
        foreach (Type type in Panels)
            all.Add(AddChild(canvas.transform, type.Name, type));
        foreach (Type type in Windows)
        {
            // The object is deactivated before the script is added, so the window starts hidden.
            // Its canvas comes from NewCanvas, and Make later returns that canvas for
            // windowCanvas.
            GameObject window = NewCanvas(type.Name);
            window.SetActive(false);
            all.Add(window.AddComponent(type));
        }

        // The cast cannot fail because StockManager is in Managers. All three addresses point at
        // the same server.
        StockManager stock = (StockManager)all.Find(c => c is StockManager);
        stock.ServerNameURL = settings.ServerUrl;
        stock.TimeServerUrlMain = settings.ServerUrl;
        stock.TimeServerUrlReserve = settings.ServerUrl;
        // The remote settings as they arrive before the first Start: each line "Name=value" sets
        // StockManager's property of that name.
        if (!string.IsNullOrEmpty(settings.SettingsFile))
            foreach (string line in File.ReadAllLines(settings.SettingsFile).Where(l => l.Trim().Length > 0))
            {
                // The line is split at its first '=', so "Name=a=b" sets Name to "a=b". A line
                // with no '=', an unknown name, or a read-only property is logged and skipped.
                int equals = line.IndexOf('=');
                // GetProperty(string) matches only public properties and is case-sensitive, so
                // "name=1" does not set a property called Name.
                PropertyInfo property = equals < 0 ? null : typeof(StockManager).GetProperty(line.Substring(0, equals).Trim());
                // A value that Convert.ChangeType cannot convert throws and stops the scene build.
                // The invariant culture makes "1.5" parse as one and a half on any machine.
                if (property == null || !property.CanWrite)
                    Debug.LogWarning("Remote settings: unknown setting skipped: " + line);
                else
                    property.SetValue(stock, Convert.ChangeType(line.Substring(equals + 1).Trim(), property.PropertyType, CultureInfo.InvariantCulture));
            }
        // These values are set here, not left to Fill, because strings are not UnityEngine.Object
        // and Fill never touches them.
        FTPController ftp = (FTPController)all.Find(c => c is FTPController);
        ftp.FTPHost = settings.FtpHost;
        ftp.FTPUserName = settings.FtpUser;
        ftp.FTPPassword = settings.FtpPassword;

        // The store's buttons as the scene wires them: the stock window's buy button, and the
        // donate window's product buttons (each checks the store first).
        StockWindowController stockWindow = (StockWindowController)all.Find(c => c is StockWindowController);
        // The button is assigned before Fill, so Fill sees a non-null field and keeps it.
        stockWindow.iapButton = AddStoreButton(stockWindow.transform, "iapButton", stockWindow.DonateCopmlete, stockWindow.DonateFailed);
        // buyButton is the Button on the same object as iapButton, so both fields refer to one
        // control.
        stockWindow.buyButton = stockWindow.iapButton.GetComponent<Button>();
        DonateWindowController donate = (DonateWindowController)all.Find(c => c is DonateWindowController);
        foreach (string product in new[] { DonateManager.GOLD50, DonateManager.GOLD110, DonateManager.GOLD300, DonateManager.GOLD500,
            DonateManager.GOLD1000, DonateManager.GOLD5000, DonateManager.RUB20000, DonateManager.RUB45000, DonateManager.RUB120000,
            DonateManager.RUB200000, DonateManager.RUB400000, DonateManager.RUB2500000 })
        {
            // Each product id gets one child button named after that id, wired to the donate
            // window's completion and failure handlers.
            IAPButton button = AddStoreButton(donate.transform, product, donate.DonateCopmlete, donate.DonateFailed);
            button.productId = product;
            // AddListener adds a runtime listener, unlike the persistent ones WireButtons adds, so
            // a click runs ValidateStoreConnection in addition to IAPButton's own purchase
            // handling.
            button.GetComponent<Button>().onClick.AddListener(donate.ValidateStoreConnection);
        }

        // Prefabs come after the scene's objects, so FindObjectsOfTypeAll finds these first.
        foreach (Component c in all)
            Fill(c, 0);

        // The rewarded-ad buttons and the stock offer's button as the scene wires them.
        donate.advertRubButton_400.onClick.AddListener(donate.ShowRubRewardedAdvert);
        // Fill created these buttons, so these lines must come after it. Before Fill the fields
        // are null.
        donate.advertGoldButton_1.onClick.AddListener(donate.ShowGoldRewardedAdvert);
        // everyDayRewardAddButton and its addButton both exist because Fill recursed into the
        // nested script with FillGame at depth + 1.
        MEMessageEveryDayRewardController daily = (MEMessageEveryDayRewardController)all.Find(c => c is MEMessageEveryDayRewardController);
        daily.everyDayRewardAddButton.addButton.onClick.AddListener(daily.ShowAdvert);
        stock.stockButton.onClick.AddListener(stockWindow.ShowStockWindow);

        // The settings, feedback and profile-sync windows' controls as the scene wires them.
        SettingWindowController setting = (SettingWindowController)all.Find(c => c is SettingWindowController);
        // Every field used in this block was created by Fill. Toggle handlers receive the new bool
        // value through onValueChanged.
        setting.exitButton.onClick.AddListener(setting.QuitGame);
        setting.userLoginButton.onClick.AddListener(setting.UserLogInButtonOnClick);
        setting.syncCloudButton.onClick.AddListener(setting.SyncCloudRequest);
        setting.autoSyncToggle.onValueChanged.AddListener(setting.AutoSyncButtonOnClick);
        setting.backtrackToggle.onValueChanged.AddListener(setting.BackTrackButtonOnClick);
        setting.otherSoundsToggle.onValueChanged.AddListener(setting.OtherSoundsButtonOnClick);
        setting.tabButtonSetting.onClick.AddListener(setting.ClickTabButtonSetting);
        setting.tabButtonProfile.onClick.AddListener(setting.ClickTabButtonProfile);
        setting.tabButtonLanguage.onClick.AddListener(setting.ClickTabButtonLanguage);
        SettingController settingButton = (SettingController)all.Find(c => c is SettingController);
        // The settings button has no field of its own, so a Button, with an Image and a "Text"
        // child, is added to SettingController's own object.
        AddParts(settingButton.gameObject, typeof(Button)).GetComponent<Button>().onClick.AddListener(settingButton.ShowSettings);
        settingButton.backTrackButton.onClick.AddListener(settingButton.BackTrackButtonOnClick);
        settingButton.otherSoundsButton.onClick.AddListener(settingButton.OtherSoundsButtonOnClick);
        settingButton.startNewGameButton.onClick.AddListener(settingButton.StartNewGameButtonOnClick);
        settingButton.quitButton.onClick.AddListener(settingButton.QuitGame);
        // One button is made for each SystemLanguage value that LangManager.IsLanguageAvailable
        // accepts. Each is a child of languageBackground named after the enum value.
        foreach (SystemLanguage language in Enum.GetValues<SystemLanguage>().Where(LangManager.IsLanguageAvailable))
        {
            SetLanguageButtonController languageButton = (SetLanguageButtonController)AddChild(setting.languageBackground.transform, language.ToString(), typeof(SetLanguageButtonController));
            // The language is set before Fill. Fill would skip this field anyway, because an enum
            // is not a UnityEngine.Object.
            languageButton.language = language;
            Fill(languageButton, 0);
            AddParts(languageButton.gameObject, typeof(Button)).GetComponent<Button>().onClick.AddListener(languageButton.ButtonOnClick);
        }
        FeedbackController feedback = (FeedbackController)all.Find(c => c is FeedbackController);
        // The five star buttons are in rating order, so index 0 becomes rate 1.
        Button[] stars = { feedback.starButton_1, feedback.starButton_2, feedback.starButton_3, feedback.starButton_4, feedback.starButton_5 };
        for (int i = 0; i < stars.Length; i++)
        {
            // rate is a fresh variable on each pass. Capturing i instead would make every star
            // call PressStar(6), since i is 5 when the loop ends.
            int rate = i + 1;
            stars[i].onClick.AddListener(() => feedback.PressStar(rate));
        }
        feedback.yesButton.onClick.AddListener(feedback.YesAction);
        feedback.noButton.onClick.AddListener(feedback.NoAction);
        ProfileSyncDialog sync = (ProfileSyncDialog)all.Find(c => c is ProfileSyncDialog);
        sync.loadFromCloudButton.onClick.AddListener(sync.SyncFromCloud);
        sync.loadToCloudButton.onClick.AddListener(sync.SyncToCloud);
        sync.disableSyncButton_1.onClick.AddListener(sync.DisableSync);
        sync.disableSyncButton_2.onClick.AddListener(sync.DisableSync);
        sync.closeButton.onClick.AddListener(sync.TitleButtonCloseWindow);

        // The factory panel's tiles each show their own direction; the main engineer window's
        // content panels are hidden until a message shows one.
        FactoryPanelWindowController factory = (FactoryPanelWindowController)all.Find(c => c is FactoryPanelWindowController);
        // The Technology and Empls tiles get their directions here. The fame tile keeps whatever
        // value its field already holds.
        factory.technologyDierectionTileController.direction = ImproveFactoryServiceDescription.FactoryDirection.Technology;
        factory.emplDierectionTileController.direction = ImproveFactoryServiceDescription.FactoryDirection.Empls;
        MainEngineerMessageWindowController engineer = (MainEngineerMessageWindowController)all.Find(c => c is MainEngineerMessageWindowController);
        // These panels were made by Fill. Names listed in Parts, such as machineInfoPanel, carry
        // their controllers, and the others are empty children.
        foreach (GameObject panel in new[] { engineer.machineInfoPanel, engineer.materialInfoPanel, engineer.researchInfoPanel, engineer.emplInfoPanel,
            engineer.workshopInfoPanel, engineer.payableServiceInfoPanel, engineer.orderDoneInfoPanel, engineer.playersTargetInfoPanel,
            engineer.onlyTxtContentPanel, engineer.machineImprovementPanel })
            panel.SetActive(false);
        // This runs last because it reads fields filled above and prefabs from s_Prefabs.
        WireButtons(all, canvas);
    }

    /// <summary>
    /// Each scene build starts a fresh inactive "Prefabs" root and an empty cache, so nothing made
    /// for the preloader is reused in Main.
    /// </summary>
    private static void BeginScene()
    {
        GameObject root = new GameObject("Prefabs");
        // Objects under this root are inactive in the hierarchy, so prefab templates stay out of
        // the running scene.
        root.SetActive(false);
        s_PrefabRoot = root.transform;
        s_Prefabs = new Dictionary<string, GameObject>();
    }

    /// <summary>
    /// NewCanvas sets a 1080 by 1920 portrait size. The cast to RectTransform relies on adding a
    /// Canvas giving the object a RectTransform, as it does in Unity.
    /// </summary>
    private static GameObject NewCanvas(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Canvas>();
        ((RectTransform)go.transform).sizeDelta = new Vector2(1080f, 1920f);
        return go;
    }

    // A child object carrying the component. A control gets an Image and a "Text" child, as the
    // editor's UI menu makes them.
    private static Component AddChild(Transform parent, string name, Type type)
    {
        // Passing false keeps the child's local position, rotation and scale rather than
        // preserving its world placement.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return AddParts(go, type);
    }

    /// <summary>
    /// Existing components are reused rather than duplicated. Each Button type still adds one more
    /// "Text" child per call. The method returns the component of the last type, or null when no
    /// types are passed.
    /// </summary>
    private static Component AddParts(GameObject go, params Type[] types)
    {
        Component last = null;
        foreach (Type type in types)
        {
            // Selectable types get an Image first if the object has none, as the editor gives
            // controls a graphic.
            if (typeof(Selectable).IsAssignableFrom(type) && go.GetComponent<Image>() == null)
                go.AddComponent<Image>();
            if (type == typeof(Button))
                AddChild(go.transform, WindowTileIniter.TEXT_UINAME, typeof(Text));
            last = go.GetComponent(type) ?? go.AddComponent(type);
        }
        return last;
    }

    // A button with Unity IAP's IAPButton on it, its title and price texts, its results going to the
    // window's handlers.
    private static IAPButton AddStoreButton(Transform parent, string name, UnityAction<Product> complete, UnityAction<Product, PurchaseFailureReason> failed)
    {
        // AddChild with Button gives the child an Image and a "Text" child, and that Text becomes
        // titleText. The price text is a second Text child named "priceText".
        IAPButton button = AddChild(parent, name, typeof(Button)).gameObject.AddComponent<IAPButton>();
        button.titleText = button.transform.Find(WindowTileIniter.TEXT_UINAME).GetComponent<Text>();
        button.priceText = (Text)AddChild(button.transform, "priceText", typeof(Text));
        button.onPurchaseComplete.AddListener(complete);
        button.onPurchaseFailed.AddListener(failed);
        return button;
    }

    // Every empty serialized field of a game script, as the scene file would have it filled.
    public static void Fill(Component c, int depth)
    {
        // Fill walks from the script's own type up to, but not including, MonoBehaviour, so engine
        // base-class fields are never touched. The null check ends the walk for components that do
        // not derive from MonoBehaviour.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Fields))
            {
                // This skips [NonSerialized] and readonly fields, and private fields without
                // [SerializeField]. What remains is the set of fields a scene file would store.
                if (field.IsNotSerialized || field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    continue;
                // Only null fields of UnityEngine.Object type are filled. Values set before Fill,
                // such as iapButton, are kept, and arrays or lists of objects are left alone.
                if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || (UnityEngine.Object)field.GetValue(c) != null)
                    continue;
                // Make returns null for abstract types, for links back to a WindowController, and
                // at depth 4 or more, and in those cases the field stays null.
                object value = Make(c, field.Name, field.FieldType, depth);
                if (value != null)
                    field.SetValue(c, value);
            }
        }
    }

    /// <summary>
    /// The cases are tried in order, and the first match wins. For example, a GameObject field
    /// named windowCanvas returns the owner's own object, while a Canvas field returns the owner's
    /// Canvas and adds one if it is missing.
    /// </summary>
    private static object Make(Component owner, string name, Type type, int depth)
    {
        // A window's own canvas; its camera for a camera script.
        if (name == "windowCanvas" || type == typeof(Canvas) || type == typeof(Camera))
            return type == typeof(GameObject) ? owner.gameObject : owner.GetComponent(type) ?? owner.gameObject.AddComponent(type);
        // A scroll list's script sits on its scroll view, as the editor's Scroll View is built.
        if (name == "scrollView")
            return AddParts(owner.gameObject, typeof(ScrollRect)).gameObject;
        // GameObject fields get either a shared prefab or a per-field child, as decided in
        // MakeObject.
        if (type == typeof(GameObject))
            return MakeObject(owner, name, depth);
        // Any Transform-typed field, including RectTransform, gets a new child named after the
        // field, and that child's RectTransform is stored in the field.
        if (typeof(Transform).IsAssignableFrom(type))
            return AddChild(owner.transform, name, typeof(RectTransform));
        // Links back to the window a content belongs to are set by the code.
        if (type == typeof(WindowController))
            return null;
        if (typeof(Component).IsAssignableFrom(type))
        {
            // Abstract component types cannot be added, so their fields stay null.
            if (type.IsAbstract || depth >= MaxDepth)
                return null;
            // The child is named after the field. Components listed in Parts are added to that
            // same child and filled first, then the field's own component is filled, all at depth
            // + 1.
            Component child = AddChild(owner.transform, name, type);
            // A component field named in Parts: its object carries those components too.
            KeyValuePair<bool, Type[]> parts;
            if (Parts.TryGetValue(name, out parts))
                foreach (Type extra in parts.Value)
                    FillGame(AddParts(child.gameObject, extra), depth + 1);
            FillGame(child, depth + 1);
            return child;
        }
        // Any other asset type is looked up with Resources.Load by the field's name and type. Fill
        // stores the result only if it is not null.
        return Resources.Load(name, type);
    }

    // A prefab is made once per field name, under the inactive root.
    private static GameObject MakeObject(Component owner, string name, int depth)
    {
        // The exact field name is tried first, then the prefix up to and including the first '_'.
        // For example, "Machine_3" matches "Machine_". A name with no '_' gives IndexOf −1, so the
        // prefix is the empty string, which matches no entry, and the field falls back to an empty
        // child.
        KeyValuePair<bool, Type[]> parts;
        if (!Parts.TryGetValue(name, out parts) && !Parts.TryGetValue(name.Substring(0, name.IndexOf('_') + 1), out parts))
            parts = Child();
        GameObject go;
        // Prefabs are cached by full field name. "Machine_1" and "Machine_2" become separate
        // objects, while two scripts that each have a "prefabDefaultWindow" field share one.
        if (parts.Key && s_Prefabs.TryGetValue(name, out go))
            return go;
        // The depth check comes after the cache lookup, so a prefab already made is still returned
        // at any depth.
        if (depth >= MaxDepth)
            return null;
        go = new GameObject(name);
        go.transform.SetParent(parts.Key ? s_PrefabRoot : owner.transform, false);
        // The prefab is cached before its components are filled, so a nested field with the same
        // name gets this object back instead of making another.
        if (parts.Key)
            s_Prefabs[name] = go;
        AddParts(go, parts.Value);
        // FillGame fills only the game scripts among these components and leaves engine components
        // with their defaults.
        foreach (Type type in parts.Value)
            FillGame(go.GetComponent(type), depth + 1);
        return go;
    }

    /// <summary>
    /// FillGame fills only MonoBehaviours whose type has no namespace. UnityEngine.UI types such as
    /// Button are skipped. A null component also passes through untouched, since `is` is false for
    /// null.
    /// </summary>
    private static void FillGame(Component c, int depth)
    {
        if (c is MonoBehaviour && c.GetType().Namespace == null)
            Fill(c, depth);
    }
}
