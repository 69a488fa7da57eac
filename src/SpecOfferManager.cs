using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Rotation of the special-offer machines (those flagged isSpecOffer in MachineItemRepository).
/// One of them is offered at a time, for SpecOfferState.TOTAL_TIME (4 days), then the next one in
/// the list; the orders of the current and of the next offer machine are shown (OrderDescription).
/// Kept in GameDataManager and saved with it.
/// </summary>
[Serializable]
public class SpecOfferManager
{
	public enum SpecOfferStage
	{
		Active,     // текущий станок можно купить
		Waiting     // игрок купил сколько можно (specOfferMaxCount), ждем следующий станок
	}

	protected string workshopId;

	protected List<SpecOfferStateMachine> offerList = new List<SpecOfferStateMachine>();

	// Номер текущего предложения в offerList
	protected int currentNum = 0;

	protected SpecOfferStage stage = SpecOfferStage.Active;

	// Начало показа текущего предложения
	protected DateTime stageStartTime = DateTime.MinValue;

	public SpecOfferManager(string _workshopId)
	{
		workshopId = _workshopId;
	}

	/// <summary>
	/// Brings the offer list in line with the catalogue (it is built after the manager, and anew on
	/// a change of language), attaches the offers to this manager and moves the rotation on to now.
	/// The first call starts the rotation. _updateView: show the current offer on the screen tile.
	/// </summary>
	public void InitStage(bool _updateView)
	{
		List<MachineDescription> specOfferMachines = Singleton.Instance.machineItemRepository.itemList
			.OfType<MachineDescription>()
			.Where(x => x.isSpecOffer)
			.ToList();

		offerList.RemoveAll(x => !specOfferMachines.Exists(m => m.ItemId == x.OfferItemId));
		foreach (MachineDescription machineDescription in specOfferMachines)
		{
			if (!offerList.Exists(x => x.OfferItemId == machineDescription.ItemId))
			{
				offerList.Add(new SpecOfferStateMachine(machineDescription.ItemId, machineDescription));
			}
		}
		foreach (SpecOfferStateMachine offer in offerList)
		{
			offer.specOfferManager = this;
		}

		if (stageStartTime == DateTime.MinValue)
		{
			stageStartTime = Singleton.CurrentDateTime;
			currentNum = 0;
			stage = SpecOfferStage.Active;
		}
		if (currentNum >= offerList.Count)
		{
			currentNum = 0;
		}

		UpdateStage();

		if (_updateView)
		{
			UpdateView();
		}
	}

	public void SetStage(SpecOfferStage _stage)
	{
		stage = _stage;
		UpdateView();
	}

	/// <summary>
	/// Moves on by the offer periods that have passed. A new offer is Active unless the player
	/// already has as many of its machine as may be bought.
	/// </summary>
	protected void UpdateStage()
	{
		if (offerList.Count == 0)
		{
			return;
		}

		int periods = (int)((Singleton.CurrentDateTime - stageStartTime).TotalSeconds / SpecOfferState.TOTAL_TIME);
		if (periods > 0)
		{
			stageStartTime = stageStartTime.AddSeconds(periods * (double)SpecOfferState.TOTAL_TIME);
			currentNum = (currentNum + periods) % offerList.Count;

			MachineDescription machineDescription = (MachineDescription)offerList[currentNum].OfferItemDescription;
			stage = (machineDescription != null && MachineManager.CountMachines(machineDescription.typeOfMachine) >= machineDescription.specOfferMaxCount)
				? SpecOfferStage.Waiting
				: SpecOfferStage.Active;
		}
	}

	/// <summary>
	/// The machine on offer now; null while waiting for the next one.
	/// </summary>
	public MachineDescription CurrentMachine()
	{
		UpdateStage();
		MachineDescription result = null;
		if (stage == SpecOfferStage.Active && offerList.Count > 0)
		{
			result = (MachineDescription)offerList[currentNum].OfferItemDescription;
		}
		return result;
	}

	public bool IsCurrentMachine(MachineDescription _machineDescription)
	{
		UpdateStage();
		return stage == SpecOfferStage.Active && offerList.Count > 0 && offerList[currentNum].OfferItemId == _machineDescription.ItemId;
	}

	public bool IsNextMachine(MachineDescription _machineDescription)
	{
		UpdateStage();
		return offerList.Count > 0 && offerList[(currentNum + 1) % offerList.Count].OfferItemId == _machineDescription.ItemId;
	}

	/// <summary>
	/// Seconds until the next offer.
	/// </summary>
	public int TimeLeftInt()
	{
		UpdateStage();
		int result = (int)(SpecOfferState.TOTAL_TIME - (Singleton.CurrentDateTime - stageStartTime).TotalSeconds);
		if (result < 0) result = 0;
		return result;
	}

	protected void UpdateView()
	{
		if (Singleton.Instance.uiManager && Singleton.Instance.uiManager.specOfferScreenTileController)
		{
			Singleton.Instance.uiManager.specOfferScreenTileController.Init();
		}
	}
}
