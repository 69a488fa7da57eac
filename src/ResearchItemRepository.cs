/*
 * Builds the research catalogue in code: four chains of four steps each (technological, staff
 * education, storage and machines), followed by four premium entries. In every chain, each step
 * after the first names its predecessor in preResearchType. All four chains share the same ladder
 * of player level (5, 15, 25, 35), RUB price (5000, 200000, 1000000, 5000000), gold price (10,
 * 200, 1000, 5000) and third constructor value (3600, 10800, 43200, 86400). Each kind sets its own
 * effect field, and descriptions are assembled from translated text. Premium entries take their
 * gold price and speed factor from StockManager when the repository is constructed.
 */
using UnityEngine;

public class ResearchItemRepository : ItemRepository
{
	public const float IMPROVEMENT_RESEARCH_FACTOR_LVL_1 = 0.02f;

	public const float IMPROVEMENT_RESEARCH_FACTOR_LVL_2 = 0.05f;

	public const float IMPROVEMENT_RESEARCH_FACTOR_LVL_3 = 0.08f;

	public const float IMPROVEMENT_RESEARCH_FACTOR_LVL_4 = 0.1f;

	public ResearchItemRepository()
	{
		// Technological steps set degradationFactor (falling 0.9, 0.8, 0.6, 0.3) and
		// improvementResearchFactor (rising 0.02, 0.07, 0.15, 0.25), both as literals.
		ResearchDescription researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Technological, ResearchDescription.ResearchType.StrongBearings, 3600);
		researchDescription.priceRUB = 5000f;
		researchDescription.priceGold = 10f;
		researchDescription.expUp = 50;
		researchDescription.playerLvl = 5;
		researchDescription.degradationFactor = 0.9f;
		researchDescription.improvementResearchFactor = 0.02f;
		// string.Format with no arguments treats the translated text as a format string, so that
		// text must contain no braces or Format throws FormatException.
		researchDescription.description = string.Format(LangManager.Translate("LBLY0505"));
		// scaleIcon is set to false on the technological, storage and machine steps, but not on
		// the education or premium entries.
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Technological, ResearchDescription.ResearchType.LightGears, 10800);
		// Only the first step of each chain leaves preResearchType unset; each later step points
		// to the step just before it in the same chain.
		researchDescription.preResearchType = ResearchDescription.ResearchType.StrongBearings;
		researchDescription.priceRUB = 200000f;
		researchDescription.priceGold = 200f;
		researchDescription.expUp = 100;
		researchDescription.playerLvl = 15;
		researchDescription.degradationFactor = 0.8f;
		researchDescription.improvementResearchFactor = 0.07f;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0506"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Technological, ResearchDescription.ResearchType.TitaniumShaft, 43200);
		researchDescription.preResearchType = ResearchDescription.ResearchType.LightGears;
		researchDescription.priceRUB = 1000000f;
		researchDescription.priceGold = 1000f;
		researchDescription.expUp = 150;
		researchDescription.playerLvl = 25;
		researchDescription.degradationFactor = 0.6f;
		researchDescription.improvementResearchFactor = 0.15f;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0507"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Technological, ResearchDescription.ResearchType.HighSpeedEngines, 86400);
		researchDescription.preResearchType = ResearchDescription.ResearchType.TitaniumShaft;
		researchDescription.priceRUB = 5000000f;
		researchDescription.priceGold = 5000f;
		researchDescription.expUp = 500;
		researchDescription.playerLvl = 35;
		researchDescription.degradationFactor = 0.3f;
		researchDescription.improvementResearchFactor = 0.25f;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0508"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		// Education steps set defectFactor to 0.3, 0.2, 0.6 and 0.9. Their descriptions show a
		// percentage that is a literal in steps one, three and four and is computed in step two.
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.EmplsEducation, ResearchDescription.ResearchType.EducationWorker, 3600);
		researchDescription.priceRUB = 5000f;
		researchDescription.priceGold = 10f;
		researchDescription.expUp = 60;
		researchDescription.playerLvl = 5;
		researchDescription.defectFactor = 0.3f;
		// The percentage is the literal 4, placed between two translated phrases, so the text
		// reads first phrase, "4%", second phrase.
		researchDescription.description = string.Format("{0} {1}% {2}", LangManager.Translate("LBLY0509"), 4f, LangManager.Translate("LBLY0510"));
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.EmplsEducation, ResearchDescription.ResearchType.EducationRepairer, 10800);
		researchDescription.preResearchType = ResearchDescription.ResearchType.EducationWorker;
		researchDescription.priceRUB = 200000f;
		researchDescription.priceGold = 200f;
		researchDescription.expUp = 110;
		researchDescription.playerLvl = 15;
		researchDescription.defectFactor = 0.2f;
		// The percentage here is derived: 0.2 times 100 is about 20, which Float2StrInt formats
		// before it fills the translated format string.
		researchDescription.description = string.Format(LangManager.Translate("LBLY0511"), Singleton.Float2StrInt(researchDescription.defectFactor * 100f));
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.EmplsEducation, ResearchDescription.ResearchType.EducationEngineer, 43200);
		researchDescription.preResearchType = ResearchDescription.ResearchType.EducationRepairer;
		researchDescription.priceRUB = 1000000f;
		researchDescription.priceGold = 1000f;
		researchDescription.expUp = 160;
		researchDescription.playerLvl = 25;
		researchDescription.defectFactor = 0.6f;
		// The translated text is a format string whose placeholder receives the literal 9; the
		// last education step does the same with 15.
		researchDescription.description = string.Format(LangManager.Translate("LBLY0512"), 9f);
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.EmplsEducation, ResearchDescription.ResearchType.EducationMainEngineer, 86400);
		researchDescription.preResearchType = ResearchDescription.ResearchType.EducationEngineer;
		researchDescription.priceRUB = 5000000f;
		researchDescription.priceGold = 5000f;
		researchDescription.expUp = 600;
		researchDescription.playerLvl = 35;
		researchDescription.defectFactor = 0.9f;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0513"), 15f);
		itemList.Add(researchDescription);
		// Storage steps set storageFactor to 1, 2, 3 and 4. tileTxt is a plus sign and that number
		// followed by translated text, so this step's tile starts with "+1 ".
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Store, ResearchDescription.ResearchType.StoreSort, 3600);
		researchDescription.priceRUB = 5000f;
		researchDescription.priceGold = 10f;
		researchDescription.expUp = 70;
		researchDescription.playerLvl = 5;
		researchDescription.storageFactor = 1;
		researchDescription.tileTxt = string.Format("+{0} {1}", researchDescription.storageFactor, LangManager.Translate("LBLY0514"));
		researchDescription.description = string.Format("{0} {1} {2}", LangManager.Translate("LBLY0515"), researchDescription.storageFactor, LangManager.Translate("LBLY0516"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Store, ResearchDescription.ResearchType.StoreSheet, 10800);
		researchDescription.preResearchType = ResearchDescription.ResearchType.StoreSort;
		researchDescription.priceRUB = 200000f;
		researchDescription.priceGold = 200f;
		researchDescription.expUp = 120;
		researchDescription.playerLvl = 15;
		researchDescription.storageFactor = 2;
		// Steps two to four reuse the same three translation keys, so their tile and description
		// texts differ only in storageFactor.
		researchDescription.tileTxt = string.Format("+{0} {1}", researchDescription.storageFactor, LangManager.Translate("LBLY0517"));
		researchDescription.description = string.Format("{0} {1} {2}", LangManager.Translate("LBLY0518"), researchDescription.storageFactor, LangManager.Translate("LBLY0519"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Store, ResearchDescription.ResearchType.StorePipe, 43200);
		researchDescription.preResearchType = ResearchDescription.ResearchType.StoreSheet;
		researchDescription.priceRUB = 1000000f;
		researchDescription.priceGold = 1000f;
		researchDescription.expUp = 170;
		researchDescription.playerLvl = 25;
		researchDescription.storageFactor = 3;
		researchDescription.tileTxt = string.Format("+{0} {1}", researchDescription.storageFactor, LangManager.Translate("LBLY0517"));
		researchDescription.description = string.Format("{0} {1} {2}", LangManager.Translate("LBLY0518"), researchDescription.storageFactor, LangManager.Translate("LBLY0519"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Store, ResearchDescription.ResearchType.StoreSpecial, 86400);
		researchDescription.preResearchType = ResearchDescription.ResearchType.StorePipe;
		researchDescription.priceRUB = 5000000f;
		researchDescription.priceGold = 5000f;
		researchDescription.expUp = 700;
		researchDescription.playerLvl = 35;
		researchDescription.storageFactor = 4;
		researchDescription.tileTxt = string.Format("+{0} {1}", researchDescription.storageFactor, LangManager.Translate("LBLY0517"));
		researchDescription.description = string.Format("{0} {1} {2}", LangManager.Translate("LBLY0518"), researchDescription.storageFactor, LangManager.Translate("LBLY0519"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		// Each machine step sets machinesLvlFactor to the MachineDescription.KindOfMachine value
		// with the same name as its research type.
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Machines, ResearchDescription.ResearchType.TurningCNC, 3600);
		researchDescription.priceRUB = 5000f;
		researchDescription.priceGold = 10f;
		researchDescription.expUp = 80;
		researchDescription.playerLvl = 5;
		researchDescription.machinesLvlFactor = MachineDescription.KindOfMachine.TurningCNC;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0520"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Machines, ResearchDescription.ResearchType.VerticalMachiningCenter, 10800);
		researchDescription.preResearchType = ResearchDescription.ResearchType.TurningCNC;
		researchDescription.priceRUB = 200000f;
		researchDescription.priceGold = 200f;
		researchDescription.expUp = 130;
		researchDescription.playerLvl = 15;
		researchDescription.machinesLvlFactor = MachineDescription.KindOfMachine.VerticalMachiningCenter;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0521"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Machines, ResearchDescription.ResearchType.HorizontalBoringMachine, 43200);
		researchDescription.preResearchType = ResearchDescription.ResearchType.VerticalMachiningCenter;
		researchDescription.priceRUB = 1000000f;
		researchDescription.priceGold = 1000f;
		researchDescription.expUp = 180;
		researchDescription.playerLvl = 25;
		researchDescription.machinesLvlFactor = MachineDescription.KindOfMachine.HorizontalBoringMachine;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0522"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Machines, ResearchDescription.ResearchType.LatheBoringMachiningCenter, 86400);
		researchDescription.preResearchType = ResearchDescription.ResearchType.HorizontalBoringMachine;
		researchDescription.priceRUB = 5000000f;
		researchDescription.priceGold = 5000f;
		researchDescription.expUp = 800;
		researchDescription.playerLvl = 35;
		researchDescription.machinesLvlFactor = MachineDescription.KindOfMachine.LatheBoringMachiningCenter;
		researchDescription.description = string.Format(LangManager.Translate("LBLY0523"));
		researchDescription.scaleIcon = false;
		itemList.Add(researchDescription);
		// Premium entries cost no RUB. Their gold price and productionSpeedFactor are numbers read
		// from StockManager.Instance once, here. They are copied into the description, so later
		// StockManager changes do not reach these entries.
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Premium, ResearchDescription.ResearchType.PremiumWorker, 86400);
		researchDescription.priceRUB = 0f;
		researchDescription.priceGold = StockManager.Instance.PremiumWorkerPrice;
		researchDescription.expUp = 10;
		researchDescription.playerLvl = 0;
		researchDescription.productionSpeedFactor = StockManager.Instance.PremiumWorkerSpeedPercent;
		// The speed factor is printed multiplied by 100 as a percentage, so a factor of 0.25 shows
		// as 25%.
		researchDescription.description = string.Format("{0} {1}% {2}", LangManager.Translate("LBLY0524"), researchDescription.productionSpeedFactor * 100f, LangManager.Translate("LBLY0525"));
		// isTmp and listSortNum are set only on the premium entries, and listSortNum runs 1 to 4
		// in the order the entries are added.
		researchDescription.isTmp = true;
		researchDescription.listSortNum = 1;
		itemList.Add(researchDescription);
		// The premium entries use 86400, 259200, 432000 and 432000 as their third constructor
		// value, separate from the chain ladder.
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Premium, ResearchDescription.ResearchType.PremiumEngineer, 259200);
		researchDescription.priceRUB = 0f;
		researchDescription.priceGold = StockManager.Instance.PremiumEngineerPrice;
		researchDescription.expUp = 40;
		researchDescription.playerLvl = 0;
		researchDescription.productionSpeedFactor = StockManager.Instance.PremiumEngineerSpeedPercent;
		researchDescription.description = string.Format("{0} {1}% {2}", LangManager.Translate("LBLY0526"), researchDescription.productionSpeedFactor * 100f, LangManager.Translate("LBLY0527"));
		researchDescription.isTmp = true;
		researchDescription.listSortNum = 2;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Premium, ResearchDescription.ResearchType.PremiumMainEngineer, 432000);
		researchDescription.priceRUB = 0f;
		researchDescription.priceGold = StockManager.Instance.PremiumMainEngineerPrice;
		researchDescription.expUp = 80;
		researchDescription.playerLvl = 0;
		researchDescription.productionSpeedFactor = StockManager.Instance.PremiumMainEngineerSpeedPercent;
		researchDescription.description = string.Format("{0} {1}% {2}", LangManager.Translate("LBLY0528"), researchDescription.productionSpeedFactor * 100f, LangManager.Translate("LBLY0529"));
		if (StockManager.Instance != null)
		{
			// Appends another translated format string whose placeholder receives
			// AddExpPremiumManiEngineer multiplied by 100.
			researchDescription.description += string.Format(LangManager.Translate("LBLY0669"), StockManager.Instance.AddExpPremiumManiEngineer * 100f);
		}
		researchDescription.isTmp = true;
		researchDescription.listSortNum = 3;
		itemList.Add(researchDescription);
		researchDescription = new ResearchDescription(ResearchDescription.ResearchKind.Premium, ResearchDescription.ResearchType.PremiumRepairer, 432000);
		researchDescription.priceRUB = 0f;
		researchDescription.priceGold = StockManager.Instance.PremiumRepairerPrice;
		researchDescription.expUp = 80;
		researchDescription.playerLvl = 0;
		researchDescription.productionSpeedFactor = StockManager.Instance.PremiumRepairerSpeedPercent;
		researchDescription.description = string.Format("{0} {1}% {2}", LangManager.Translate("LBLY0530"), researchDescription.productionSpeedFactor * 100f, LangManager.Translate("LBLY0531"));
		// A second clause is appended with PremiumRepairerBreakDecrease printed as stored, without
		// the ×100 applied to the speed factor. LBLY0531 closes both clauses.
		researchDescription.description += string.Format(" {0} {1}% {2}", LangManager.Translate("LBLY0662"), StockManager.Instance.PremiumRepairerBreakDecrease, LangManager.Translate("LBLY0531"));
		researchDescription.isTmp = true;
		researchDescription.listSortNum = 4;
		itemList.Add(researchDescription);
	}
}
