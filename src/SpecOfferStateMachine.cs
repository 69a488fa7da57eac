using UnityEngine;
using System;

[System.Serializable]
public class SpecOfferStateMachine : SpecOfferState
{
	public SpecOfferStateMachine(string _itemId, ItemDescription _offerItemDescription)
		:base(_itemId, _offerItemDescription)
	{
	}

	/// <summary>
	/// Reads OfferItemDescription, so the description is reloaded after loading.
	/// </summary>
	public MachineDescription offerMachineDescription
	{
		get
		{
			return (MachineDescription)OfferItemDescription;
		}
	}
}
