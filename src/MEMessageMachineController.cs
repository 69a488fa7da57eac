/*
 * Shows a machine offer. InitView casts to MachineDescription, sets up the buy buttons, icon and
 * lock state, then fills the type, kind, worker level, player level, research, experience and
 * durability texts. Beside the RUB and Gold pair there is a large Gold button, and only one layout
 * is shown, chosen by whether the RUB price text is a lock text. When no research applies, the
 * research row is hidden and the experience label moves into its place. Research and worker
 * lookups search repositories on Singleton.Instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class MEMessageMachineController : MEMessageContentController
{
	public Text typeOfMachineText;

	public Text kindOfMachineText;


	public Text needWorkerLvlText;

	public Text needPlayerLvlText;

	public Text needResearchText;

	public Text expUpText;

	public Text expUpLabel;

	public Text needResearchLabel;

	public Text durabilityText;
		
	public GameObject specOfferLabel;

	public Button buyGoldButtonBig;

	/// <summary>
	/// Zero means the label's original position has not been captured yet.
	/// </summary>
	protected Vector2 expUpTextPosDefault = Vector2.zero;


	public override void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);
		// The first call records the label's position before it can be moved, so later calls can
		// move it back. If that original position is itself zero, it is captured again on every
		// call.
		if(expUpTextPosDefault == Vector2.zero){
			expUpTextPosDefault = expUpLabel.gameObject.transform.localPosition;
		}
		MachineDescription _machineDescription = (MachineDescription)_itemDescription;
		InitBuyButtons (_machineDescription);
		// ScaleIcon decides whether the image takes the sprite's native size or restores its saved
		// size.
		InitItemIcon (_machineDescription, _machineDescription.ScaleIcon());

		// Runs after InitBuyButtons because LockTile reads the button texts that InitBuyButtons
		// writes.
		LockTile (!_machineDescription.IsAvailable ());

		typeOfMachineText.text = _machineDescription.typeOfMachine.ToDescription ();

		kindOfMachineText.text = _machineDescription.kindOfMachine.ToDescription();

		needWorkerLvlText.text = NeedWorkerLvlText (_machineDescription);

		needPlayerLvlText.text = _machineDescription.PlayerLvlStrNotZero ();

		needResearchText.text = NeedResearchText (_machineDescription);

		expUpText.text = _machineDescription.ExpUpStr();

		specOfferLabel.SetActive (_machineDescription.isSpecOffer);

		// Shows the whole number of lifetime hours followed by a translated unit label.
		durabilityText.text = string.Format("{0} {1}", _machineDescription.LifeTimeHourInt, LangManager.Translate ("LBLY0447"));

		// An empty text means the machine is a special offer or has no matching research.
		if(needResearchText.text == string.Empty){
			SetVisibleResearchText(false);
			expUpLabel.gameObject.transform.localPosition = needResearchLabel.gameObject.transform.localPosition;
		}else{
			SetVisibleResearchText(true);
			expUpLabel.gameObject.transform.localPosition = expUpTextPosDefault;
		}
	}

	protected void SetVisibleResearchText(bool _visible){
		SetVisibleText(needResearchLabel, _visible);
		SetVisibleText(needResearchText, _visible);
	}

	protected void SetVisibleText(Text _text, bool _visible){
		_text.gameObject.SetActive(_visible);
	}

	public static ResearchDescription NeedResearch4Machine(MachineDescription _machineDescription){
		// Takes the first research whose machinesLvlFactor equals the machine kind.
		ResearchDescription researchDescription = Singleton.Instance.researchItemRepository
				.itemList
					.OfType<ResearchDescription> ()
					.ToList ()
					.Find (x => x.machinesLvlFactor == _machineDescription.kindOfMachine);

		if(researchDescription == null) {
				// With no direct match, AutomaticLathe and PipecuttingMachineCNC fall back to the
				// TurningCNC research. Any other kind returns null.
				if(_machineDescription.kindOfMachine == MachineDescription.KindOfMachine.AutomaticLathe || _machineDescription.kindOfMachine == MachineDescription.KindOfMachine.PipecuttingMachineCNC){
					researchDescription = Singleton.Instance.researchItemRepository
					.itemList
					.OfType<ResearchDescription> ()
					.ToList ()
					.Find (x => x.Type == ResearchDescription.ResearchType.TurningCNC);
				}
			
		}

		return researchDescription;

		
	}

	public string NeedResearchText (MachineDescription _machineDescription)
	{
		string _researchStr = string.Empty;
		// Special offers never show a research requirement.
		if (!_machineDescription.isSpecOffer) {
			ResearchDescription researchDescription = NeedResearch4Machine (_machineDescription);
			if (researchDescription != null) {
				_researchStr = researchDescription.Type.ToDescription ();
			}
		}
		return _researchStr;
	}

	public string NeedWorkerLvlText (MachineDescription _machineDescription)
	{
		string _workerLvlStr = string.Empty;
		// Takes the first worker whose Lvl equals the machine's workersLvl and shows its tileTxt.
		// If there is no match, the text is empty.
		ManDescription workerDescription = Singleton.Instance.workerItemRepository
				.itemList
				.OfType<ManDescription> ()
				.ToList ()
				.Find (x => x.Lvl == _machineDescription.workersLvl);
		
		if(workerDescription != null) {
			_workerLvlStr = workerDescription.tileTxt;
		}
		return _workerLvlStr;
	}


	public override void InitBuyButtons (ItemDescription _itemDescription)
	{
		base.InitBuyButtons (_itemDescription);

		SetTextButton (buyGoldButtonBig, Singleton.Float2StrInt(_itemDescription.priceGold));

		buyGoldButtonBig.onClick.RemoveAllListeners ();

		_itemDescription.AddShopTileButtonListeners (buyGoldButtonBig, null, Singleton.Currency.Gold);

		// When the RUB text is a lock text, the pair is hidden and only the big Gold button is
		// shown; otherwise the pair is shown and the big button is hidden.
		bool _lock = WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyRUBButton));
		buyRUBButton.gameObject.SetActive(!_lock);
		buyGoldButton.gameObject.SetActive(!_lock);

		buyGoldButtonBig.gameObject.SetActive(_lock);
	}

	public override void LockTile (bool _lock)
	{
		base.LockTile(_lock);

		// The big button follows the same rule as the base buttons: locked, or carrying a lock
		// text, means not interactable.
		UIManager.SetButtonInteractable (buyGoldButtonBig, (!_lock && !WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyGoldButtonBig))));
	}
}
