using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Abstract base for the education targets flagged isEduV11. It keeps a pointer arrow on the
/// experience info panel while the target is Active and closes the factory panel when the target is
/// done. Its static helpers refresh every such target, grant the one-time money to old players and
/// pick a machine for the machine lesson.
/// </summary>
[Serializable]
public abstract class PlayersTargetEduState_V11 : PlayersTargetEduState
{
	public const int NEW_EDU_LVL = 3;
	public const int ADD_DIFF_MONEY_LVL = 5;
	public const float OLD_MONYE_R = 70000f;
	public const float OLD_MONYE_G = 45f;

	public PlayersTargetEduState_V11(string _itemId) : base(_itemId)
	{
		// ReinitView finds the targets of this family by this flag, so every subclass gets it from
		// here.
		isEduV11 = true;
	}

	/// <summary>
	/// When the game data manager is missing this returns false, so callers treat the player as an
	/// old player.
	/// </summary>
	public static bool IsNewPlayer
	{
		get {
			var retBool = false;
			if (Singleton.Instance.IsGameDataManagerNotNull()) {
				retBool = !Singleton.Instance.gameDataManager.isOldPlayerV11;
			}
			return retBool;
		}
	}

	public override void InitView()
	{
		base.InitView();
		
		// The arrow is shown only while the target is Active. Any other status removes the arrows
		// under the panel, so they don't outlive the lesson.
		switch (this.status)
		{
			case TargetStatus.Active:
				var arrow = Singleton.Instance.uiManager.expInfoPanelGO.GetComponentInChildren<UIArrowController>();
				// The existing arrow is reused when one is found in the panel's children. A new
				// one is created only if none exists, which keeps repeated InitView calls from
				// stacking arrows.
				if (!arrow) {
					arrow = UIArrowController.CreateArrow(
						Singleton.Instance.uiManager.expInfoPanelGO, Singleton.Instance.uiManager.prefabArrowTopUI, true, 0f, 0f);
				}
				arrow.gameObject.SetActive(true);
				break;
				
			default:
				// FindObjectsOfTypeAll also returns inactive objects, so hidden arrows are found
				// too. Only arrows whose direct parent is the panel transform are destroyed, and
				// arrows elsewhere in the UI are left alone.
				foreach (var arrowController in Resources.FindObjectsOfTypeAll<UIArrowController>()) {
					if (arrowController.transform.parent == Singleton.Instance.uiManager.expInfoPanelGO.transform) {
						Singleton.Instance.gameManager.DestroyGOUI(arrowController.gameObject);
					}
				}
				break;
		}
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		// The view is rebuilt after the base close handling, so the arrow matches whatever status
		// the target has at that point.
		InitView();
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
	
		// The factory panel is closed only if it is open when the lesson completes.
		if (FactoryPanelWindowController.Instance.gameObject.activeSelf) {
			FactoryPanelWindowController.Instance.CloseWindow();
		}
	}

	/// <summary>
	/// Calls InitView on every isEduV11 target in the player's target list. Any exception is logged
	/// with its message only, and it ends the loop, so the targets after the failing one are not
	/// refreshed.
	/// </summary>
	public static void ReinitView()
	{
		try {
			if (Singleton.Instance.IsGameDataManagerNotNull()) {
				var targetList = Singleton.Instance.gameDataManager.playersTargetList
					.FindAll(x => x.isEduV11);

				foreach(var target in targetList) {
					target.InitView();
				}
			}
		} catch(Exception ex) {
			Debug.LogError(string.Format("PlayersTargetEduState_V11.ReinitView() | {0}"
				, ex.Message));
		}
	}
	
