/*
 * Drives a bottom panel of bulk-action buttons that slides up from below the screen when any bulk
 * action is possible and slides back down when none is. Start puts the panel at its hidden
 * position below the screen. Each frame once the player reaches START_LVL, Update runs DoUpdate.
 * DoUpdate counts broken machines, ready orders, workshop profits and salary debts from the shared
 * Singleton managers. It then refreshes the counters and button states and moves the panel toward
 * its shown or hidden position. Click handlers only forward to PayableServiceItemDescription, and
 * a one-time info cloud records its display through InfoDialogShown.
 */
using UnityEngine;

using UnityEngine.UI;

public class BotButtonsController : MonoBehaviour
{
	public Button getAllOrdersButton;
	public Button getAllProfitButton;
	public Button repaireAllMachinesButton;
	public Button payAllSalaryButton;

	public Text orderCounterText;
	public Image orderCounterBackground;

	public Text machinesCounterText;
	public Image machineCounterBackground;

	public float hideSpeed = 1.0f;

	public float updateDeley = 0.3f;
	protected float updateDeleyCounter = 0.3f;

	protected bool panelIsActive = false;
	/// <summary>
	/// True only after the panel has fully reached its shown position (y = 0), and false once it is
	/// back at hidenPos or hidden instantly; DoUpdate shows the info hint only while this is true.
	/// </summary>
	protected bool currentActiveStatus = false;

	/// <summary>
	/// Hidden anchored position; Start sets y to minus the panel height, e.g. a panel 120 units
	/// tall hides at (0, -120), and x stays 0.
	/// </summary>
	protected Vector2 hidenPos = Vector2.zero;

	protected bool isHiden = false;

	/// <summary>
	/// While true, DoUpdate never opens the info cloud, whatever the other conditions are.
	/// </summary>
	protected bool infoHintIsLocked;

	public const int START_LVL = 5;

	public bool InfoHintIsLoced
	{
		get
		{
			return infoHintIsLocked;
		}
		set
		{
			infoHintIsLocked = value;
		}
	}

	private static BotButtonsController instance;
	public static BotButtonsController Instance
	{
		get
		{
			if (!instance)
			{
				// FindObjectsOfTypeAll also returns inactive objects, so the panel is found even
				// while disabled; the first match is used and the lookup is cached.
				instance = Resources.FindObjectsOfTypeAll<BotButtonsController>()[0];
			}
			return instance;
		}
	}


