using UnityEngine;

/// <summary>
/// Four fixed worker grades, indexed 0 to 3, each bound to the GameObject passed for that grade.
/// A machine needs a worker of at least its workersLvl.
/// </summary>
public class WorkerItemRepository : ItemRepository
{
	public const int PLAYER_LVL_WORKER_0 = 0;

	public const int PLAYER_LVL_WORKER_1 = 5;

	public const int PLAYER_LVL_WORKER_2 = 15;

	/// <summary>
	/// The gold grade 3 worker unlocks at level 2, before grades 1 and 2, like the gold repairer.
	/// </summary>
	public const int PLAYER_LVL_WORKER_3 = 2;

	public WorkerItemRepository(GameObject _worker0, GameObject _worker1, GameObject _worker2, GameObject _worker3)
	{
		ManDescription manDescription = new ManDescription(_worker0, ManState.ManType.Worker, 0);
		manDescription.tileTxt = LangManager.Translate("Worker 1");
		manDescription.priceRUB = 200f;
		manDescription.playerLvl = PLAYER_LVL_WORKER_0;
		manDescription.expUp = 1;
		manDescription.efficiency = 0.7f;
		manDescription.defects = 0.15f;
		manDescription.lvlUpExp = 1000f;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_worker1, ManState.ManType.Worker, 1);
		manDescription.tileTxt = LangManager.Translate("Worker 2");
		manDescription.priceRUB = 400f;
		manDescription.playerLvl = PLAYER_LVL_WORKER_1;
		manDescription.expUp = 2;
		manDescription.efficiency = 0.85f;
		manDescription.defects = 0.1f;
		manDescription.lvlUpExp = 5000f;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_worker2, ManState.ManType.Worker, 2);
		manDescription.tileTxt = LangManager.Translate("Worker 3");
		manDescription.priceRUB = 1000f;
		manDescription.playerLvl = PLAYER_LVL_WORKER_2;
		manDescription.expUp = 3;
		manDescription.efficiency = 1f;
		manDescription.defects = 0.05f;
		manDescription.lvlUpExp = 25000f;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_worker3, ManState.ManType.Worker, 3);
		manDescription.tileTxt = LangManager.Translate("Worker 4");
		// Grade 3 is priced in gold only and pays salary in gold.
		manDescription.priceGold = 5f;
		manDescription.playerLvl = PLAYER_LVL_WORKER_3;
		manDescription.expUp = 5;
		manDescription.efficiency = 1.5f;
		manDescription.defects = 0.02f;
		manDescription.lvlUpExp = 5000f;
		manDescription.salaryCurrency = Singleton.Currency.Gold;
		itemList.Add(manDescription);
	}
}
