/*
 * Shows a material offer. InitView casts to MaterialDescription, sets up the buy buttons and icon,
 * and fills the type and experience texts. LockTile is not called here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MEMessageMaterialController : MEMessageContentController
{

	public Text materialTypeText;

	public Text expUpText;


	public override void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);
		MaterialDescription _materialDescription = (MaterialDescription)_itemDescription;

		InitBuyButtons (_materialDescription);
		InitItemIcon (_materialDescription);

		materialTypeText.text = _materialDescription.tileTxt;

		expUpText.text = _materialDescription.ExpUpStr();

	}
}