	/// <summary>
	/// Grants old players a one-time amount of money, guarded by isV11EduMoneyGot. The amount is
	/// the RUB price of three factory improvement types, plus the price of the performance
	/// improvement for the lesson machine, plus extra amounts below level ADD_DIFF_MONEY_LVL. The
	/// sums are committed through CommitBuyTrans. The flag is set last, so if anything throws first
	/// it stays false and a later call redoes the whole computation.
	/// </summary>
	public static void GetEduMoneyOldPlayer()
	{
		try {
			if (Singleton.Instance.IsGameDataManagerNotNull()
			&& !IsNewPlayer
			&& !Singleton.Instance.gameDataManager.isV11EduMoneyGot)
			{
				float factMoneyR = 0f;
				float factMoneyG = 0f;
				var improvementList = ImproveFactoryServiceDescription.List.FindAll(x =>
					x.Type ==ImproveFactoryServiceDescription.ImproveFactoryServiceType.CorporateEvent
					|| x.Type ==ImproveFactoryServiceDescription.ImproveFactoryServiceType.NanoTechnology
					|| x.Type ==ImproveFactoryServiceDescription.ImproveFactoryServiceType.ExhibitionAdvert);
				
				foreach(var improvement in improvementList) {
					factMoneyR += improvement.PriceValue(Singleton.Currency.RUB);
				}

				var eduMachineController = FindMachineForEdu();
				if (eduMachineController) {
					var machineImprovement = MachineImprovementDescription.Construct(
						eduMachineController.MachineState
						, MachineImprovementDescription.ImprovementType.Performance
						, false);
					
					// Construct can return null, which adds nothing. An improvement with a
					// positive RUB price counts toward RUB only, and otherwise its gold price is
					// added to the gold sum.
					if (machineImprovement != null) {
						if (machineImprovement.priceRUB > 0f) {
							factMoneyR += machineImprovement.priceRUB;
						} else {
							factMoneyG += machineImprovement.priceGold;
						}
					}
				}

				// Extra amounts apply only below level 5. Each decrypted value contributes only
				// the part above its constant, OLD_MONYE_R or OLD_MONYE_G.
				if (Singleton.Instance.gameDataManager.playerState.Lvl < ADD_DIFF_MONEY_LVL) {
					var diffResourceR = PlayerState.Decrypt("") - OLD_MONYE_R;
					var diffResourceG = PlayerState.Decrypt("KK") - OLD_MONYE_G;
					if (diffResourceR > 0f) {
						factMoneyR += diffResourceR;
					}
					// A value at or below the constant gives a zero or negative difference and
					// adds nothing. A value of 50 against OLD_MONYE_G of 45 adds 5 gold.
					if (diffResourceG > 0f) {
						factMoneyG += diffResourceG;
					}
				}

				// A zero sum commits no transaction, so a player with nothing to receive gets no
				// entry in either currency.
				if (factMoneyR > 0f) {
					Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(
						Singleton.Currency.RUB, factMoneyR, 0, true);
				}
				if (factMoneyG > 0f) {
					Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(
						Singleton.Currency.Gold, factMoneyG, 0, true);
				}
				Singleton.Instance.gameDataManager.isV11EduMoneyGot = true;
			}
		} catch(Exception ex) {
			Debug.LogError(string.Format("PlayersTargetEduState_V11.GetEduMoneyOldPlayer() | {0}"
				, ex.Message));
		}
	}

	/// <summary>
	/// Prefers the first machine that is not a special offer and has a live controller, and
	/// otherwise falls back to any machine with one. Unity's implicit bool treats destroyed
	/// controllers as missing. The result is null when the workshop has no usable controller.
	/// </summary>
	public static MachineController FindMachineForEdu()
	{
		MachineController retMachineController = null;
		foreach (var machineState in Singleton.Instance.workshopState.machinesInsideList.FindAll(x => !x.MachineDescription.isSpecOffer)) {
			retMachineController = machineState.MachineController;
			if (retMachineController) {
				break;
			}
		}
		if (!retMachineController) {
			foreach (var machineState in Singleton.Instance.workshopState.machinesInsideList) {
				retMachineController = machineState.MachineController;
				if (retMachineController) {
					break;
				}
			}
		}
		return retMachineController;
	}
}

/// <summary>
/// Employee lesson. A new player needs at least one completed order, level 2 or higher and no
/// level-up in progress. An old player can activate it at any time. Both need the target not
/// already done.
/// </summary>
[Serializable]
public class PlayersTargetEduState_FactoryEmpls : PlayersTargetEduState_V11
{
	public PlayersTargetEduState_FactoryEmpls(string _itemId) : base(_itemId)
	{
		type = TargetType.EduFactoryEmpls;
	}

	public override string ActivateTxt()
	{
		string retString = string.Empty;

		if (PlayersTargetEduState_V11.IsNewPlayer) {
			retString = LangManager.Translate("LBLY0321");
		} else {
			retString = LangManager.Translate("LBLY0322");
		}

		return retString;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0323");
	}

	public override bool ValidateActivate()
	{
		var retValue = false;
		if (PlayersTargetEduState_V11.IsNewPlayer) {
			if (Singleton.Instance.IsGameDataManagerNotNull()) {
				retValue = Singleton.Instance.gameDataManager.doneOrderCounter > 0
				    && Singleton.Instance.gameDataManager.playerState.Lvl >= 2
				    && !Singleton.isLvlUpTime;
			}
		} else {
			retValue = true;
		}
		retValue = retValue && !IsDone();
		return retValue;
	}