	public static ResearchState MainEngineerResearchState
	{
		get
		{
			// Yields null when the research list holds no entry of this type, which
			// MainEngineerPremiumIsActive checks for.
			return Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.PremiumMainEngineer);
		}
	}

    public RectTransform ThisRectTransform
	{
		get
		{
			if (!rectTransform)
			{
				rectTransform = gameObject.GetComponent<RectTransform>();
			}
			return rectTransform;
		}
	}
	protected RectTransform rectTransform;

	//---------------------------------------------
	// возвращает колисество полных боксов в руках
	//---------------------------------------------
	public static int CountFullBoxes()
	{
		// A machine counts once even when both its product and trash boxes are full.
		int num = Singleton.Instance.machineManager.GetMachineList().FindAll(x => x.BoxIsFull(MachineController.BoxType.Product) || x.BoxIsFull(MachineController.BoxType.Trash)).Count;
        return num;
	}

	//-------------------------------
	// возвращает колисество машин
	// находящихся в неисправном состоянии
	//-------------------------------
	public static int  CountBrokenMachines()
	{
		int num = Singleton.Instance.machineManager.GetMachineList().FindAll(x => x.IsBroken).Count;
        return num;
	}

	//--------------------------
	// активен ли баттон получить всю получку
	//--------------------------
	public static bool PayAllSalaryButtonIsActive()
	{
		// False for an empty employee list; true as soon as one employee has a positive salary
		// debt.
		bool result = Singleton.Instance.hrManager.GetEmpsList().Exists(x => x.SalaryDebt > 0);
		return result;
	}

	public static bool MainEngineerPremiumIsActive()
	{
		bool result = false;
		// The property runs a fresh list search on each access, so this check and the next line
		// search twice.
		if (MainEngineerResearchState != null)
		{
			result = MainEngineerResearchState.CurrentStatus == ResearchState.Status.Started;
		}

		return result;
	}


	/// <summary>
	/// Jumps straight to the hidden position with no slide; does nothing when no RectTransform is
	/// found.
	/// </summary>
	public void HideFast()
	{
		if (ThisRectTransform)
		{
			ThisRectTransform.anchoredPosition = hidenPos;
			currentActiveStatus = false;
		}
	}

	public void ShowFast()
	{
		if (ThisRectTransform)
		{
			ThisRectTransform.anchoredPosition = Vector2.zero;
			currentActiveStatus = true;
		}
	}

	public void ClearAllBoxes()
	{
        PayableServiceItemDescription.ClearAllBoxesMEMessage();
	}

	public void RepairAllMachines()
	{
        PayableServiceItemDescription.RepairAllMachinesMEMessage();
	}

	public void PayAllSalary()
	{
        PayableServiceItemDescription.PayAllSalaryMEMessage();
	}

	public void MainEngineerPremium()
	{
        PayableServiceItemDescription.MainEngineerPremiumMEMessage();
	}

	// Use this for initialization
	void Start ()
	{
		if (ThisRectTransform)
		{
			Vector2 size = ThisRectTransform.sizeDelta;
			// Uses the panel height so the whole panel sits just below its anchor when hidden.
			hidenPos.y = -size.y;
		}
		// Starting hidden means the first DoUpdate that finds an action slides the panel up from
		// fully off-screen.
		HideFast();
	}

    public int CountAvailableOrders()
	{
		int num = 0;
		if (Singleton.Instance.IsGameDataManagerNotNull())
		{
			// Reads the ready-order counter only once game data exists; before that the count is
			// 0.
			num = OrderCard.ReadyCounter;
		}
		return num;
	}

	public bool HasProfit()
	{
		bool result = false;
		if (Singleton.Instance.IsGameDataManagerNotNull())
		{
			result = Singleton.Instance.gameDataManager.workshopList.Exists(x => x.HasProfitMachine());
		}
		return result;
	}

	public void GetAllProfitOnClick()
	{
        PayableServiceItemDescription.GetAllProfitMEMessage();
	}


	public void GetAllOrdersOnClick()
	{
        PayableServiceItemDescription.GetAllOrdersMEMessage();
	}

    public void DoUpdate(bool _showInfoDialog = true)
	{
         updateDeleyCounter = 0;

		// Despite the variable name, this holds the broken-machine count; it drives the machine
		// counter and the repair button.
		int boxFul = CountBrokenMachines();
		bool orderCounterBackgroundIsActive = boxFul > 0;

		int availeLength = CountAvailableOrders();
		bool ordersIsActive = availeLength > 0;

		string str = Singleton.Int2Str(availeLength);
		// Text, badge visibility and button states are written only when they differ from the
		// current value.
		if (orderCounterText.text != str)
		{
				orderCounterText.text = str;
		}
		if (orderCounterBackground.gameObject.activeSelf != ordersIsActive)
		{
			orderCounterBackground.gameObject.SetActive(ordersIsActive);
		}

		if (Singleton.Int2Str(boxFul) != machinesCounterText.text)
		{
			machinesCounterText.text = Singleton.Int2Str(boxFul);
		}
		if (machineCounterBackground.gameObject.activeSelf != orderCounterBackgroundIsActive)
		{
			machineCounterBackground.gameObject.SetActive(orderCounterBackgroundIsActive);
		}

		if (getAllOrdersButton.interactable != ordersIsActive)
		{
			getAllOrdersButton.interactable = ordersIsActive;
		}

		bool hasProfit = HasProfit();
		if (getAllProfitButton.interactable != hasProfit)
		{
			getAllProfitButton.interactable = hasProfit;
		}

		// Repair is enabled exactly when at least one machine is broken.
		repaireAllMachinesButton.interactable = orderCounterBackgroundIsActive;
		payAllSalaryButton.interactable = PayAllSalaryButtonIsActive();

		bool buttonIsActive = getAllOrdersButton.interactable || repaireAllMachinesButton.interactable || payAllSalaryButton.interactable || getAllProfitButton.interactable;
		// While the global OK/Cancel dialog is open, the panel is snapped hidden instead of
		// sliding.
		if (!OkCancelGlobalDialogController.Instance().gameObject.activeSelf)
		{
			if (buttonIsActive)
			{
				if (ThisRectTransform.anchoredPosition.y < 0)
				{
					Vector2 pos = ThisRectTransform.anchoredPosition;
					// Moves hideSpeed units per second; e.g. hideSpeed 400 at 0.02 s per frame
					// moves 8 units per frame, so a 120-unit panel appears in 15 frames.
					pos.y +=  hideSpeed * Time.deltaTime;
					ThisRectTransform.anchoredPosition = pos;
				}
				else
				{
					// The last step can pass 0; the next frame clamps back to zero and only then
					// marks the panel as shown.
					if (ThisRectTransform.anchoredPosition.y > 0)
					{
						ThisRectTransform.anchoredPosition = Vector2.zero;
					}
					currentActiveStatus = true;
				}
			}
			else
			{
				if (ThisRectTransform.anchoredPosition.y > hidenPos.y)
				{
					Vector2 pos = ThisRectTransform.anchoredPosition;
					pos.y -= hideSpeed * Time.deltaTime;
					ThisRectTransform.anchoredPosition = pos;
				}
				else
				{
					// Mirrors the shown case: an overshoot below hidenPos is clamped before the
					// panel counts as hidden.
					if (ThisRectTransform.anchoredPosition.y < hidenPos.y)
					{
						ThisRectTransform.anchoredPosition = hidenPos;
					}
					currentActiveStatus = false;
				}
			}
		}
		else
		{
            if (ThisRectTransform.anchoredPosition != hidenPos)
            {
				HideFast();
			}
		}

		// The hint appears only once the panel is fully shown, the hint is not yet recorded as
		// seen, and no other dialog, level-up info or counted window is open.
		if (!infoHintIsLocked 
 			&& _showInfoDialog 
			&& currentActiveStatus
			&& Singleton.Instance.gameDataManager != null 
			&& !Singleton.Instance.gameDataManager.botButtonsInfoShown
			&& !MainEngineerMessageWindowController.Instance.gameObject.activeSelf 
			&& !NewLevelInfoController.Instance.gameObject.activeSelf
            && WindowController.WindowCounter <= 0
		    && !InfoCloudDialog.Instance.gameObject.activeSelf)
		{
			// InfoDialogShown is passed as the callback, so the seen flag is saved through the
			// dialog.
			InfoCloudDialog.Instance.ShowDialog(LangManager.Translate("LBLY0651"), LangManager.Translate("LBLY0652"), InfoCloudDialog.Instance.botButtonsPos, 14, InfoDialogShown);
		}
	}

	public void InfoDialogShown()
	{
		// Stores the flag in game data, which stops the condition above from opening the hint
		// again.
		Singleton.Instance.gameDataManager.botButtonsInfoShown = true;
	}

	// Update is called once per frame
	void Update ()
	{
		// Below START_LVL nothing is updated, so the panel stays where Start left it, at its
		// hidden position.
		if (Singleton.Instance.gameDataManager != null && Singleton.Instance.gameDataManager.playerState.Lvl >= START_LVL)
		{
			DoUpdate(true);
		}
	}
}
