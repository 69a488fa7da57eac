/*
 * Defines four repairer tiers in code, indexed 0 to 3. Each tier is bound to the GameObject the
 * caller passes for it and has its own translated title, efficiency, lvlUpExp and REPAIR_SPEED
 * constant.
 */
using UnityEngine;

public class RepairerItemRepository : ItemRepository
{
	public const int PLAYER_LVL_REPAIRER_0 = 0;

	public const int PLAYER_LVL_REPAIRER_1 = 5;

	public const int PLAYER_LVL_REPAIRER_1_V11 = 10;

	public const int PLAYER_LVL_REPAIRER_2 = 15;

	public const int PLAYER_LVL_REPAIRER_2_V11 = 20;

	public const int PLAYER_LVL_REPAIRER_3 = 2;

	public const int LVL_FOR_LONG_REPAIR = 25;

	public RepairerItemRepository(GameObject _repairer0, GameObject _repairer1, GameObject _repairer2, GameObject _repairer3)
	{
		ManDescription manDescription = new ManDescription(_repairer0, ManState.ManType.Repairer, 0);
		manDescription.tileTxt = LangManager.Translate("LBLY0501");
		manDescription.priceRUB = 300f;
		// Tiers 0, 1 and 2 are priced in RUB (300, 600, 1500) and unlock at player levels 0, 10
		// and 20 through the level constants. Their efficiency climbs 0.7, 0.85, 1 and expUp
		// climbs 1, 2, 3.
		manDescription.playerLvl = PLAYER_LVL_REPAIRER_0;
		manDescription.expUp = 1;
		manDescription.efficiency = 0.7f;
		manDescription.lvlUpExp = 5000f;
		manDescription.repairSpeed = ManDescription.REPAIR_SPEED_LVL_0;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_repairer1, ManState.ManType.Repairer, 1);
		manDescription.tileTxt = LangManager.Translate("LBLY0502");
		manDescription.priceRUB = 600f;
		manDescription.playerLvl = PLAYER_LVL_REPAIRER_1_V11;
		manDescription.expUp = 2;
		manDescription.efficiency = 0.85f;
		manDescription.lvlUpExp = 25000f;
		manDescription.repairSpeed = ManDescription.REPAIR_SPEED_LVL_1;
		itemList.Add(manDescription);
		manDescription = new ManDescription(_repairer2, ManState.ManType.Repairer, 2);
		manDescription.tileTxt = LangManager.Translate("LBLY0503");
		manDescription.priceRUB = 1500f;
		manDescription.playerLvl = PLAYER_LVL_REPAIRER_2_V11;
		manDescription.expUp = 3;
		manDescription.efficiency = 1f;
		manDescription.lvlUpExp = 150000f;
		manDescription.repairSpeed = ManDescription.REPAIR_SPEED_LVL_2;
		itemList.Add(manDescription);
		// Tier 3 sets priceGold instead of priceRUB and pays its salary in gold. It unlocks at
		// level 2 through PLAYER_LVL_REPAIRER_3, has the highest efficiency (1.5) and reuses tier
		// 1's lvlUpExp of 25000.
		manDescription = new ManDescription(_repairer3, ManState.ManType.Repairer, 3);
		manDescription.tileTxt = LangManager.Translate("LBLY0504");
		manDescription.priceGold = 7f;
		manDescription.playerLvl = PLAYER_LVL_REPAIRER_3;
		manDescription.expUp = 5;
		manDescription.efficiency = 1.5f;
		manDescription.lvlUpExp = 25000f;
		manDescription.salaryCurrency = Singleton.Currency.Gold;
		manDescription.repairSpeed = ManDescription.REPAIR_SPEED_LVL_3;
		itemList.Add(manDescription);
	}
}