	/// <summary>
	/// Completion is never detected by this check, so the target becomes done only through explicit
	/// SetDone calls.
	/// </summary>
	public override bool ValidateDone()
	{
		return false;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isFactoryEmplsEduDone = true;
		}
		
		// Only new players get the TakeOwnOrder hint once the lesson is done.
		if (PlayersTargetEduState_V11.IsNewPlayer) {
			PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.TakeOwnOrder);
		}


	}

	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		base.Activate(_activateOtherIfEmpty);
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isFactoryEmplsUnlocked = true;
		}
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		// For old players, closing the done message chains the lessons in this order: employees,
		// fame, machine improvement, technology, order profit.
		if (this.status == TargetStatus.Done && !PlayersTargetEduState_V11.IsNewPlayer) {
			PlayersTargetState.ActivateTarget(TargetType.EduFactoryFame);
		}
	}
}

[Serializable]
public class PlayersTargetEduState_FactoryTechnology : PlayersTargetEduState_V11
{
	public PlayersTargetEduState_FactoryTechnology(string _itemId) : base(_itemId)
	{
		type = TargetType.EduFactoryTechnology;
	}

	/// <summary>
	/// Returns no activation text.
	/// </summary>
	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0324");
	}

	public override bool ValidateActivate()
	{
		// Can activate only after the machine improvement lesson is done, and not a second time.
		return PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduMachineImprove) && !IsDone();
	}

	public override bool ValidateDone()
	{
		return false;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isFactoryTechnologyEduDone = true;
		}
	}

	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		// Open windows are closed before activating. InitView then runs right away, so the arrow
		// appears without waiting for a close action.
		UIManager.CloseAllWindows();
		base.Activate(_activateOtherIfEmpty);
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isFactoryTechnologyUnlocked = true;
		}
		InitView();
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		// For old players the chain continues here to the order profit lesson.
		if (this.status == TargetStatus.Done && !PlayersTargetEduState_V11.IsNewPlayer) {
			PlayersTargetState.ActivateTarget(TargetType.OrderProfitEdu);
		}
	}
}

[Serializable]
public class PlayersTargetEduState_FactoryFame : PlayersTargetEduState_V11
{
	public PlayersTargetEduState_FactoryFame(string _itemId) : base(_itemId)
	{
		type = TargetType.EduFactoryFame;
	}

	public override string ActivateTxt()
	{
		string retString = string.Empty;
		if (PlayersTargetEduState_V11.IsNewPlayer) {
			retString = LangManager.Translate("LBLY0325");
		} else {
			retString = LangManager.Translate("LBLY0326");
		}

		return retString;
	}

	public override string CompleteTxt()
	{
		string retString = LangManager.Translate("LBLY0327");
		
		// Old players see a different completion text than new players.
		if (!PlayersTargetEduState_V11.IsNewPlayer) {
			retString = LangManager.Translate("LBLY0328");
		}

		return retString;
	}

	public override bool ValidateActivate()
	{
		// Requires the employee lesson done, no level-up in progress, and this target not done.
		var retValue = PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduFactoryEmpls)
		    && !Singleton.isLvlUpTime && !IsDone();
		return retValue;
	}

	public override bool ValidateDone()
	{
		return false;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isFactoryFameEduDone = true;
		}
	}

	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		UIManager.CloseAllWindows();
		base.Activate(_activateOtherIfEmpty);
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isFactoryFameUnlocked = true;
		}
	}

	/// <summary>
	/// Does nothing once isFactoryFameEduDone is set. It activates only a target that is neither
	/// done nor already active and that passes ValidateActivate, so repeated calls do not activate
	/// it twice.
	/// </summary>
	public static void ActivateIfReady()
	{
		if (Singleton.Instance.IsGameDataManagerNotNull() && !Singleton.Instance.gameDataManager.isFactoryFameEduDone) {
			var checkItem = PlayersTargetState.FindOrCreate(TargetType.EduFactoryFame);
			if (!checkItem.IsDone()
			    && !checkItem.IsActive()
			    && checkItem.ValidateActivate()) {
				checkItem.Activate();
			}
		}
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		if (this.status == TargetStatus.Done && !PlayersTargetEduState_V11.IsNewPlayer) {
			PlayersTargetState.ActivateTarget(TargetType.EduMachineImprove);
		}
	}
}

