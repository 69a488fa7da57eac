using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene component holding the staff prefabs; on Start it fills the worker, engineer and repairer
/// catalogues and emplAllList in Singleton.Instance. It must start before GameManager, which looks
/// staff up by id while loading the game.
/// </summary>
public class EmplRepositoryIniter : MonoBehaviour {
	private static EmplRepositoryIniter instance;

	public GameObject Worker_0,
	Worker_1,
	Worker_2,
	Worker_3,
	Engineer_0,
	Engineer_1,
	Engineer_2,
	Engineer_3,
	Repairer_0,
	Repairer_1,
	Repairer_2,
	Repairer_3;

	/// <summary>
	/// Lazy lookup; returns null when no such component exists.
	/// </summary>
	public static EmplRepositoryIniter Instance
	{
		get
		{
			if (!instance)
			{
				EmplRepositoryIniter[] initers = Resources.FindObjectsOfTypeAll<EmplRepositoryIniter>();
				if (initers.Length > 0)
				{
					instance = initers[0];
				}
			}
			return instance;
		}
	}

	void Start()
	{
		InitRepositories();
	}

	/// <summary>
	/// Each call makes new catalogues and a new emplAllList, so texts follow the current language.
	/// </summary>
	public void InitRepositories()
	{
		Singleton.Instance.workerItemRepository = new WorkerItemRepository(Worker_0, Worker_1, Worker_2, Worker_3);
		Singleton.Instance.engineerItemRepository = new EngineerItemRepository(Engineer_0, Engineer_1, Engineer_2, Engineer_3);
		Singleton.Instance.repairerItemRepository = new RepairerItemRepository(Repairer_0, Repairer_1, Repairer_2, Repairer_3);

		List<ItemDescription> emplAllList = new List<ItemDescription>();
		emplAllList.AddRange(Singleton.Instance.workerItemRepository.itemList);
		emplAllList.AddRange(Singleton.Instance.engineerItemRepository.itemList);
		emplAllList.AddRange(Singleton.Instance.repairerItemRepository.itemList);
		Singleton.Instance.emplAllList = emplAllList;
	}
}
