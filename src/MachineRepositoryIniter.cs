/*
 * Unity component that holds the GameObject for each machine type, assigned in the inspector, and
 * builds all the item repositories into Singleton.Instance when it starts. The machine repository
 * receives those objects in a fixed order, while the others are created without arguments. A
 * static Instance property finds the component lazily.
 */
using UnityEngine;

public class MachineRepositoryIniter : MonoBehaviour {

	/// <summary>
	/// Filled only by the Instance getter on first use, so it stays null until something reads
	/// Instance.
	/// </summary>
	private static MachineRepositoryIniter instance;
	
	/// <summary>
	/// Public fields, so Unity serializes them and they are set in the inspector. Any left
	/// unassigned reaches the MachineItemRepository constructor as null.
	/// </summary>
	public GameObject Machine_CT16k20,
	Machine_STM_V,
	Machine_CT16k25,
	Machine_STM_H,
	Machine_SMECPL1600,
	Machine_CT6180,
	Machine_PSH7140,
	Machine_STD30,
	Machine_KSH1432,
	Machine_STD40,
	Machine_SMECPL25,
	Machine_STM_T,
	Machine_VTM3L,
	Machine_CT61100,
	Machine_SMECPL45,
	Machine_VTM9L,
	Machine_STD50,
	Machine_CT61160,
	Machine_KTM25,
	Machine_VTM15L,
	Machine_SMECPL80,
	Machine_TK611C,
	Machine_LG67,
	Machine_LCV500,
	Machine_V300,
	Machine_V700,
	Machine_V4000,
	Machine_LM50,
	Machine_KP30,
	Machine_LP350,
	Machine_TA200,
	Machine_GN10,
	Machine_LCV380,
	Machine_TN600,
	Machine_RB400;

	public static MachineRepositoryIniter Instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed object as false, so a destroyed cached
			// instance triggers a fresh search.
			if (!instance)
			{
				// FindObjectsOfTypeAll also returns inactive objects and loaded assets such as
				// prefabs, and the first one found is taken. With none found, Instance returns
				// null.
				MachineRepositoryIniter[] managers = Resources.FindObjectsOfTypeAll<MachineRepositoryIniter>();
				
				if (managers.Length > 0)
				{
					instance = managers [0];
				}
				
			}
			return instance;
		}
	}
		
	void Start()
	{
		// Runs once when the component starts, so code reading Singleton's repositories before
		// then finds them unset.
		InitRepositories();
	}

	public void InitRepositories()
	{
		// Arguments must follow the constructor's parameter order exactly; as every one is a
		// GameObject, a swap still compiles. Calling InitRepositories again replaces every
		// repository with a new instance, and references taken earlier keep the old ones.
		Singleton.Instance.machineItemRepository = new MachineItemRepository(Machine_CT16k20,
		                                                                            Machine_STM_V,
		                                                                     Machine_CT16k25,
		                                                                            Machine_STM_H,
		                                                                            Machine_SMECPL1600,
		                                                                            Machine_CT6180,
		                                                                            Machine_PSH7140,
		                                                                            Machine_STD30,
		                                                                            Machine_KSH1432,
		                                                                            Machine_STD40,
		                                                                            Machine_SMECPL25,
		                                                                            Machine_STM_T,
		                                                                            Machine_VTM3L,
		                                                                            Machine_CT61100,
		                                                                            Machine_SMECPL45,
		                                                                            Machine_VTM9L,
		                                                                            Machine_STD50,
		                                                                            Machine_CT61160,
		                                                                            Machine_KTM25,
		                                                                            Machine_VTM15L,
		                                                                            Machine_SMECPL80,
		                                                                            Machine_TK611C,
		                                                                            Machine_LG67,
		                                                                            Machine_LCV500,
		                                                                            Machine_V300,
		                                                                            Machine_V700,
		                                                                            Machine_V4000,
		                                                                            Machine_LM50,
		                                                                            Machine_KP30,
		                                                                            Machine_LP350,
		                                                                            Machine_TA200,
		                                                                            Machine_GN10,
		                                                                            Machine_LCV380,
		                                                                            Machine_TN600,
		                                                                            Machine_RB400);
		
		Singleton.Instance.materialItemRepository = new MaterialItemRepository();
		Singleton.Instance.orderItemRepository = new OrderItemRepository();
		
		Singleton.Instance.researchItemRepository = new ResearchItemRepository();
		Singleton.Instance.produceItemRepository = new ProduceItemRepository();
		Singleton.Instance.workshopItemRepository = new WorkshopItemRepository();
	}
}