[Serializable]
public class PlayersTargetEduState_MachineImprove : PlayersTargetEduState_V11
{
	/// <summary>
	/// The cached lesson machine. Being static, it is shared by all instances and is not part of
	/// the serialized target state. FindMachine searches again only when this is null or destroyed.
	/// </summary>
	public static MachineController machineControllerEdu;

	public PlayersTargetEduState_MachineImprove(string _itemId) : base(_itemId)
	{
		type = TargetType.EduMachineImprove;
	}

	public override string ActivateTxt()
	{
		return LangManager.Translate("LBLY0329");
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0330");
	}

	public override bool ValidateActivate()
	{
		// Blocked during level-up, order taking and order completion, so the lesson doesn't start
		// over those moments.
		return TargetIsDone(TargetType.EduFactoryFame)
		    && !Singleton.isLvlUpTime
		    && !Singleton.isTakeOrderTime
		    && !Singleton.isCompleteOrderTime
		    && !IsDone();
	}

	public override bool ValidateDone()
	{
		return false;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isMachineImprovementDone = true;
		}
	}

	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		UIManager.CloseAllWindows();
		base.Activate(_activateOtherIfEmpty);
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			Singleton.Instance.gameDataManager.isMachineImprovementUnlocked = true;
		}
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		// Unlike its siblings, this class continues the chain to the technology lesson for new and
		// old players alike.
		if (this.status == TargetStatus.Done) {
			PlayersTargetState.ActivateTarget(PlayersTargetState.TargetType.EduFactoryTechnology);
		}
	}

	/// <summary>
	/// Replaces the base arrow handling without calling it. It drives the machine's blink effect
	/// and the improve-button alarm instead.
	/// </summary>
	public override void InitView()
	{
		switch (status)
		{
			case TargetStatus.Active:
				FindMachine();
				if (machineControllerEdu) {
					machineControllerEdu.InitColorBlinks();
					if (machineControllerEdu.ColorBlinkMachineEdu) {
						machineControllerEdu.ColorBlinkMachineEdu.Enable = true;
					}
				}
				WindowMachineStateController.Instance().AlarmImproveButtonEdu(true);
				break;
				
			default:
				// This branch does not search for a machine. If none was ever cached, only the
				// button alarm is switched off.
				if (machineControllerEdu) {
					machineControllerEdu.InitColorBlinks();
					if (machineControllerEdu.ColorBlinkMachineEdu) {
						machineControllerEdu.ColorBlinkMachineEdu.Enable = false;
					}
				}
				WindowMachineStateController.Instance().AlarmImproveButtonEdu(false);
				break;
		}
	}

	/// <summary>
	/// Uses the same two-pass search as FindMachineForEdu, but stores the result in the static
	/// cache and skips the search while a live controller is cached.
	/// </summary>
	public void FindMachine()
	{
		if (!machineControllerEdu) {
			foreach (var machineState in Singleton.Instance.workshopState.machinesInsideList.FindAll(x => !x.MachineDescription.isSpecOffer)) {
				machineControllerEdu = machineState.MachineController;
				if (machineControllerEdu) {
					break;
				}
			}
			if (!machineControllerEdu) {
				foreach (var machineState in Singleton.Instance.workshopState.machinesInsideList) {
					machineControllerEdu = machineState.MachineController;
					if (machineControllerEdu) {
						break;
					}
				}
			}
		}
	}
}

[Serializable]
public class PlayersTargetEduState_OrderProfit : PlayersTargetEduState_V11
{
	public PlayersTargetEduState_OrderProfit(string _itemId) : base(_itemId)
	{
		type = TargetType.OrderProfitEdu;
	}

	public override string ActivateTxt()
	{
		return LangManager.Translate("LBLY0331");
	}

	public override bool ValidateActivate()
	{
		// Needs the order-taking moment, the technology lesson done, level 4 or higher, and this
		// target not done.
		return Singleton.isTakeOrderTime
		    && TargetIsDone(TargetType.EduFactoryTechnology)
		    && Singleton.Instance.IsGameDataManagerNotNull()
		    && Singleton.Instance.gameDataManager.playerState.Lvl >= 4
		    && !IsDone();
	}

	public override bool ValidateDone()
	{
		return false;
	}

	public override void InitView()
	{
	}

