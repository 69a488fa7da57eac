/*
 * Draws one machine on the isometric workshop scene and handles touches on it. Each frame, Update
 * first moves the machine if a drag is under way in Move mode. InitView then brings the visuals in
 * line with the MachineState that the base class holds in sceneObjectState: blink highlights,
 * animator index, repair bar, reward popup and desk sprite. The repair bar, the reward popup and
 * the blink components are created once on MachineSprite and after that only switched on or off.
 * MovebleMode and SelectMode change the mode. OnClick turns a tap into collecting the reward,
 * emptying a box, opening the state window or finishing an order selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineController : IsoObject
{
	/// <summary>
	/// Screen-space margin added to the candidate position before it is compared with each camera
	/// border corner in MoveMachine.
	/// </summary>
	public const float MACHINE_BORDER_OFFSET = .1f;
	/// <summary>
	/// Scales the touch delta into iso units; together with frame time and the screen factor it
	/// sets how fast a drag moves the machine.
	/// </summary>
	public const float MACHINE_MOVE_SENSITIVE = .27f;
	/// <summary>
	/// Width of each edge band in percent of the screen. pixelWidth / 100 is integer division, so
	/// 1000 px and 1050 px both give a 150 px band.
	/// </summary>
	public const float SCREEN_PART_MOVE_FACTOR = 15f;
	/// <summary>
	/// Camera shift on each axis per frame while the touch stays inside an edge band during a drag.
	/// </summary>
	public const float SCREEN_MOVE_DISTANCE = 1.8f;
	/// <summary>
	/// Move lets MoveMachine drag the machine; Select makes OnClick hand the machine to
	/// OrderSelectMode; None gives normal taps.
	/// </summary>
	public enum Mode
	{
		[EnumDisplayTxt("")]
		None,
		[EnumDisplayTxt("LBLY0253")]
		Move,
		[EnumDisplayTxt("LBLY0254")]
		Select,
	};
	public enum BoxState
	{
		Empty,
		Full,
		Closed,
	};
	/// <summary>
	/// Chooses which box ClearBox and BoxIsFull act on.
	/// </summary>
	public enum BoxType
	{
		Product,
		Trash
	};
	/// <summary>
	/// InitFullDegradationView compares sceneObjectState.actionState with (int)FullDegradation, so
	/// the order of these members is significant.
	/// </summary>
	public enum ActionState
	{
		[EnumDisplayTxt("LBLY0255")]
		Idle,
		[EnumDisplayTxt("LBLY0256")]
		Work,
		[EnumDisplayTxt("LBLY0257")]
		Broken,
		[EnumDisplayTxt("LBLY0258")]
		FullDegradation
	};

	/// <summary>
	/// These offsets are read only when the reward popup or the repair bar is created, so changing
	/// them later does not move items that already exist.
	/// </summary>
	public Vector2 rewardOffset = new Vector2(0f,0f);
	public Vector2 progresBarOffset = new Vector2(0f,0f);

	public GameObject backgroundTile;
	public GameObject workDesk;
	public SpriteRenderer workDeskSprite;
	protected ColorBlink colorBlinkMachineEdu = null;

	public ColorBlink ColorBlinkMachineEdu
	{
		get
		{
			// Unity's object test is also true for a destroyed component, which is then added
			// again; InitColorBlinks never creates this blink.
			if (!colorBlinkMachineEdu)
			{
				colorBlinkMachineEdu = MachineSprite.AddComponent<ColorBlink>();
				colorBlinkMachineEdu.updateChildren = true;
				colorBlinkMachineEdu.InitAsGreen(200);
			}
			return colorBlinkMachineEdu;
		}
	}

	public GameObject machineSprite;
	public Animator machineAnimator;

	/// <summary>
	/// Starts at -1, which no level of 0 or above equals, so the first InitWorkDescSprite call
	/// always assigns a sprite.
	/// </summary>
	protected int currentWorkDeskLvl = -1; 		// для определения, нужно ли менять салфетку под рабочим столом

	/// <summary>
	/// Спрайт машинки
	/// </summary>
	public GameObject MachineSprite
	{
		get
		{
			GameObject goRet = null;
			// Without a separate sprite object, the blinks, the progress bar and the reward popup
			// attach to this GameObject.
			if (machineSprite)
			{
				goRet = machineSprite;
			}
			else
			{
				goRet = gameObject;
			}
			return goRet;
		}
	}

	/// <summary>
	/// Режим взаимодействия с пользователем
	/// </summary>
	protected Mode mode = Mode.None;
	/// <summary>
	/// Drag collected in iso units that has not yet added up to a whole tile; it is cleared only
	/// after a move is accepted.
	/// </summary>
	protected Vector2 newPosMachineIsoOffset = new Vector2();
	/// <summary>
	/// Set by any touch movement and cleared only in a frame with no touches; while it is set, edge
	/// panning runs.
	/// </summary>
	protected bool wasMoved = false;
	/// <summary>
	/// Cached visibility flags, so SetActive and the reward animation run only when the wanted
	/// state changes.
	/// </summary>
	protected bool repairProgressBarIsActive = false;
	protected bool rewardIsActive = false;
	protected SceneProgressbar repairProgressBar = null;
	protected SceneProgressbar RepairProgressBar
	{
		get
		{
			// Created hidden as a child of MachineSprite on first access; InitRepairPrgressBarView
			// decides when it is shown.
			if (repairProgressBar == null)
			{
				repairProgressBar = (SceneProgressbar)Singleton.Instance.uiManager.CreateChildSceneItem(MachineSprite,
					Singleton.Instance.uiManager.prefabSceneProgressBar, progresBarOffset);
				repairProgressBar.gameObject.SetActive(false);
			}
			return repairProgressBar;
		}
	}

	protected RewardController rewardController = null;
	protected RewardController RewardController
	{
		get
		{
			// Created hidden the same way; InitProfitAnimation starts it and OnClick hides it.
			if (rewardController == null)
			{
				rewardController = (RewardController)Singleton.Instance.uiManager.CreateChildSceneItem(MachineSprite,
					Singleton.Instance.uiManager.prefabMachineReward,
					rewardOffset
				);
				rewardController.gameObject.SetActive(false);
			}
			return rewardController;
		}
	}

	protected ColorBlink colorBlinkMachineBroken = null;
	protected ColorBlink colorBlinkMachineSelectMode = null;
	protected ColorBlink colorBlinkMachineFullDegradation = null;

	protected BoxState preProductBoxState = BoxState.Empty;
	protected BoxState preTrashBoxState = BoxState.Empty;
	protected bool boxStatesInited = false;

	/// <summary>
	/// Описание машинки
	/// </summary>
	public MachineDescription machineDescription;

	/// <summary>
	/// Состояние машинки
	/// </summary>
	public MachineState MachineState
	{
		get
		{
			// A plain cast: it yields null when no state is set and throws if the state is of
			// another type.
			return (MachineState)sceneObjectState;
		}
	}

	/// <summary>
	/// Устанавливает содержимое в машинку и создаёт анимации
	/// </summary>
	public override void InitFromObjectState(SceneObjectState _sceneObjectState)
	{
		// The base stores the state first, because both view setups read it through MachineState.
		base.InitFromObjectState(_sceneObjectState);
		InitBoxesView();
		InitBrokenView();
	}

	protected void SetBoxSprite(BoxType _boxType, BoxState _boxState)
	{
	}

	/// <summary>
	/// Хак с подвешиванием боксов на машинку заменяется на привязку к GOScene
	/// </summary>
	public void InitBoxesView()
	{
	}

	protected bool NeedMachineBrokenAlarm()
	{
		// The alarm blinks only for a machine that is broken and not IsRepaired;
		// InitRepairPrgressBarView covers the other case.
		return (MachineState.IsBroken && !MachineState.IsRepaired);
	}

	public void InitBrokenView()
	{
		InitColorBlinks();
		// InitView runs every frame, so the Enable setter is called only when the wanted state
		// differs from the current one.
		if (colorBlinkMachineBroken.Enable != NeedMachineBrokenAlarm())
		{
			colorBlinkMachineBroken.Enable = NeedMachineBrokenAlarm();
		}
	}

	public void SetBackgroundTileColorMoveMode(bool _placeIsFree)
	{
		if (mode == Mode.Move)
		{
			// The OK button of the global dialog is enabled only on a free spot, so a move onto a
			// blocked spot cannot be confirmed.
			if (_placeIsFree)
			{
				backgroundTile.GetComponent<SpriteRenderer>().color = Color.green;
				OkCancelGlobalDialogController.Instance().okButton.GetComponent<Button>().interactable = true;
			}
			else
			{
				backgroundTile.GetComponent<SpriteRenderer>().color = Color.red;
				OkCancelGlobalDialogController.Instance().okButton.GetComponent<Button>().interactable = false;
			}
		}
		else
		{
			// Outside Move mode only the tile colour is reset; the button is left as it is.
			backgroundTile.GetComponent<SpriteRenderer>().color = Color.white;
		}
	}

	public void MarkMachine4Select(bool _enable)
	{
		// Needs InitColorBlinks to have run first (Start does it), otherwise
		// colorBlinkMachineSelectMode is null.
		backgroundTile.GetComponent<SpriteRenderer>().color = CalcBackgrounTileColorSelectMode(_enable);
		colorBlinkMachineSelectMode.Enable = _enable;
	}

	protected Color CalcBackgrounTileColorSelectMode(bool _enable)
	{
		Color clr = Color.white;
		if (_enable)
		{
			clr = Color.yellow;
		}
		return clr;
	}

	protected bool CheckFreePlace()
	{
		bool retVal = true;
		MachineState machineState = (MachineState)sceneObjectState;
		// Checks every tile the machine would block at its current position. Tiles with x or y
		// below 1 fail, as do tiles with x at or past LenX-1, y at or past LenY, or a position
		// matching a busy tile. With LenX 20, x = 19 fails and x = 18 passes.
		foreach (Vector2 busyPos in machineState.CalcUnwalkableTilesList())
		{
			if(busyPos.x < 1 || busyPos.y < 1 || busyPos.x >= Singleton.Instance.workshop.GetLenX() -1 || busyPos.y >= Singleton.Instance.workshop.GetLenY()
				|| Singleton.Instance.workshop.busyTilesList.Exists(x => x.curIsoPos.x == busyPos.x && x.curIsoPos.y == busyPos.y))
			{
				retVal = false;
				break;
			}
		}
		return retVal;
	}

	public void MovebleMode(bool _enable)
	{
		if(_enable)
		{
			mode = Mode.Move;
		}
		else
		{
			mode = Mode.None;
		}
		// The camera is locked while the machine can be dragged, so the same touch does not also
		// pan the view.
		Singleton.Instance.camIsMoveble = !_enable;
		// Colours the tile for the present spot at once, before any drag.
		SetBackgroundTileColorMoveMode( CheckFreePlace() );
	}

	public void SelectMode(bool _enable)
	{
		if (_enable)
		{
			// Select mode highlights the machine, and the next valid tap on it completes the order
			// selection in OnClick.
			mode = Mode.Select;
		}
		else
		{
			mode = Mode.None;
		}
		MarkMachine4Select(_enable);
	}

	public override Vector3 ZeroTilePos()
	{
		return machineDescription.zeroTilePos;
	}

	public override void SetPositionIso(Vector2 _pos)
	{
		base.SetPositionIso(_pos);
		if (machineSprite)
		{
			// Restacks the sprite subtree on top of this renderer's sorting order; the work desk
			// is then sorted by the product box position.
			AddOffsetLayerToChild(machineSprite.transform, gameObject.GetComponent<SpriteRenderer>().sortingOrder);
		}
		SetSortOrder(workDesk, _pos, machineDescription.boxProductPos);
	}

	public void MoveMachine()
	{
		if (mode != Mode.Move)
			return;

		Touch[] touches = Input.touches;
		// Only a single-finger touch drags or pans; frames with two or more touches are ignored
		// here.
		if(touches.Length == 1)
		{
			if (touches[0].phase == TouchPhase.Moved)
			{
				wasMoved = true;
				// The finger delta is turned into iso units, reversed in sign and scaled by
				// sensitivity, frame time and screen factor.
				Vector2 deltaMovePosition = (Vector2)Singleton.Instance.isoWorld.FromScreenToIso(touches[0].deltaPosition);
				float deltaX = deltaMovePosition.x * MACHINE_MOVE_SENSITIVE * Time.deltaTime * -1f * CamController.CalcScreenFactor();
				float deltaY = deltaMovePosition.y * MACHINE_MOVE_SENSITIVE * Time.deltaTime * -1f * CamController.CalcScreenFactor();
				// The offset builds up until rounding moves the target one whole tile. With IsoPos
				// (5,5) and offset (0.6,0), the target is 4.4, which rounds to (4,5).
				newPosMachineIsoOffset += new Vector2(deltaX, deltaY);
				Vector2 newPosMachineIso = IsoPos - newPosMachineIsoOffset;
				newPosMachineIso.x = Mathf.Round(newPosMachineIso.x);
				newPosMachineIso.y = Mathf.Round(newPosMachineIso.y);
				Vector3 newPosMachineScreen = Singleton.Instance.isoWorld.ToScreenFromIso2(newPosMachineIso);
				if(newPosMachineIso != IsoPos)
				{
					// The candidate's screen position, including the zero-tile offset, must lie
					// inside all four camera border corners. If it does not, the machine stays put
					// and the offset keeps its drag.
					newPosMachineScreen = CalcPositionIsoWithZeroTileOffset(newPosMachineIso);
					if(newPosMachineScreen.x + MACHINE_BORDER_OFFSET >= Singleton.Instance.camController.leftBotBorder.x
						&& newPosMachineScreen.y + MACHINE_BORDER_OFFSET >= Singleton.Instance.camController.leftBotBorder.y
					
						&& newPosMachineScreen.x + MACHINE_BORDER_OFFSET >= Singleton.Instance.camController.leftTopBorder.x
						&& newPosMachineScreen.y + MACHINE_BORDER_OFFSET <= Singleton.Instance.camController.leftTopBorder.y
					
						&& newPosMachineScreen.x + MACHINE_BORDER_OFFSET <= Singleton.Instance.camController.rightTopBorder.x
						&& newPosMachineScreen.y + MACHINE_BORDER_OFFSET <= Singleton.Instance.camController.rightTopBorder.y
					
						&& newPosMachineScreen.x + MACHINE_BORDER_OFFSET <= Singleton.Instance.camController.rightBotBorder.x
						&& newPosMachineScreen.y + MACHINE_BORDER_OFFSET >= Singleton.Instance.camController.rightBotBorder.y
					)
					{
						SetPositionIso(newPosMachineIso);
						bool placeIsFree = CheckFreePlace();
						SetBackgroundTileColorMoveMode(placeIsFree);
						// Clearing the offset after an accepted move stops the leftover drag from
						// pushing the machine a second tile.
						newPosMachineIsoOffset = new Vector2();
					}
				}
			}

			Vector2 camDeltaScreen = Vector2.zero;
			if (wasMoved)
			{
				// A touch in the right band gives -1.8 on x and one in the left band gives +1.8;
				// the top and bottom bands do the same on y. A corner touch moves both axes.
				if (touches[0].position.x > Camera.main.pixelWidth - Camera.main.pixelWidth / 100 * SCREEN_PART_MOVE_FACTOR)
				{
					camDeltaScreen.x -= SCREEN_MOVE_DISTANCE;
				}
				if (touches[0].position.x < Camera.main.pixelWidth / 100 * SCREEN_PART_MOVE_FACTOR)
				{
					camDeltaScreen.x += SCREEN_MOVE_DISTANCE;
				}
				if (touches[0].position.y > Camera.main.pixelHeight - Camera.main.pixelHeight / 100 * SCREEN_PART_MOVE_FACTOR)
				{
					camDeltaScreen.y -= SCREEN_MOVE_DISTANCE;
				}
				if (touches[0].position.y < Camera.main.pixelHeight / 100 * SCREEN_PART_MOVE_FACTOR)
				{
					camDeltaScreen.y += SCREEN_MOVE_DISTANCE;
				}
				if (camDeltaScreen != Vector2.zero)
				{
					Singleton.Instance.camController.MoveCamDelta(camDeltaScreen);
				}
			}
		}
		// Only a frame with no touches ends the drag; a frame with two fingers neither moves the
		// machine nor clears wasMoved.
		if (touches.Length == 0)
		{
			wasMoved = false;
		}
	}

	public Vector2 GetEmplPos(ManState.ManType _manType)
	{
		MachineState machineState = (MachineState)sceneObjectState;
		return machineState.GetEmplPos(_manType);
	}

	public void ClearBox(BoxType _boxType)
	{
		// Nothing happens when the box is not full, so the sound plays only when something is
		// actually cleared.
		if (MachineState.BoxIsFull(_boxType))
		{
			SoundManager.Instance().PlayClearBox();
			MachineState.ClearBox(_boxType);
		}
	}

	public void ViewAlarms()
	{
	}

	override protected void Update()
	{
		// Movement runs first, so InitView draws this frame's position and state.
		MoveMachine();
		InitView();
		ViewAlarms();
		base.Update();
	}

	/// <summary>
	/// Called from Start and every frame through InitBrokenView and InitFullDegradationView. Each
	/// blink is added only when missing, and a destroyed one counts as missing.
	/// </summary>
	public void InitColorBlinks()
	{
		if (!colorBlinkMachineBroken)
		{
			colorBlinkMachineBroken = MachineSprite.AddComponent<ColorBlink>();
			colorBlinkMachineBroken.updateChildren = true;
			colorBlinkMachineBroken.InitAsAlarm();
		}

		if (!colorBlinkMachineSelectMode)
		{
			colorBlinkMachineSelectMode = MachineSprite.AddComponent<ColorBlink>();
			colorBlinkMachineSelectMode.updateChildren = true;
			colorBlinkMachineSelectMode.InitAsGreen(200);
		}

		if (!colorBlinkMachineFullDegradation)
		{
			colorBlinkMachineFullDegradation = MachineSprite.AddComponent<ColorBlink>();
			colorBlinkMachineFullDegradation.updateChildren = true;
			colorBlinkMachineFullDegradation.InitAsBlue();
		}
	}

	protected void InitBoxSprites()
	{
	}

	override protected void Start()
	{
		base.Start();
		// The base animator field is set from machineAnimator before the first InitView selects an
		// animation.
		animator = machineAnimator;
		InitColorBlinks();
		newPosMachineIsoOffset = new Vector2();
		InitView();
	}

	override public void OnTouchUp()
	{
		OnClick();
		base.OnTouchUp();
	}

	/// <summary>
	/// Создание EventTrigger запрещаем
	/// </summary>
	override public bool CreateEventTriggers()
	{
		return true;
	}

	public void OnClick()
	{
		// Taps over UI, drags and multi-touch are ignored.
		if (!IsPointerOverUIObject() && !IsMoveTouch() && !IsMultiTouch())
		{

			// A pending reward takes priority over the mode: the profit is committed and the popup
			// hidden.
			if (rewardIsActive)
			{
				// просто приняли продукцию иногда мы так делаем
				MachineState.CommitProfit();  
				// Clearing the flag lets InitProfitAnimation start the popup again once HasProfit
				// is true.
				ResetReward();
				RewardController.RunHideAnimation();
			}
			else
			{
				switch (mode)
				{
				// The product box is checked before the trash box, and either is emptied only
				// while the machine is doing an order. Otherwise the state window opens. Move mode
				// has no case, so taps then do nothing.
				case Mode.None:
					// Только если не применяется правило
					if (!OrderSelectMode.Instance.IsRunned)
					{
						if (MachineState.BoxIsFull(BoxType.Product) && MachineState.IsDoingOrder())
						{
							SoundManager.Instance().PlayClearBox();
							MachineState.ClearBox(BoxType.Product);
						}
						else if (MachineState.BoxIsFull(BoxType.Trash) && MachineState.IsDoingOrder())
						{
							SoundManager.Instance().PlayClearBox();
							MachineState.ClearBox(BoxType.Trash);
						}
						else
						{
							WindowMachineStateController.Instance().ShowState(this, null);
						}
					}
					break;
				case Mode.Select:
					// The highlight is removed before the machine is reported to OrderSelectMode.
					SelectMode(false);
					OrderSelectMode.Instance.SelectMachine((MachineState)this.sceneObjectState);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Animator index: 1 when working (always for a robot; otherwise only if the Worker employee is
	/// in the Work action state), 2 when broken, 3 when fully degraded, and 0 for everything else.
	/// That includes Work status with no worker working.
	/// </summary>
	protected int GetCurrentAnimation()
	{
		int animationId = 0;
		if (MachineState.CurStatus == global::MachineState.Status.Work)
		{
			if (machineDescription != null && machineDescription.isRobot)
			{
				animationId = 1;
			}
			else
			{
					ManState managerState = MachineState.GetEmplState(ManState.ManType.Worker);
					// The enum is cast to int because ManState stores actionState as an int.
					if (managerState != null && managerState.actionState == (int)ManController.ActionState.Work)
					{
						animationId = 1;
					}
			}
		}
		else if (MachineState.CurStatus == global::MachineState.Status.Broke)
		{
			animationId = 2;
		}
		else if (MachineState.CurStatus == global::MachineState.Status.FullDegradation)
		{
			animationId = 3;
		}
		return animationId;
	}

	public void InitFullDegradationView()
	{
		// Reads the raw actionState, not MachineState.IsFullDegradation, and stays off while
		// IsRepaired.
		bool needDegradationAnimation = (sceneObjectState.actionState == (int)ActionState.FullDegradation && !MachineState.IsRepaired);
		InitColorBlinks();
		if (colorBlinkMachineFullDegradation.Enable != needDegradationAnimation)
		{
			colorBlinkMachineFullDegradation.Enable = needDegradationAnimation;
		}
	}

	protected void InitRepairPrgressBarView()
	{
		// The bar shows for a broken or degraded machine that is IsRepaired. For a broken machine,
		// exactly one of this bar and the broken alarm is shown at any time.
		bool needRepairProgressBar = ((MachineState.IsBroken || MachineState.IsFullDegradation) && MachineState.IsRepaired);
		if (repairProgressBarIsActive != needRepairProgressBar)
		{
			repairProgressBarIsActive = needRepairProgressBar;
			RepairProgressBar.gameObject.SetActive(repairProgressBarIsActive);
		}
		if (repairProgressBarIsActive)
		{
			// Full degradation shows restore progress; a plain breakage shows repair progress.
			if (MachineState.IsFullDegradation)
			{
				RepairProgressBar.Value = MachineState.RestoreProgressPercent(false);
			}
			else
			{
				RepairProgressBar.Value = MachineState.RepairProgressPercent(false);
			}
		}
	}

	/// <summary>
	/// Runs at Start and every frame, so each step must be cheap when nothing has changed.
	/// </summary>
	public void InitView()
	{
		InitBoxesView();
		InitBrokenView();
		SetAnimation(GetCurrentAnimation());
		InitRepairPrgressBarView();
		InitProfitAnimation();
		InitFullDegradationView();
		InitWorkDescSprite();
	}

	public bool HasProfit()
	{
		// True if any of the three profit kinds is above zero.
		return MachineState.ProfitRub > 0f || MachineState.ProfitGold > 0f || MachineState.ProfitExp > 0f;
	}

	public void ResetReward()
	{
		rewardIsActive = false;
	}

	public void InitProfitAnimation()
	{
		bool needProfitAnimation = HasProfit();
		// Runs only when profit appears while the flag is false. The flag is never set back to
		// false here, so the popup stays until OnClick calls ResetReward.
		if (needProfitAnimation && rewardIsActive != needProfitAnimation)
		{
			rewardIsActive = needProfitAnimation;
			RewardController.RunRewardAnimation();
		}
	}

	/// <summary>
	/// Передвигает слой childa и всех его детей
	/// </summary>
	protected void AddOffsetLayerToChild(Transform _child, int _offset, int _lvl = 1)
	{
		SpriteRenderer spriteRender = _child.gameObject.GetComponent<SpriteRenderer>();
		if (spriteRender)
		{
			// The sorting order is the offset plus the depth counter minus one.
			spriteRender.sortingOrder = _offset + _lvl - 1;
		}
		// _lvl is raised before each child and shared by the siblings that follow. With offset 10,
		// the root gets 10, the first child 11 and the second child 12. A child of the first child
		// also gets 12, so orders can repeat.
		foreach (Transform child in _child.transform)
		{
			_lvl++;
			AddOffsetLayerToChild(child, _offset, _lvl);
		}
	}

	public void HideReward()
	{
		// Reading RewardController creates the popup if it does not exist yet, before it is
		// hidden.
		if (RewardController)
		{
			RewardController.Hide();
		}
	}

	public Sprite GetWorkDescSprite()
	{
		// Six desk sprites by average improvement level: below 1 gives Lvl_1 and each whole step
		// up gives the next one, up to Lvl_6 at 5 or more. For example, level 3 gives Lvl_4.
		Sprite desk = Singleton.Instance.uiManager.machineWorkDeskLvl_1;
		if (MachineState.ImprovementLvlAvg >= 5)
		{
			return desk = Singleton.Instance.uiManager.machineWorkDeskLvl_6;
		}
		else if (MachineState.ImprovementLvlAvg >= 4)
		{
			return desk = Singleton.Instance.uiManager.machineWorkDeskLvl_5;
		}
		else if (MachineState.ImprovementLvlAvg >= 3)
		{
			return desk = Singleton.Instance.uiManager.machineWorkDeskLvl_4;
		}
		else if (MachineState.ImprovementLvlAvg >= 2)
		{
			return desk =  Singleton.Instance.uiManager.machineWorkDeskLvl_3;
		}
		else if (MachineState.ImprovementLvlAvg >= 1)
		{
			return desk =  Singleton.Instance.uiManager.machineWorkDeskLvl_2;
		}

		return desk;
	}

	public void InitWorkDescSprite()
	{
		// Without workDeskSprite the stored level stays -1, and the same check simply repeats each
		// frame.
		if (currentWorkDeskLvl != MachineState.ImprovementLvlAvg && workDeskSprite)
		{
			workDeskSprite.sprite = GetWorkDescSprite();
			currentWorkDeskLvl = MachineState.ImprovementLvlAvg;
		}
	}

	/// <summary>
	/// Вытаскиваем айдишник из MachineState
	/// </summary>
	/// <value>The machine identifier.</value>
	public string MachineId
	{
		get
		{
			string machineId = string.Empty;
			// Empty string when no state is attached.
			if (MachineState != null)
			{
				machineId = MachineState.SceneObjectId;
			}
			return machineId;
		}
	}
}
