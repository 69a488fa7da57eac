/*
 * Shows a machine improvement offer. InitView casts to MachineImprovementDescription, sets up the
 * buy buttons, icon and lock state, and fills the name, experience and description texts. Buy
 * button layout works as for machines: a RUB and Gold pair, or a single big Gold button when the
 * RUB price text is a lock text. Locking additionally shows a comment text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MEMessageMachineImprovementController : MEMessageContentController
{
	public Text improvementNameText;

	public Text expUpText;

	public Text descriptionText;

	public Text commentText;

	public Button buyGoldButtonBig;

	protected MachineImprovementDescription machineImprovementDescription;

	public override void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);

		machineImprovementDescription = (MachineImprovementDescription)_itemDescription;
		InitBuyButtons (machineImprovementDescription);
		InitItemIcon (machineImprovementDescription, machineImprovementDescription.ScaleIcon());
		LockTile (!machineImprovementDescription.IsAvailable ());

		improvementNameText.text = machineImprovementDescription.Name ();

		expUpText.text = machineImprovementDescription.ExpUpStr ();

		descriptionText.text = machineImprovementDescription.description;

	}

	public override void InitBuyButtons (ItemDescription _itemDescription)
	{
		base.InitBuyButtons (_itemDescription);

		SetTextButton (buyGoldButtonBig, Singleton.Float2StrInt(_itemDescription.priceGold));

		buyGoldButtonBig.onClick.RemoveAllListeners ();

		_itemDescription.AddShopTileButtonListeners (buyGoldButtonBig, null, Singleton.Currency.Gold);

		// The RUB text decides the layout: a lock text hides the pair and shows the big Gold
		// button.
		bool _lock = WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyRUBButton));
		buyRUBButton.gameObject.SetActive(!_lock);
		buyGoldButton.gameObject.SetActive(!_lock);

		buyGoldButtonBig.gameObject.SetActive(_lock);
	}

	public override void LockTile (bool _lock)
	{
		base.LockTile(_lock);

		// The comment is visible only while the tile is locked.
		commentText.gameObject.SetActive (_lock);

		// The big button is interactable only when unlocked and its own text is not a lock text.
		UIManager.SetButtonInteractable (buyGoldButtonBig, (!_lock && !WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyGoldButtonBig))));
	}
}
