using UnityEngine;

/// <summary>
/// Four fixed engineer grades, indexed 0 to 3, each bound to the GameObject passed for that grade.
/// An engineer serves up to HRManager.ENGINEER_MACHINE_SERVICE machines.
/// </summary>
public class EngineerItemRepository : ItemRepository
{
	public const int PLAYER_LVL_ENGINEER_0 = 0;

	public const int PLAYER_LVL_ENGINEER_1 = 5;

	public const int PLAYER_LVL_ENGINEER_2 = 15;

	/// <summary>
	/// The gold grade 3 engineer unlocks at level 2, before grades 1 and 2, like the gold repairer.
	/// </summary>
	public const int PLAYER_LVL_ENGINEER_3 = 2;

	public EngineerItemRepository(GameObject _engineer0, GameObject _engineer1, GameObject _engineer2, GameObject _engineer3)
	{
		// Engineer defects are negative: OrderActiveState takes a share between -1 and 0 off the
		// workers' defect rate, e.g. -0.2 turns 0.15 into 0.12.
		ManDescription manDescription = new ManDescription(_engineer0, ManState.ManType.Engineer, 0);
		manDescription.tileTxt = LangManager.Translate("Engineer 1");
		manDescription.priceRUB = 400f;
		manDescription.playerLvl = PLAYER_LVL_ENGINEER_0;
		manDescription.expUp = 1;
		manDescription.efficiency = 1f;
		manDescription.defects = -0.2f;
		manDescription.lvlUpExp = 1000f;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_engineer1, ManState.ManType.Engineer, 1);
		manDescription.tileTxt = LangManager.Translate("Engineer 2");
		manDescription.priceRUB = 800f;
		manDescription.playerLvl = PLAYER_LVL_ENGINEER_1;
		manDescription.expUp = 2;
		manDescription.efficiency = 1.1f;
		manDescription.defects = -0.4f;
		manDescription.lvlUpExp = 5000f;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_engineer2, ManState.ManType.Engineer, 2);
		manDescription.tileTxt = LangManager.Translate("Engineer 3");
		manDescription.priceRUB = 2000f;
		manDescription.playerLvl = PLAYER_LVL_ENGINEER_2;
		manDescription.expUp = 3;
		manDescription.efficiency = 1.2f;
		manDescription.defects = -0.6f;
		manDescription.lvlUpExp = 25000f;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_engineer3, ManState.ManType.Engineer, 3);
		manDescription.tileTxt = LangManager.Translate("Engineer 4");
		// Grade 3 is priced in gold only and pays salary in gold.
		manDescription.priceGold = 10f;
		manDescription.playerLvl = PLAYER_LVL_ENGINEER_3;
		manDescription.expUp = 5;
		manDescription.efficiency = 1.5f;
		manDescription.defects = -0.8f;
		manDescription.lvlUpExp = 5000f;
		manDescription.salaryCurrency = Singleton.Currency.Gold;
		itemList.Add(manDescription);
	}
}
