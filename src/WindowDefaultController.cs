/*
 * One reusable tabbed window whose tabs, title and title position depend on a DefaultWindowType
 * chosen through ShowDefaultWindow. InitTabs switches on the stored type and calls one builder per
 * type. Each builder appends tabs to the inherited tabList and sets the title, and then the base
 * class finishes initialization. The Ratings type also raises the canvas above the factory panel
 * and, when the window closes, clears each tab's downloaded-content flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WindowDefaultController : WindowController {

    /// <summary>
    /// Shop and EmployeeShop are pinned to 0 and 1, and the rest number themselves implicitly,
    /// Store 2 through Ratings 9, so inserting a member shifts every later value.
    /// </summary>
    public enum DefaultWindowType{
        Shop = 0,
        EmployeeShop = 1,
        Store,
        OrderList,
        Research,
        EmplList,
        WorkshopGoToList,
        PlayersTarget,
        MachineList,
        Ratings
	}

    /// <summary>
    /// Title label shared by all window types; builders set its text, and some move or hide it.
    /// </summary>
    public Text _windowTitleText;
    /// <summary>
    /// Written by ShowDefaultWindow and read by InitTabs and CloseWindow; it keeps its last value
    /// between showings.
    /// </summary>
    protected DefaultWindowType defaultWindowType;


    /// <summary>
    /// The type is stored before ShowWindow is called, because InitTabs reads it from this field
    /// rather than from a parameter; _actveTabNum is passed straight to ShowWindow.
    /// </summary>
    public void ShowDefaultWindow(DefaultWindowType _defaultWindowType, int _actveTabNum = 0){
        this.defaultWindowType = _defaultWindowType;
        this.ShowWindow(_actveTabNum);
	}

    //************************************************** TABS INIT
    public override void InitTabs(){      
        // Reset on every build, so a true value set by MachineList on an earlier showing does not
        // carry over to another type.
        this.back2CurrentWorkshop = false;
        switch (defaultWindowType)
        {
        case DefaultWindowType.Shop:
            this.InitTabsByShop();
            break;
        case DefaultWindowType.EmployeeShop:
            this.InitTabsByEmployeeShop();
            break;
        case DefaultWindowType.Store:
            this.InitTabsByStore();
            break;
        case DefaultWindowType.OrderList:
            this.InitTabsByOrderList();
            break;
        case DefaultWindowType.Research:
            this.InitTabsByResearch();
            break;
        case DefaultWindowType.EmplList:
            this.InitTabsEmplList();
            break;
        case DefaultWindowType.WorkshopGoToList:
            this.InitTabsByWorkshopGoToList();
            break;
        case DefaultWindowType.PlayersTarget:
            this.InitTabsByPlayersTarget();
            break;
        case DefaultWindowType.MachineList:
            this.InitTabsByMachineList();
            break;
        case DefaultWindowType.Ratings:
            this.InitTabsByRatings();
            // A canvas with a higher sortingOrder draws on top, so Ratings renders one step above
            // the factory panel; for example, a panel order of 5 gives 6.
            this.windowCanvasComponent.sortingOrder =  FactoryPanelWindowController.Instance.windowCanvasComponent.sortingOrder + 1;
            break;
        }
        // Base initialization runs only after the builder has filled tabList.
        base.InitTabs();
    }

    /// <summary>
    /// The only builder that sets back2CurrentWorkshop; its single tab gets no icon or caption.
    /// </summary>
    protected void InitTabsByMachineList(){
        this.back2CurrentWorkshop = true;
        WindowTab tab = new WindowTabScrolling(this, WindowTab.TabContentMachineList());
        tabList.Add(tab);

        _windowTitleText.text = LangManager.Translate("LBLY0625");

        // The shift is 150 units left of the title's current local position; WorkshopGoToList and
        // PlayersTarget apply the same shift.
        Vector3 textPoss = _windowTitleText.gameObject.transform.localPosition;
        textPoss.x -= 150f;
        _windowTitleText.gameObject.transform.localPosition = textPoss;
    }

    /// <summary>
    /// The graph tab is added before the targets tab, and both get an icon and a translated
    /// caption, which most builders do not set.
    /// </summary>
    protected void InitTabsByPlayersTarget(){
		WindowTab tabGraph = new WindowTabScrolling(this, WindowTab.TabContentStatGraph());
        tabGraph.iconResourcePath = @"WindowElements/GraphTabButtonIcon";
        tabGraph.tabCaption = LangManager.Translate("LBLX0044");
		tabList.Add(tabGraph);

        WindowTab tab0 = new WindowTabScrolling(this, WindowTab.TabContentPlayersTarget());
        tab0.iconResourcePath = @"WindowElements/TargetsTabButtonIcon";
        tab0.tabCaption = LangManager.Translate("LBLY0626");
        tabList.Add(tab0);

        _windowTitleText.text = LangManager.Translate("LBLY0626");

        Vector3 textPoss = _windowTitleText.gameObject.transform.localPosition;
        textPoss.x -= 150f;
        _windowTitleText.gameObject.transform.localPosition = textPoss;
	}

    /// <summary>
    /// A single tab with an icon and no caption, plus the same 150-unit title shift.
    /// </summary>
    protected void InitTabsByWorkshopGoToList(){
        WindowTab tab0 = new WindowTabScrolling(this, WindowTab.TabContentWorkshopGoToList());
        tab0.iconResourcePath = @"WindowElements/BuyWorkshopTabIcon";
        tabList.Add(tab0);

        _windowTitleText.text = LangManager.Translate("LBLY0627");

        Vector3 textPoss = _windowTitleText.gameObject.transform.localPosition;
        textPoss.x -= 150f;
        _windowTitleText.gameObject.transform.localPosition = textPoss;
    }

    /// <summary>
    /// Three shop tabs; the materials and workshop tabs carry tabId strings, and the machines tab
    /// does not.
    /// </summary>
    protected void InitTabsByShop(){
        WindowTab tab0 = new WindowTabScrolling(this, WindowTab.TabContentMachineShop());
        tab0.iconResourcePath = @"WindowElements/BuyMachinesTabIcon";
        tabList.Add(tab0);

        WindowTab tab1 = new WindowTabScrolling(this, WindowTab.TabContentMaterialShop());
        tab1.iconResourcePath = @"WindowElements/BuyMaterialsTabIcon";
        tab1.tabId = @"MATERIALSSHOP_TABID";
        tabList.Add(tab1);

        WindowTab tab2 = new WindowTabScrolling(this, WindowTab.TabContentWorkshopShop());       
		tab2.iconResourcePath = @"WindowElements/BuyWorkshopTabIcon";
		tab2.tabId = @"WORKSHOP_LIST_TABID";
		tabList.Add(tab2);

        _windowTitleText.text = LangManager.Translate("LBLY0628");
    
    }

    /// <summary>
    /// The info tab is a plain, non-scrolling WindowTab added only when UIManager.IsBigScreen
    /// returns false, so small screens get four tabs and big screens three.
    /// </summary>
    protected void InitTabsByEmployeeShop(){
        WindowTab tab0 = new WindowTabScrolling(this, WindowTab.TabContentWorkerShop());
        tab0.iconResourcePath = @"WindowElements/BuyWorkerTabButtonIcon";
        tabList.Add(tab0);

        WindowTab tab1 = new WindowTabScrolling(this, WindowTab.TabContentEngineerShop());
        tab1.iconResourcePath = @"WindowElements/BuyEngineerTabButtonIcon";
        tab1.tabId = @"ENGINEERS_TABID";
        tabList.Add(tab1);

        WindowTab tab2 = new WindowTabScrolling(this, WindowTab.TabContentRepairerShop());
        tab2.iconResourcePath = @"WindowElements/BuyRepairerTabButtonIcon";
        tabList.Add(tab2);

        if (!UIManager.IsBigScreen())
        {
            WindowTab infoTab = new WindowTab(this, WindowTab.TabContentEmplInfo());
            infoTab.iconResourcePath = @"WindowElements/EmplInfoTabIcon";
            tabList.Add(infoTab);
        }

        _windowTitleText.text = LangManager.Translate("LBLY0629");

    }

    /// <summary>
    /// Materials come before machines here, the reverse of the Shop order.
    /// </summary>
    protected void InitTabsByStore(){
        WindowTabScrolling tab0 = new WindowTabScrolling(this, WindowTab.TabContentMaterialStore());
        tab0.iconResourcePath = @"WindowElements/BuyMaterialsTabIcon";
        tabList.Add(tab0);

        WindowTabScrolling tab1 = new WindowTabScrolling(this, WindowTab.TabContentMachineStore());
        tab1.iconResourcePath = @"WindowElements/BuyMachinesTabIcon";
        tabList.Add(tab1);

        _windowTitleText.text = LangManager.Translate("LBLY0630");

    }

    /// <summary>
    /// The all and stop-list tabs share TabContentOrderListAll, told apart by the false and true
    /// flag; tabNum is set explicitly to 0, 1 and 2, matching the order they are added.
    /// </summary>
    protected void InitTabsByOrderList(){
        WindowTab tabAll = new WindowTabScrolling(this, WindowTab.TabContentOrderListAll(false));
        tabAll.iconResourcePath = @"WindowElements/OrderListAllTabIcon";
        tabAll.tabNum = 0;
        tabList.Add(tabAll);

        WindowTab tabActive = new WindowTabScrolling(this, WindowTab.TabContentOrderListActive());
        tabActive.iconResourcePath = @"WindowElements/OrderListActiveTabIcon";
        tabActive.tabNum = 1;
        tabList.Add(tabActive);

        WindowTab tabStopStock = new WindowTabScrolling(this, WindowTab.TabContentOrderListAll(true));
        tabStopStock.iconResourcePath = @"WindowElements/StopIcon";
        tabStopStock.tabId = @"TAB_NAME_ORDER_STOPLIST";
        tabStopStock.tabNum = 2;
        tabList.Add(tabStopStock);

        _windowTitleText.text = LangManager.Translate("LBLY0631");

    }

    /// <summary>
    /// Five research tabs, two of them with tabIds; the title is moved 50 units right of its
    /// current position.
    /// </summary>
    protected void InitTabsByResearch(){
        WindowTab tabTechno = new WindowTabScrolling(this, WindowTab.TabContentResearchTechnological());
        tabTechno.iconResourcePath = @"WindowElements/ResearchTechnoTabButtonIcon";
        tabList.Add(tabTechno);

        WindowTab tabEducation = new WindowTabScrolling(this, WindowTab.TabContentResearchEmplsEducation());
        tabEducation.iconResourcePath = @"WindowElements/ResearchEmplsEduTabButtonIcon";
        tabList.Add(tabEducation);

        WindowTab tabMaterials = new WindowTabScrolling(this, WindowTab.TabContentResearchStore());
        tabMaterials.iconResourcePath = @"WindowElements/ResearchStoreTabButtonIcon";
        tabList.Add(tabMaterials);

        WindowTab tabMachines = new WindowTabScrolling(this, WindowTab.TabContentResearchMachines());
        tabMachines.iconResourcePath = @"WindowElements/ResearchMachinesTabButtonIcon";
        tabMachines.tabId = @"MACHINES_RESEARCH_LIST_TABID";
        tabList.Add(tabMachines);

        WindowTab tabPrem = new WindowTabScrolling(this, WindowTab.TabContentResearchPremium());
        tabPrem.iconResourcePath = @"WindowElements/ResearchPremiumTabButtonIcon";
        tabPrem.tabId = @"PREMIUM_RESEARCH_TABID";
        tabList.Add(tabPrem);

        _windowTitleText.text = LangManager.Translate("LBLY0632");

        Vector3 textPoss = _windowTitleText.gameObject.transform.localPosition;
        textPoss.x += 50f;
        _windowTitleText.gameObject.transform.localPosition = textPoss;
    }

    /// <summary>
    /// Three list tabs that reuse the employee-shop icons; the title object is deactivated instead
    /// of given text.
    /// </summary>
    protected void InitTabsEmplList(){
        WindowTab tab0 = new WindowTabScrolling(this, WindowTab.TabContentWorkerList());
        tab0.iconResourcePath = @"WindowElements/BuyWorkerTabButtonIcon";
        tabList.Add(tab0);

        WindowTab tab1 = new WindowTabScrolling(this, WindowTab.TabContentEngineerList());
        tab1.iconResourcePath = @"WindowElements/BuyEngineerTabButtonIcon";
        tabList.Add(tab1);

        WindowTab tab2 = new WindowTabScrolling(this, WindowTab.TabContentRepairerList());
        tab2.iconResourcePath = @"WindowElements/BuyRepairerTabButtonIcon";
        tabList.Add(tab2);

        _windowTitleText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every rating tab uses the same TabContentRating factory with a different downloader type, in
    /// this order: efficiency, rub profit, gold profit, level, country.
    /// </summary>
    protected void InitTabsByRatings(){
        WindowTab tabEfficiency = new WindowTabScrolling(this, WindowTab.TabContentRating(WindowTabContent.ContentDownloaderType.RatingEfficiency));
		tabEfficiency.iconResourcePath = @"Rating/RatingTabIconEfficiency";
        tabList.Add(tabEfficiency);

        WindowTab tabRub = new WindowTabScrolling(this, WindowTab.TabContentRating(WindowTabContent.ContentDownloaderType.RatingProfitRub));
		tabRub.iconResourcePath = @"Rating/RatingTabIconProfitRub";
        tabList.Add(tabRub);

        WindowTab tabGold = new WindowTabScrolling(this, WindowTab.TabContentRating(WindowTabContent.ContentDownloaderType.RatingProfitGold));
        tabGold.iconResourcePath = @"Rating/RatingTabIconProfitGold";
        tabList.Add(tabGold);

        WindowTab tabGetLvl = new WindowTabScrolling(this, WindowTab.TabContentRating(WindowTabContent.ContentDownloaderType.RatingGetLvl));
		tabGetLvl.iconResourcePath = @"Rating/RatingTabIconGetLvl"; 
        tabList.Add(tabGetLvl);

        WindowTab tabCountry = new WindowTabScrolling(this, WindowTab.TabContentRating(WindowTabContent.ContentDownloaderType.RatingCountry));
		tabCountry.iconResourcePath = @"Rating/RatingTabIconCountry";
        tabList.Add(tabCountry);

        _windowTitleText.text = LangManager.Translate("LBLX0146");
    }

	protected override void Start() {  
        base.Start();
    }

	/// <summary>
	/// Always reports true, whatever the window's state.
	/// </summary>
	public override bool IsFitWindow() {	
		return true;
	}

	/// <summary>
	/// The base close runs first. Then, only for Ratings, each tab's downloadedContentInited is
	/// cleared, skipping tabs whose contentTileController is null or destroyed, which Unity's
	/// object truth check treats as false.
	/// </summary>
	public override void CloseWindow() {
		base.CloseWindow();
		if(this.defaultWindowType == DefaultWindowType.Ratings){
            foreach (WindowTab _tab in this.tabList)
            {
                if(_tab.contentTileController){
                   _tab.contentTileController.downloadedContentInited = false;
				}
			}
		}
	} 

	/// <summary>
	/// The header text goes straight into the shared title label, replacing whatever a builder set.
	/// </summary>
	public override void SetHeaderText(string _headerStr){
		_windowTitleText.text = _headerStr;
	}



}