	/// <summary>
	/// Activation completes the target at once. SetDone(false, false) shows no completion message
	/// and does not activate another target when the list is empty.
	/// </summary>
	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		base.Activate(_activateOtherIfEmpty);
		SetDone(false, false);
	}

	/// <summary>
	/// FindOrCreate supplies the target. It is activated with _activateOtherIfEmpty false only if
	/// it is not done and its conditions hold.
	/// </summary>
	public static void ProcessThis()
	{
		var targetState = PlayersTargetState.FindOrCreate(TargetType.OrderProfitEdu);
		if (targetState != null
		    && !targetState.IsDone()
		    && targetState.ValidateActivate()) {
			targetState.Activate(false);
		}
	}
}

[Serializable]
public class PlayersTargetEduState_Reliability : PlayersTargetEduState_V11
{
	/// <summary>
	/// Counts calls to ActivateIfReady made while the target is not done. As a public field it is
	/// stored with the target's state.
	/// </summary>
	public int repairCounter = 0;
	
	public PlayersTargetEduState_Reliability(string _itemId) : base(_itemId)
	{
		type = TargetType.ReliabilityEdu;
	}

	public override string ActivateTxt()
	{
		return LangManager.Translate("LBLY0332");
	}

	public override bool ValidateActivate()
	{
		// Returning false keeps generic activation from ever picking this target. Only
		// ActivateIfReady activates it.
		return false;
	}

	public override bool ValidateDone()
	{
		return false;
	}

	public override void InitView()
	{
	}

	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		base.Activate(_activateOtherIfEmpty);
		SetDone(false, false);
	}

	public static void ActivateIfReady()
	{
		// Each call while the target is not done adds one to the counter. The first and second
		// calls reach 1 and 2. The third reaches 3 and activates, and Activate completes the
		// target, so later calls stop counting.
		var repairTarget = (PlayersTargetEduState_Reliability)PlayersTargetState.FindOrCreate(TargetType.ReliabilityEdu);
		if (repairTarget != null && !repairTarget.IsDone()) {
			repairTarget.repairCounter++;
			if (repairTarget.repairCounter >= 3) {
				repairTarget.Activate(true);
			}
		}
	}
}

[Serializable]
public class PlayersTargetHintManager
{
	/// <summary>
	/// The EnumDisplayTxt keys differ from the keys GetHintText translates, and the hint messages
	/// come from GetHintText.
	/// </summary>
	public enum HintType
	{
		[EnumDisplayTxt("LBLY0036")]
		SelectMachines4Order,
		[EnumDisplayTxt("LBLY0037")]
		MoveMachine,
		[EnumDisplayTxt("LBLY0038")]
		MachineBoxIsFull,
		[EnumDisplayTxt("LBLY0039")]
		FirstOrderIsTaken,
		[EnumDisplayTxt("LBLY0040")]
		FirstOrderIsDone,
		[EnumDisplayTxt("LBLY0041")]
		EmplListWindowInfo,
		[EnumDisplayTxt("LBLY0042")]
		NeedPaySalary,
		[EnumDisplayTxt("LBLY0043")]
		HintPaySalaryEngineers,
		[EnumDisplayTxt("LBLY0044")]
		ResearchesIsAivailable,
		[EnumDisplayTxt("LBLY0045")]
		MachineIsBroken,
		[EnumDisplayTxt("LBLY0046")]
		MachineIsFullDegradation,
		[EnumDisplayTxt("LBLY0047")]
		OrderInfoWindowHint,
		[EnumDisplayTxt("LBLY0048")]
		SaleMaterialToClearStore,
		[EnumDisplayTxt("LBLY0049")]
		TakeOwnOrder,
	}

	/// <summary>
	/// Records each hint already shown, so ShowHintByType displays a given type at most once per
	/// manager.
	/// </summary>
	public List<HintType> shownList = new List<HintType>();

