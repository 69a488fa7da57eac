/*
 * Holds the results of one finished order: its defect fraction and its RUB and Gold profit,
 * formatted for display. ShowOrderDoneMessage fills a new instance and passes it to the main
 * engineer message window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



[Serializable]
public class OrderDoneState : SceneObjectState
{
	public const string SCENEOBJECTID_PREFIX = "OrderDoneState_";

	public float defect;
	public float profitRub;
	public float profitGold;

	protected string orderId;


	public OrderDoneState( string _orderId )
		: base( _orderId )
    {
		orderId = _orderId;
	} 

	public string DefectStr
	{
		// The defect fraction is scaled by 100 before formatting, so 0.15 is formatted from 15.
		get { return string.Format( "{0}%", Singleton.Float2StrInt(defect*100f) ); }
	}

	public string ProfitRubStr
	{
		get { return string.Format( "+{0}", Singleton.Float2StrInt( profitRub ) ); }
	} 

	public string ProfitGoldStr
	{
		get {
			string ret = string.Format( "+{0}", Singleton.Float2StrInt( profitGold ) );
			// Only a positive Gold profit gets the plus sign; zero or a loss is shown without it.
			if (profitGold <= 0.0f)
			{
				ret = string.Format("{0}", Singleton.Float2StrInt(profitGold));
			} 
			
			return ret;
		}
	}

	public OrderDescription OrderDescription
	{
		get { return (OrderDescription)ItemDescription; }
	}


	#region IWindowTile

	public override string SceneObjectIdPrefix()
	{
		return SCENEOBJECTID_PREFIX;
	}

	#endregion

	public static void ShowOrderDoneMessage( string _orderId, float _defect, float _profitRub, float _profitGold )
	{
		OrderDoneState doneState = new OrderDoneState( _orderId );
		doneState.defect = _defect;
		doneState.profitRub = _profitRub;
		doneState.profitGold = _profitGold;

		MainEngineerMessageWindowController.Instance.ShowMessage( doneState );
	}

}
