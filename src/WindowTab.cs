/*
 * Describes one tab of a window and builds the content settings for each kind of tab. A WindowTab
 * pairs a tab button with a WindowTabContent. Activate switches the button to the active
 * background, completes matching player targets, and creates the tab's content panel on first use
 * under the window's content place. It then reinitialises the panel's WindowContentController and
 * sets the window header. Deactivate restores the inactive background and hides the panel. The
 * static TabContent factories each choose a WindowTabContent subclass, fill its scroll list from
 * data reached through Singleton.Instance, and set column headers, flags or a downloader type for
 * the content controller to use later.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowTab
{
    // Tabs Icons
    public const string ICON_BUY_MACHINE_TAB = "WindowElements/BuyMachinesTabIcon";
    public const string ICON_BUY_MATERIALS_TAB = "WindowElements/BuyMaterialsTabIcon";
    public const string ICON_BUY_WORKSHOP_TAB = "WindowElements/BuyWorkshopTabIcon";
    public const string ICON_BUY_WORKER_TAB = "WindowElements/BuyWorkerTabButtonIcon";
    public const string ICON_BUY_ENGINEER_TAB = "WindowElements/BuyEngineerTabButtonIcon";
    public const string ICON_BUY_REPAIRER_TAB = "WindowElements/BuyRepairerTabButtonIcon";
    public const string ICON_BUY_EMPLINFO_TAB = "WindowElements/EmplInfoTabIcon";

    public const string ICON_ORDERLISTALL_TAB = "WindowElements/OrderListAllTabIcon";
    public const string ICON_ORDERLISTACTIVE_TAB = "WindowElements/OrderListActiveTabIcon";
    public const string ICON_STOPLIST_TAB = "WindowElements/StopIcon";

    public const string ICON_RESEARCH_TECHNOLOGICAL_TAB = "WindowElements/ResearchTechnoTabButtonIcon";
    public const string ICON_RESEARCH_EMPLSEDUCATION_TAB = "WindowElements/ResearchEmplsEduTabButtonIcon";
    public const string ICON_RESEARCH_STORE_TAB = "WindowElements/ResearchStoreTabButtonIcon";
    public const string ICON_RESEARCH_MACHINE_TAB = "WindowElements/ResearchMachinesTabButtonIcon";
    public const string ICON_RESEARCH_PREMIUM_TAB = "WindowElements/ResearchPremiumTabButtonIcon";

    /// <summary>
    /// Backgrounds that Activate and Deactivate pass to ButtonChangeImage, which loads them through
    /// Resources.Load.
    /// </summary>
    public const string BUTTONTAB_IMAGE_NOTACTIVE_RESOURSE = "WindowElements/TabNotActiveBackground";
    public const string BUTTONTAB_IMAGE_ACTIVE_RESOURSE = "WindowElements/TabActiveBackground";

    /// <summary>
    /// Values for tabId. Activate compares tabId against three of them to complete player targets,
    /// and TabContentMachineList also uses MACHINE_LIST_TABID as a tabName.
    /// </summary>
    public const string ENGINEERS_TABID = "ENGINEERS_TABID";
    public const string MATERIALSHOP_TABID = "MATERIALSSHOP_TABID";
    public const string PREMIUM_RESEARCH_TABID = "PREMIUM_RESEARCH_TABID";
    public const string MACHINE_LIST_TABID = "MACHINE_LIST_TABID";
    public const string WORKSHOP_LIST_TABID = "WORKSHOP_LIST_TABID";
    public const string MACHINES_RESEARCH_LIST_TABID = "MACHINES_RESEARCH_LIST_TABID";

    public const string ICON_GRAPH_TAB = "WindowElements/GraphTabButtonIcon";

    public const string ICON_TARGETS_TAB = "WindowElements/TargetsTabButtonIcon";

    /// <summary>
    /// Empty by default, so none of the target checks in Activate can match until tabId is set to
    /// one of the ids above.
    /// </summary>
    public string tabId = string.Empty;
    /// <summary>
    /// Sent to the window header on Activate only when it is non-empty; otherwise the header keeps
    /// whatever text it already had.
    /// </summary>
    public string tabCaption = string.Empty;
    /// <summary>
    /// May be left unset. ButtonChangeImage and the arrow handling use Unity's null test on it
    /// before touching it.
    /// </summary>
    public GameObject tabButton;
    public WindowController windowController;
    /// <summary>
    /// The content panel instance. The first Activate creates it and later activations reuse it.
    /// Deactivate only hides it, so the panel is not destroyed when the player switches between
    /// tabs.
    /// </summary>
    private GameObject contentTileControl;
    /// <summary>
    /// Found on the panel when the panel is created and not reassigned after that. Activate
    /// reinitialises it each time.
    /// </summary>
    public WindowContentController contentTileController;
    public string iconResourcePath;
    public int tabNum;
    /// <summary>
    /// Configuration from one of the static factories. It supplies the background prefab and is
    /// handed to the controller on every activation.
    /// </summary>
    public WindowTabContent windowTabContent;

    /// <summary>
    /// Stores only the owning window and the content; the button, id, caption and icon keep their
    /// field defaults here.
    /// </summary>
    public WindowTab(WindowController _windowController, WindowTabContent _windowTabContent)
    {
        windowController = _windowController;
        windowTabContent = _windowTabContent;
    }

    /// <summary>
    /// Called by Activate on every activation. The controller is initialised with this tab's
    /// windowController field together with the given content, and subclasses can override how this
    /// is done.
    /// </summary>
    public virtual void InitContentTileController(WindowContentController _contentTileController, WindowTabContent _tabContent)
    {
        _contentTileController.Init(windowController, _tabContent);

    }

    /// <summary>
    /// Loads the sprite from Resources on every call and puts it on the button's Image. Without a
    /// button it does nothing. If the path finds no sprite, Resources.Load returns null and the
    /// Image is left with no sprite.
    /// </summary>
    public void ButtonChangeImage(string _imageResourcePath)
    {
        if (tabButton)
        {
            Sprite sprite = Resources.Load<Sprite>(_imageResourcePath);

            Image i = tabButton.GetComponent<Image>();
            i.sprite = sprite;
        }
    }

    public virtual void Activate()
    {
        //set active color
        ButtonChangeImage(BUTTONTAB_IMAGE_ACTIVE_RESOURSE);

        // The component check lets a button without TabButtonIniter still activate. The arrow call
        // gets false here and true in Deactivate.
        if (tabButton && tabButton.GetComponent<TabButtonIniter>())
        {
            tabButton.GetComponent<TabButtonIniter>().ValidateAndActivateArrow(false);
        }

        // Opening one of three specific tabs completes its matching player target, but only while
        // that target is active. A target that is already done or not yet active is left
        // unchanged.
        if (tabId == PREMIUM_RESEARCH_TABID && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduPremiumResearch))
        {
            PlayersTargetState.TargetSetDone(PlayersTargetState.TargetType.EduPremiumResearch);
        }
        if (tabId == WORKSHOP_LIST_TABID && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.HowToBuildWorkshop))
        {
            PlayersTargetState.TargetSetDone(PlayersTargetState.TargetType.HowToBuildWorkshop);
        }
        if (tabId == MACHINES_RESEARCH_LIST_TABID && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.CNCResearchEdu))
        {
            PlayersTargetState.TargetSetDone(PlayersTargetState.TargetType.CNCResearchEdu);
        }

        // Creation is deferred until the tab is first shown, so tabs that are never opened never
        // instantiate their prefab.
        if (contentTileControl == null)
        {
            contentTileControl = Singleton.Instance.gameManager.InstantiateUIObject(windowTabContent.GetBackgroundPrefab());
            // With worldPositionStays set to false, the prefab keeps its own local layout relative
            // to contentPlace instead of its world position.
            contentTileControl.transform.SetParent(windowController.contentPlace.transform, false);

            contentTileController = contentTileControl.GetComponent<WindowContentController>();
        }

        // Runs on every activation and not only after creation, so the controller receives the tab
        // content again each time the tab is shown.
        InitContentTileController(contentTileController, windowTabContent);
        contentTileControl.SetActive(true);

        // Unity's null test on windowController, combined with the caption check.
        if (windowController && !string.IsNullOrEmpty(tabCaption))
        {
            windowController.SetHeaderText(tabCaption);
        }


    }

    /// <summary>
    /// Reverses Activate, except that the player targets stay done and the panel is kept for reuse.
    /// </summary>
    public virtual void Deactivate()
    {
        ButtonChangeImage(BUTTONTAB_IMAGE_NOTACTIVE_RESOURSE);

        if (tabButton && tabButton.GetComponent<TabButtonIniter>())
        {
            tabButton.GetComponent<TabButtonIniter>().ValidateAndActivateArrow(true);
        }

        // The panel is null until the first Activate, so deactivating a tab that was never opened
        // only resets its button.
        if (contentTileControl != null)
        {
            contentTileControl.SetActive(false);
        }
    }

    /// <summary>
    /// Horizontal scroll content that fills the scroll list already held by the
    /// WindowTabContentScrollH instance with the machine repository's items. The material shop
    /// below follows the same pattern.
    /// </summary>
    public static WindowTabContent TabContentMachineShop()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollH();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.machineItemRepository.itemList);
        return windowTabContent;
    }

    public static WindowTabContent TabContentMaterialShop()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollH();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.materialItemRepository.itemList);
        return windowTabContent;
    }

    /// <summary>
    /// A lower horizontal variant that shows translated header and info text above the workshop
    /// items.
    /// </summary>
    public static WindowTabContent TabContentWorkshopShop()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.headerTxt = LangManager.Translate("LBLY0603");
        windowTabContent.infoTxt = LangManager.Translate("LBLY0604");
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.workshopItemRepository.itemList);
        return windowTabContent;
    }

    /// <summary>
    /// Also sets contentPanel to the employee info panel prefab from uiManager. The engineer and
    /// repairer shops below do the same with their own repositories.
    /// </summary>
    public static WindowTabContent TabContentWorkerShop()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.workerItemRepository.itemList);
        windowTabContent.contentPanel = Singleton.Instance.uiManager.prefabEmplInfoContentPanel;
        return windowTabContent;
    }

    public static WindowTabContent TabContentEngineerShop()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.engineerItemRepository.itemList);
        windowTabContent.contentPanel = Singleton.Instance.uiManager.prefabEmplInfoContentPanel;
        return windowTabContent;
    }

    public static WindowTabContent TabContentRepairerShop()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.repairerItemRepository.itemList);
        windowTabContent.contentPanel = Singleton.Instance.uiManager.prefabEmplInfoContentPanel;
        return windowTabContent;
    }


    /// <summary>
    /// Plain employee info content with no scroll list; every setting stays at the defaults of
    /// WindowTabContentEmplInfo.
    /// </summary>
    public static WindowTabContent TabContentEmplInfo()
    {
        WindowTabContent windowTabContent = new WindowTabContentEmplInfo();
        return windowTabContent;
    }

    /// <summary>
    /// Replaces the default scroll list with a machine-store-specific one before filling it, so the
    /// items are handled by that list type. It sets needReinit and attaches an enlarger description
    /// built from the two machine store prices on Singleton.Instance.
    /// </summary>
    public static WindowTabContent TabContentMachineStore()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollH();
        windowTabContent.scrollItemList = new WindowTileListScrollMachineStore();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.machineStoreList);
        windowTabContent.needReinit = true;
        windowTabContent.enlargerDescription = new EnlargerDescriptionMachine(Singleton.Instance.priceStoreMachineRUB, Singleton.Instance.priceStoreMachineGold);
        return windowTabContent;
    }

    /// <summary>
    /// Same pattern as the machine store, using the material store list, its tile list type and the
    /// two material store prices.
    /// </summary>
    public static WindowTabContent TabContentMaterialStore()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollH();
        windowTabContent.scrollItemList = new WindowTileListScrollMaterialStore();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.materialStoreList);
        windowTabContent.needReinit = true;
        windowTabContent.enlargerDescription = new EnlargerDescriptionMaterial(Singleton.Instance.priceStoreMaterialRUB, Singleton.Instance.priceStoreMaterialGold);
        return windowTabContent;
    }

    /// <summary>
    /// One builder serves two tabs. With _isStopList true, the tab name, tile list and source all
    /// switch to the repository's stop list; otherwise they use its white list. For example,
    /// TabContentOrderListAll(true) produces tabName TAB_NAME_ORDER_STOPLIST. Both variants share
    /// the same four headers and flags.
    /// </summary>
    public static WindowTabContent TabContentOrderListAll(bool _isStopList = false)
    {
        WindowTabContentScrollV windowTabContent = new WindowTabContentScrollV();
        if (_isStopList)
        {
            windowTabContent.tabName = "TAB_NAME_ORDER_STOPLIST";
            windowTabContent.scrollItemList = new WindowTileListScrollOrderStopList();
            windowTabContent.scrollItemList.InitFromList(Singleton.Instance.orderItemRepository.GetStopList());
        }
        else
        {
            windowTabContent.tabName = "TAB_NAME_ORDER_ALL";
            windowTabContent.scrollItemList = new WindowTileListScrollOrderWhiteList();
            windowTabContent.scrollItemList.InitFromList(Singleton.Instance.orderItemRepository.GetWhiteList());
        }
        // Shows the orders info panel, selects the OrderList default window and the OrderStatus
        // header panel, and requests reinitialisation.
        windowTabContent.showOrdersInfoPanel = true;
        windowTabContent.defaultWindowType = WindowDefaultController.DefaultWindowType.OrderList;
        windowTabContent.needReinit = true;
        windowTabContent.headerPanel = WindowTabContentScrollV.HeaderPanel.OrderStatus;
        // Column headers. Each one pairs a translated caption with a UIElementIniter that holds
        // its placement values.
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0605"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 0), 0, 0, 0, 0, 65f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0606"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0, 1), new Vector2(5, 0), 51, 0, 0, 0, 149f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0607"), new UIElementIniter(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0), 200, -300, 0, 0, 0, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0608"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, 1), new Vector2(-193, 0), 0, 0, 0, 0, 95f, 0));

        return windowTabContent;
    }

    /// <summary>
    /// Active orders with three header columns. Unlike the full list, it sets neither
    /// defaultWindowType nor headerPanel, so both keep their field defaults.
    /// </summary>
    public static WindowTabContent TabContentOrderListActive()
    {
        WindowTabContentScrollV windowTabContent = new WindowTabContentScrollV();
        windowTabContent.tabName = "TAB_NAME_ORDER_ACTIVE";
        windowTabContent.scrollItemList = new WindowTileListScrollOrderActive();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.orderActiveList);
        windowTabContent.needReinit = true;
        windowTabContent.showOrdersInfoPanel = true;
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0607"), new UIElementIniter(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0), 10, -400, 0, 0, 0, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0609"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, 1), new Vector2(-277, 0), 0, 0, 0, 0, 98f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0610"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, 1), new Vector2(-70, 0), 0, 0, 0, 0, 98f, 0));
        return windowTabContent;
    }

    /// <summary>
    /// Keeps only the researchList entries that are ResearchState (OfType drops other types) and
    /// whose description kind is Technological. The next three builders differ only in the kind and
    /// the header key, and all four share the same info text key.
    /// </summary>
    public static WindowTabContent TabContentResearchTechnological()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.headerTxt = LangManager.Translate("LBLY0611");
        windowTabContent.infoTxt = LangManager.Translate("LBLY0612");
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.researchList.OfType<ResearchState>().ToList().FindAll(x => x.ResearchDescription.Kind == ResearchDescription.ResearchKind.Technological));
        return windowTabContent;
    }
    public static WindowTabContent TabContentResearchEmplsEducation()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.headerTxt = LangManager.Translate("LBLY0613");
        windowTabContent.infoTxt = LangManager.Translate("LBLY0612");
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.researchList.OfType<ResearchState>().ToList().FindAll(x => x.ResearchDescription.Kind == ResearchDescription.ResearchKind.EmplsEducation));
        return windowTabContent;
    }
    public static WindowTabContent TabContentResearchStore()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.headerTxt = LangManager.Translate("LBLY0614");
        windowTabContent.infoTxt = LangManager.Translate("LBLY0612");
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.researchList.OfType<ResearchState>().ToList().FindAll(x => x.ResearchDescription.Kind == ResearchDescription.ResearchKind.Store));
        return windowTabContent;
    }
    public static WindowTabContent TabContentResearchMachines()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.headerTxt = LangManager.Translate("LBLY0615");
        windowTabContent.infoTxt = LangManager.Translate("LBLY0612");
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.researchList.OfType<ResearchState>().ToList().FindAll(x => x.ResearchDescription.Kind == ResearchDescription.ResearchKind.Machines));
        return windowTabContent;
    }
    /// <summary>
    /// Applies the same filter for the Premium kind, then sorts ascending by the item description's
    /// listSortNum before filling. For example, sort numbers 3, 1, 2 are shown as 1, 2, 3. The
    /// other research tabs keep the order of researchList.
    /// </summary>
    public static WindowTabContent TabContentResearchPremium()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollHLow();
        windowTabContent.headerTxt = LangManager.Translate("LBLY0616");
        windowTabContent.infoTxt = LangManager.Translate("LBLY0612");
        System.Collections.Generic.List<ResearchState> list = Singleton.Instance.gameDataManager.researchList.OfType<ResearchState>().ToList().FindAll(x => x.ResearchDescription.Kind == ResearchDescription.ResearchKind.Premium);
        list.Sort((_a, _b) => { if (_a.ItemDescription.listSortNum >= _b.ItemDescription.listSortNum) { return 1; } return -1; });
        windowTabContent.scrollItemList.InitFromList(list);
        return windowTabContent;
    }

    /// <summary>
    /// Adds the five column headers shared by the worker, engineer and repairer lists. It must run
    /// on a WindowTabContentScrollV, because it writes to that type's titleHeaderSet.
    /// </summary>
    protected static void InitTitleHeaderSet4WorkerList(WindowTabContentScrollV _tab)
    {
        _tab.titleHeaderSet.Add(LangManager.Translate("LBLY0617"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(135, 0), 0, 0, 0, 0, 173f, 0));
        _tab.titleHeaderSet.Add(LangManager.Translate("LBLY0618"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(249, 0), 0, 0, 0, 0, 65f, 0));
        _tab.titleHeaderSet.Add(LangManager.Translate("LBLY0619"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(345, 0), 0, 0, 0, 0, 124.5f, 0));
        _tab.titleHeaderSet.Add(LangManager.Translate("LBLY0620"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(475, 0), 0, 0, 0, 0, 130f, 0));
        _tab.titleHeaderSet.Add(LangManager.Translate("LBLY0610"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(0.5f, 0.5f), new Vector2(-95, 0), 0, 0, 0, 0, 173f, 0));
    }

    /// <summary>
    /// A vertical list managed by WindowContentScrollVEmplListController, with tiles from
    /// WindowTileListScrollWorkerList.StateList(). It shows the salary info panel and a bottom
    /// button bound to PayableServiceItemDescription.PayAllSalaryMEMessage.
    /// </summary>
    public static WindowTabContent TabContentWorkerList()
    {
        WindowTabContentScrollV windowTabContent = new WindowContentScrollVEmplListController();
        windowTabContent.tabName = "TAB_NAME_WORKER_LIST";
        windowTabContent.scrollItemList = new WindowTileListScrollWorkerList();
        windowTabContent.scrollItemList.InitFromList(WindowTileListScrollWorkerList.StateList());
        windowTabContent.needReinit = true;
        windowTabContent.showSalaryInfoPanel = true;
        InitTitleHeaderSet4WorkerList(windowTabContent);
        windowTabContent.ActivateBotButton(LangManager.Translate("LBLY0602"), PayableServiceItemDescription.PayAllSalaryMEMessage);


        return windowTabContent;
    }

    /// <summary>
    /// Same setup as the worker list, but using the engineer tile list and its StateList. Here the
    /// bottom button is set up before the headers are added.
    /// </summary>
    public static WindowTabContent TabContentEngineerList()
    {
        WindowTabContentScrollV windowTabContent = new WindowContentScrollVEmplListController();
        windowTabContent.tabName = "TAB_NAME_ENGINEER_LIST";
        windowTabContent.scrollItemList = new WindowTileListScrollEngineerList();
        windowTabContent.scrollItemList.InitFromList(WindowTileListScrollEngineerList.StateList());
        windowTabContent.needReinit = true;
        windowTabContent.showSalaryInfoPanel = true;
        windowTabContent.ActivateBotButton(LangManager.Translate("LBLY0602"), PayableServiceItemDescription.PayAllSalaryMEMessage);
        InitTitleHeaderSet4WorkerList(windowTabContent);
        return windowTabContent;
    }

    /// <summary>
    /// Same setup again, for repairers.
    /// </summary>
    public static WindowTabContent TabContentRepairerList()
    {
        WindowTabContentScrollV windowTabContent = new WindowContentScrollVEmplListController();
        windowTabContent.tabName = "TAB_NAME_REPAIRER_LIST";
        windowTabContent.scrollItemList = new WindowTileListScrollRepairerList();
        windowTabContent.scrollItemList.InitFromList(WindowTileListScrollRepairerList.StateList());
        windowTabContent.needReinit = true;
        windowTabContent.showSalaryInfoPanel = true;
        windowTabContent.ActivateBotButton(LangManager.Translate("LBLY0602"), PayableServiceItemDescription.PayAllSalaryMEMessage);
        InitTitleHeaderSet4WorkerList(windowTabContent);
        return windowTabContent;
    }



    /// <summary>
    /// A horizontal list of workshops with a tile offset of 25 and separate tile scales for big and
    /// small screens. It refills on reinitialisation like the other stateful lists.
    /// </summary>
    public static WindowTabContent TabContentWorkshopGoToList()
    {
        WindowTabContentScroll windowTabContent = new WindowTabContentScrollH();
        windowTabContent.tileOffsetYPos = 25f;
        windowTabContent.scrollItemList = new WindowTileListScrollWorkshopList();
        windowTabContent.scrollItemList.InitFromList(WindowTileListScrollWorkshopList.StateList());
        windowTabContent.ScaleTileBigScreen = 1.023f;
        windowTabContent.ScaleTileSmallScreen = 2f;
        windowTabContent.needReinit = true;
        return windowTabContent;
    }

    /// <summary>
    /// A vertical list of player targets from gameDataManager, with three header columns.
    /// </summary>
    public static WindowTabContent TabContentPlayersTarget()
    {
        WindowTabContentScrollV windowTabContent = new WindowTabContentScrollV();
        windowTabContent.scrollItemList = new WindowTileListScrollPlayersTarget();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.gameDataManager.playersTargetList);
        windowTabContent.needReinit = true;
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0607"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 0), 10, 0, 0, 0, 120f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0621"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, 1), new Vector2(-140, 0), 0, 0, 0, 0, 110f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0619"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, 1), new Vector2(-2, 0), 0, 0, 0, 0, 98f, 0));

        return windowTabContent;
    }

    /// <summary>
    /// A vertical machine list filled from machineManager.GetMachineList(true), with five header
    /// columns.
    /// </summary>
    public static WindowTabContent TabContentMachineList()
    {
        WindowTabContentScrollV windowTabContent = new WindowTabContentScrollV();
        windowTabContent.scrollItemList = new WindowTileListScrollMachineList();
        windowTabContent.scrollItemList.InitFromList(Singleton.Instance.machineManager.GetMachineList(true));
        windowTabContent.needReinit = true;
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0622"), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 0), 6, 0, 0, 0, 155f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0618"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(0.5f, 0.5f), new Vector2(-534, 0), 0, 0, 0, 0, 65f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0619"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(0.5f, 0.5f), new Vector2(-434, 0), 0, 0, 0, 0, 120f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0623"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(0.5f, 0.5f), new Vector2(-281, 0), 0, 0, 0, 0, 130f, 0));
        windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLY0624"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(0.5f, 0.5f), new Vector2(-141, 0), 0, 0, 0, 0, 120f, 0));
        // The tab name reuses the MACHINE_LIST_TABID constant, so the name and the tab id compare
        // equal.
        windowTabContent.tabName = MACHINE_LIST_TABID;

        return windowTabContent;
    }

    /// <summary>
    /// Wraps the header in rich-text colour and size tags, then adds a blank line before the
    /// message. For example, header "A" and message "B" become the coloured, size-18 text "A"
    /// followed by two newlines and "B".
    /// </summary>
    public static string BuildHelpText(string _header, string _message)
    {
        return string.Format("<color=#007526FF><size=18>{0}</size></color>\n\n{1}", _header, _message);
    }


    /// <summary>
    /// A rating list whose rows are fetched later by the downloader matching _ratingType (see
    /// WindowTabContent.Download). The switch picks the header and last-column label keys, the help
    /// text, and whether a middle column is added.
    /// </summary>
    public static WindowTabContent TabContentRating(WindowTabContent.ContentDownloaderType _ratingType)
    {
        WindowTabContentScrollV windowTabContent = new WindowTabContentScrollV();

        bool isLVL = false;
        string headerString = string.Empty;
        string endColumnString = string.Empty;
        switch (_ratingType) {
            case WindowTabContent.ContentDownloaderType.RatingEfficiency:
                isLVL = true;
                headerString = "LBLX0178";
                endColumnString = "LBLX0184";
                windowTabContent.helpText = BuildHelpText(LangManager.Translate("LBLX0168"), LangManager.Translate("LBLX0169"));
                break;
            case WindowTabContent.ContentDownloaderType.RatingProfitRub:
                isLVL = true;
                headerString = "LBLX0179";
                endColumnString = "LBLX0185";
                windowTabContent.helpText = BuildHelpText(LangManager.Translate("LBLX0170"), LangManager.Translate("LBLX0171"));
                break;
            case WindowTabContent.ContentDownloaderType.RatingProfitGold:
                isLVL = true;
                headerString = "LBLX0180";
                endColumnString = "LBLX0186";
                windowTabContent.helpText = BuildHelpText(LangManager.Translate("LBLX0172"), LangManager.Translate("LBLX0173"));
                break;
            case WindowTabContent.ContentDownloaderType.RatingGetLvl:
                isLVL = false;
                headerString = "LBLX0181";
                endColumnString = "LBLX0188";
                windowTabContent.helpText = BuildHelpText(LangManager.Translate("LBLX0174"), LangManager.Translate("LBLX0175"));
                break;
            case WindowTabContent.ContentDownloaderType.RatingCountry:
                isLVL = false;
                headerString = "LBLX0182";
                endColumnString = "LBLX0187";
                windowTabContent.helpText = BuildHelpText(LangManager.Translate("LBLX0176"), LangManager.Translate("LBLX0177"));
                break;
        }
        windowTabContent.titleHeaderSet.Add(LangManager.Translate(headerString), new UIElementIniter(new Vector2(0, 0), new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 0), 0, 0, 0, 0, 350f, 0));

        // Only the three types that set isLVL to true get the middle column. For example,
        // RatingEfficiency produces three headers, while RatingCountry produces two.
        if (isLVL) {
            windowTabContent.titleHeaderSet.Add(LangManager.Translate("LBLX0183"), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, 0.5f), new Vector2(-184, 0), 0, 0, 0, 0, 96f, 0));
        }
        windowTabContent.titleHeaderSet.Add(LangManager.Translate(endColumnString), new UIElementIniter(new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, 0.5f), new Vector2(0, 0), 0, 0, 0, 0, 180f, 0));

        windowTabContent.needReinit = true;
        // Any type other than None makes IsServerData return true and lets Download attach the
        // matching downloader component.
        windowTabContent.contentDownloaderType = _ratingType;

        return windowTabContent;
    }


    /// <summary>
    /// Statistics graph content with no scroll list or headers set here.
    /// </summary>
    public static WindowTabContent TabContentStatGraph()
    {
        WindowTabContentStatGraph windowTabContent = new WindowTabContentStatGraph();
        return windowTabContent;
    }

}
