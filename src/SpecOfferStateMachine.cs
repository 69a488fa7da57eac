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
	/// Reads the cached field, not OfferItemDescription, so it is null after loading until that
	/// property has been read once.
	/// </summary>
	public MachineDescription offerMachineDescription
	{
		get
		{
			return (MachineDescription)offerItemDescription;
		}
	}
}
