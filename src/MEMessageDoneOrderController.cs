/*
 * Fills the panel for a finished order. The scene object state passed to InitView is cast to
 * OrderDoneState, and its order description, customer name, defect and profit strings are copied
 * into the text fields. Buy button visibility is left to the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MEMessageDoneOrderController : MEMessageContentController
{
	public Text orderDescriptionText;

	public Text custNameText;

	public Text defectText;

	public Text profitRubText;

	public Text profitGoldText;

	public Text expUpText;

	protected OrderDoneState orderDoneState;



	public override void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);

		// A state of another type makes this cast throw.
		orderDoneState = (OrderDoneState)_sceneObjectState;

		orderDescriptionText.text = orderDoneState.OrderDescription.description;
		custNameText.text = orderDoneState.OrderDescription.custName;
		defectText.text = orderDoneState.DefectStr;
		profitRubText.text = orderDoneState.ProfitRubStr;
		profitGoldText.text = orderDoneState.ProfitGoldStr;

		expUpText.text = orderDoneState.OrderDescription.ExpUpStr ();
	
	}
}