	/// <summary>
	/// Every defined value has a case. A value outside the enum falls through and returns an empty
	/// string.
	/// </summary>
	public static string GetHintText(HintType _hintType)
	{
		var retString = string.Empty;
		switch (_hintType)
		{
			case HintType.SelectMachines4Order:
				retString = LangManager.Translate("LBLY0333");
				break;

			case HintType.MoveMachine:
				retString = LangManager.Translate("LBLY0334");
				break;

			case HintType.MachineBoxIsFull:
				retString = LangManager.Translate("LBLY0335");
				break;

			case HintType.FirstOrderIsTaken:
				retString = LangManager.Translate("LBLY0336");
				break;

			case HintType.FirstOrderIsDone:
				retString = LangManager.Translate("LBLY0337");
				break;

			case HintType.EmplListWindowInfo:
				retString = LangManager.Translate("LBLY0338");
				break;

			case HintType.NeedPaySalary:
				retString = LangManager.Translate("LBLY0339");
				break;

			case HintType.HintPaySalaryEngineers:
				retString = LangManager.Translate("LBLY0340");
				break;

			case HintType.ResearchesIsAivailable:
				retString = LangManager.Translate("LBLY0341");
				break;

			case HintType.MachineIsBroken:
				retString = LangManager.Translate("LBLY0342");
				break;

			case HintType.MachineIsFullDegradation:
				retString = LangManager.Translate("LBLY0343");
				break;

			case HintType.OrderInfoWindowHint:
				retString = LangManager.Translate("LBLY0344");
				break;

				case HintType.SaleMaterialToClearStore:
				retString = LangManager.Translate("LBLY0345");
				break;

				case HintType.TakeOwnOrder:
				retString = LangManager.Translate("LBLY0346");
				break;
		}
		return retString;
	}

	/// <summary>
	/// Only two types are gated: the research hint needs level 5 or higher, and the order info hint
	/// is suppressed while education is active. All other types return true.
	/// </summary>
	public static bool CanShowHint(HintType _hintType)
	{
		var retBool = true;
		switch (_hintType)
		{
			case HintType.ResearchesIsAivailable:
				retBool = Singleton.Instance.gameDataManager.playerState.Lvl >= 5;
				break;
			case HintType.OrderInfoWindowHint:
				retBool = !Singleton.Instance.gameDataManager.educationIsActive;
				break;
		}
		return retBool;
	}

	/// <summary>
	/// Wraps the text in a throwaway hint target, because the message window takes a target state
	/// rather than a string.
	/// </summary>
	protected PlayersTargetState ConstructHintState(HintType _hintType)
	{
		return new PlayersTargetHintState(string.Empty) {
			messageText = GetHintText(_hintType)
		};
	}

	protected void ShowHintByType(HintType _hintType)
	{
		try {
			// The type is added to shownList only after ShowMessage returns. If the window throws,
			// the hint is not recorded and can be shown again later. The catch swallows every
			// exception and logs a fixed message.
			if (!shownList.Contains(_hintType)
			    && CanShowHint(_hintType)) {
				MainEngineerMessageWindowController.Instance.ShowMessage(ConstructHintState(_hintType), PlayersTargetState.MessageType.Activate);
				shownList.Add(_hintType);
				// The research hint also activates the CNC research lesson when that target is
				// NotActive or ActiveInWindow, and then locks the bottom bar's info hints.
				if (_hintType == HintType.ResearchesIsAivailable) {
					var RNDTarget = PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.CNCResearchEdu);
					if (RNDTarget != null) {
						if (RNDTarget.Status == PlayersTargetState.TargetStatus.ActiveInWindow
						    || RNDTarget.Status == PlayersTargetState.TargetStatus.NotActive) {
							PlayersTargetState.ActivateTarget(PlayersTargetState.TargetType.CNCResearchEdu);
						//Обавим локик для всплывающих окон
							BotButtonsController.Instance.InfoHintIsLoced = true;
						}
					}
				}
			}
		} catch {
			Debug.LogError("PlayersTargetHintManager.ShowHintByType() Ошибка отображения подсказки");
		}
	}

	/// <summary>
	/// Static entry point that goes through the game data manager's hintManager, so shownList is
	/// the one kept with the game data.
	/// </summary>
	public static void ShowHint(HintType _hintType)
	{
		Singleton.Instance.gameDataManager.hintManager.ShowHintByType(_hintType);
	}
}

/// <summary>
/// Message-only target used for hints. It never validates activation or completion, gives no profit
/// and level 0, and returns messageText for the activation text and for every message type.
/// </summary>
[Serializable]
public class PlayersTargetHintState : PlayersTargetState
{
	public string messageText = null;

	public PlayersTargetHintState(string _itemId) : base(_itemId)
	{
		kind = TargetKind.Education;
	}

	public override string DescriptionTxt()
	{
		return string.Empty;
	}

	public override int PlayersLvl()
	{
		return 0;
	}

	public override string CompleteTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		return false;
	}

	public override bool ValidateActivate()
	{
		return false;
	}

	public override int ProfitValue()
	{
		return 0;
	}

	public override string ActivateTxt()
	{
		return messageText;
	}

	public override string OkButtonText()
	{
		return LangManager.Translate("LBLY0313");
	}

	public override string GetMessageByType(MessageType _messageType, bool _withProfitTex = false)
	{
		return messageText;
	}
}
