/*
 * Builds the fixed machine catalogue in code rather than from a file. The constructor receives one
 * GameObject per machine type and creates a MachineDescription for each, setting prices, unlock
 * level, tile footprint, positions and lifetime. It appends them to the inherited itemList in a
 * set order. Once every entry is filled, a final pass calls InitMaxRepair on each. FindMachine
 * reuses the base Find and casts its match, so lookups share the same id matching and error
 * logging.
 */
using UnityEngine;

public class MachineItemRepository : ItemRepository
{
	/// <summary>
	/// Takes 35 GameObjects, one per machine type, all of one type, so swapping two arguments
	/// compiles and pairs a description with the wrong object. The list order below differs from
	/// the parameter order: LP350 is passed thirtieth but added eleventh.
	/// </summary>
	public MachineItemRepository(GameObject _machine_CT16k20,
		GameObject _machine_STM_V,
		GameObject _machine_CT16k25,
		GameObject _machine_STM_H,
		GameObject _machine_SMECPL1600,
		GameObject _machine_CT6180,
		GameObject _machine_PSH7140,
		GameObject _machine_STD30,
		GameObject _machine_KSH1432,
		GameObject _machine_STD40,
		GameObject _machine_SMECPL25,
		GameObject _machine_STM_T,
		GameObject _machine_VTM3L,
		GameObject _machine_CT61100,
		GameObject _machine_SMECPL45,
		GameObject _machine_VTM9L,
		GameObject _machine_STD50,
		GameObject _machine_CT61160,
		GameObject _machine_KTM25,
		GameObject _machine_VTM15L,
		GameObject _machine_SMECPL80,
		GameObject _machine_TK611C,
		GameObject _machine_LG67,
		GameObject _machine_LCV500,
		GameObject _machine_V300,
		GameObject _machine_V700,
		GameObject _machine_V4000,
		GameObject _machine_LM50,
		GameObject _machine_KP30,
		GameObject _machine_LP350,
		GameObject _machine_TA200,
		GameObject _machine_GN10,
		GameObject _machine_LCV380,
		GameObject _machine_TN600,
		GameObject _machine_RB400)
	{
		// Every entry follows one pattern: construct with kind, type and object, set fields, then
		// Add. With the reused local, a forgotten Add drops that machine and a forgotten field
		// keeps the constructor's default.
		MachineDescription machine = new MachineDescription(MachineDescription.KindOfMachine.Turning,MachineDescription.TypeOfMachine.CT16k20,_machine_CT16k20);
		machine.priceRUB = 5000f;
		// For the 24 machines priced in both currencies, priceGold is priceRUB divided by 500. For
		// example, 5000 gives 10 here, and 480000 gives 960 for CT61160.
		machine.priceGold = 10f;
		// Among those 24 entries, playerLvl runs 1 to 24 in list order and expUp is set equal to
		// it.
		machine.playerLvl = 1;
		// workersLvl rises in steps with level: 0 up to level 4, 1 from level 5 to 14, 2 from 15
		// to 24, and 3 for every entry after that.
		machine.workersLvl = 0;
		// zeroTilePos is set per entry and follows no rule shared with the other fields, so each
		// value must be kept with its own machine.
		machine.zeroTilePos = new Vector2 (0.355f,-3.509f);
		// offsetWorkerPos has y = -1 in every entry. Each 2-wide machine uses x = 1 and each
		// 4-wide one x = 2, while wider machines range from 2 to 5.
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		// Every width and height set in this constructor is even, from 2 by 2 up to 12 by 6 for
		// V4000.
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 2;
		// Across the 24 standard entries lifeTime never decreases, running from 151200 here to
		// 424800 for TN600. The first two entries share 151200.
		machine.lifeTime = 151200;
		// scaleIcon is assigned only for this entry, so all others keep the constructor's value.
		machine.scaleIcon = false;
		itemList.Add(machine);
		
		//--------------
		machine = new MachineDescription(MachineDescription.KindOfMachine.Milling,MachineDescription.TypeOfMachine.STM_V,_machine_STM_V);
		machine.priceRUB = 5000f;
		machine.priceGold = 10f;
		machine.playerLvl = 2;
		machine.workersLvl = 0;
		machine.zeroTilePos = new Vector2 (0.058f,-3.302f);
		machine.offsetWorkerPos = new Vector2(1f,-1f);
		machine.tileWidth = 2;
		machine.tileHeight = 2;
		machine.expUp = 2;
		machine.lifeTime = 151200;
		itemList.Add(machine);
		
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Turning,MachineDescription.TypeOfMachine.CT16k25,_machine_CT16k25);
		machine.priceRUB = 8000f;
		machine.priceGold = 16f;
		machine.playerLvl = 3;
		machine.workersLvl = 0;
		machine.zeroTilePos = new Vector2 (0.556f,-3.287f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 3;
		machine.lifeTime = 158400;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Milling,MachineDescription.TypeOfMachine.STM_H,_machine_STM_H);
		machine.priceRUB = 9000f;
		machine.priceGold = 18f;
		machine.playerLvl = 4;
		machine.workersLvl = 0;
		machine.zeroTilePos = new Vector2 (0.063f,-3.283f);
		machine.offsetWorkerPos = new Vector2(1f,-1f);
		machine.tileWidth = 2;
		machine.tileHeight = 2;
		machine.expUp = 4;
		machine.lifeTime = 169200;
		itemList.Add(machine);
		
		
		// First entry needing workersLvl 1, at level 5.
		machine = new MachineDescription(MachineDescription.KindOfMachine.TurningCNC,MachineDescription.TypeOfMachine.SMECPL1600,_machine_SMECPL1600);
		machine.priceRUB = 10000f;
		machine.priceGold = 20f;
		machine.playerLvl = 5;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.28f,-3.46f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 5;
		machine.lifeTime = 176400;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Turning,MachineDescription.TypeOfMachine.CT6180,_machine_CT6180);
		machine.priceRUB = 15000f;
		machine.priceGold = 30f;
		machine.playerLvl = 6;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.507f,-3.177f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 6;
		machine.lifeTime = 187200;
		itemList.Add(machine);
		
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.FlatGrinding,MachineDescription.TypeOfMachine.PSH7140,_machine_PSH7140);
		machine.priceRUB = 20000f;
		machine.priceGold = 40f;
		machine.playerLvl = 7;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.368f,-3.236f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 7;
		machine.lifeTime = 194400;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Drilling,MachineDescription.TypeOfMachine.STD30,_machine_STD30);
		machine.priceRUB = 25000f;
		machine.priceGold = 50f;
		machine.playerLvl = 8;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.119f,-3.483f);
		machine.offsetWorkerPos = new Vector2(1f,-1f);
		machine.tileWidth = 2;
		machine.tileHeight = 2;
		machine.expUp = 8;
		machine.lifeTime = 205200;
		itemList.Add(machine);
		
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.RoundGrinding,MachineDescription.TypeOfMachine.KSH1432,_machine_KSH1432);
		machine.priceRUB = 35000f;
		machine.priceGold = 70f;
		machine.playerLvl = 9;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.365f,-3.353f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 9;
		machine.lifeTime = 212400;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Drilling,MachineDescription.TypeOfMachine.STD40,_machine_STD40);
		machine.priceRUB = 40000f;
		machine.priceGold = 80f;
		machine.playerLvl = 10;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.05833191f,-3.4f);
		machine.offsetWorkerPos = new Vector2(1f,-1f);
		machine.tileWidth = 2;
		machine.tileHeight = 2;
		machine.expUp = 10;
		machine.lifeTime = 226800;
		itemList.Add(machine);
		
		
		// Added eleventh, so it unlocks at level 11 even though its object arrives near the end of
		// the parameter list.
		machine = new MachineDescription(MachineDescription.KindOfMachine.BandSawMachine,MachineDescription.TypeOfMachine.LP350,_machine_LP350);
		machine.priceRUB = 50000f;
		machine.priceGold = 100f;
		machine.playerLvl = 11;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.4f,-3.32f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 11;
		machine.lifeTime = 237600;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.TurningCNC,MachineDescription.TypeOfMachine.SMECPL25,_machine_SMECPL25);
		machine.priceRUB = 75000f;
		machine.priceGold = 150f;
		machine.playerLvl = 12;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.297f,-3.301f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 12;
		machine.lifeTime = 270000;
		itemList.Add(machine);
		
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.CrankPress,MachineDescription.TypeOfMachine.KP30,_machine_KP30);
		machine.priceRUB = 100000f;
		machine.priceGold = 200f;
		machine.playerLvl = 13;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.115f,-3.205f);
		machine.offsetWorkerPos = new Vector2(1f,-1f);
		machine.tileWidth = 2;
		machine.tileHeight = 2;
		machine.expUp = 13;
		machine.lifeTime = 280800;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Milling,MachineDescription.TypeOfMachine.STM_T,_machine_STM_T);
		machine.priceRUB = 150000f;
		machine.priceGold = 300f;
		machine.playerLvl = 14;
		machine.workersLvl = 1;
		machine.zeroTilePos = new Vector2 (0.106f,-3.23f);
		machine.offsetWorkerPos = new Vector2(1f,-1f);
		machine.tileWidth = 2;
		machine.tileHeight = 2;
		machine.expUp = 14;
		machine.lifeTime = 291600;
		itemList.Add(machine);
		
		// First entry needing workersLvl 2, at level 15.
		machine = new MachineDescription(MachineDescription.KindOfMachine.VerticalMachiningCenter,MachineDescription.TypeOfMachine.VTM3L,_machine_VTM3L);
		machine.priceRUB = 200000f;
		machine.priceGold = 400f;
		machine.playerLvl = 15;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.265f,-3.223f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 15;
		machine.lifeTime = 302400;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Turning,MachineDescription.TypeOfMachine.CT61100,_machine_CT61100);
		machine.priceRUB = 250000f;
		machine.priceGold = 500f;
		machine.playerLvl = 16;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.731f,-3.116f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 8;
		machine.tileHeight = 2;
		machine.expUp = 16;
		machine.lifeTime = 324000;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.TurningCNC,MachineDescription.TypeOfMachine.SMECPL45,_machine_SMECPL45);
		machine.priceRUB = 300000f;
		machine.priceGold = 600f;
		machine.playerLvl = 17;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.487f,-3.091f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 17;
		machine.lifeTime = 345600;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.VerticalMachiningCenter,MachineDescription.TypeOfMachine.VTM9L,_machine_VTM9L);
		machine.priceRUB = 350000f;
		machine.priceGold = 700f;
		machine.playerLvl = 18;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.302f,-3.169f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 18;
		machine.lifeTime = 367200;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.GuillotineShears,MachineDescription.TypeOfMachine.GN10,_machine_GN10);
		machine.priceRUB = 380000f;
		machine.priceGold = 760f;
		machine.playerLvl = 19;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.5f,-3.06f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 19;
		machine.lifeTime = 378000;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Drilling,MachineDescription.TypeOfMachine.STD50,_machine_STD50);
		machine.priceRUB = 400000f;
		machine.priceGold = 800f;
		machine.playerLvl = 20;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.042f,-3.227444f);
		machine.offsetWorkerPos = new Vector2(1f,-1f);
		machine.tileWidth = 2;
		machine.tileHeight = 2;
		machine.expUp = 20;
		machine.lifeTime = 388800;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.AutomaticLathe,MachineDescription.TypeOfMachine.TA200,_machine_TA200);
		machine.priceRUB = 430000f;
		machine.priceGold = 860f;
		machine.playerLvl = 21;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.288f,-3.225f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 2;
		machine.expUp = 21;
		machine.lifeTime = 396000;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.VerticalMachiningCenter,MachineDescription.TypeOfMachine.LCV380,_machine_LCV380);
		machine.priceRUB = 450000f;
		machine.priceGold = 900f;
		machine.playerLvl = 22;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.416f,-2.851f);
		machine.offsetWorkerPos = new Vector2(4f,-1f);
		machine.tileWidth = 6;
		// First standard entry with a footprint height of 4 rather than 2.
		machine.tileHeight = 4;
		machine.expUp = 22;
		machine.lifeTime = 403200;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.Turning,MachineDescription.TypeOfMachine.CT61160,_machine_CT61160);
		machine.priceRUB = 480000f;
		machine.priceGold = 960f;
		machine.playerLvl = 23;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.798f,-3.1468f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 8;
		machine.tileHeight = 2;
		machine.expUp = 23;
		machine.lifeTime = 410400;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.PipecuttingMachineCNC,MachineDescription.TypeOfMachine.TN600,_machine_TN600);
		machine.priceRUB = 500000f;
		machine.priceGold = 1000f;
		machine.playerLvl = 24;
		machine.workersLvl = 2;
		machine.zeroTilePos = new Vector2 (0.53f,-3.04f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 24;
		machine.lifeTime = 424800;
		itemList.Add(machine);
		
		//---------------- Donate machine ---------------
		machine = new MachineDescription(MachineDescription.KindOfMachine.HorizontalBoringMachine,MachineDescription.TypeOfMachine.TK611C,_machine_TK611C);
		// priceRUB is 0, so the machine has only a gold price, and that price no longer follows
		// the priceRUB/500 rule: 450 here at level 25.
		machine.priceRUB = 0f;
		machine.priceGold = 450f;
		// These four levels run 25, 26, 27 and then 35 for KTM25; expUp still equals playerLvl in
		// each.
		machine.playerLvl = 25;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.418f,-2.881f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 4;
		machine.expUp = 25;
		machine.lifeTime = 450000;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.VerticalMachiningCenter,MachineDescription.TypeOfMachine.VTM15L,_machine_VTM15L);
		machine.priceRUB = 0f;
		machine.priceGold = 460f;
		machine.playerLvl = 26;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.454f,-2.987f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 26;
		machine.lifeTime = 522000;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.TurningCNC,MachineDescription.TypeOfMachine.SMECPL80,_machine_SMECPL80);
		machine.priceRUB = 0f;
		machine.priceGold = 470f;
		machine.playerLvl = 27;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.51f,-3.026f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 27;
		machine.lifeTime = 576000;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.LatheBoringMachiningCenter,MachineDescription.TypeOfMachine.KTM25,_machine_KTM25);
		machine.priceRUB = 0f;
		machine.priceGold = 500f;
		machine.playerLvl = 35;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.342f,-2.129f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 8;
		machine.tileHeight = 6;
		machine.expUp = 35;
		machine.lifeTime = 684000;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.LaserCuttingMachine,MachineDescription.TypeOfMachine.LM50,_machine_LM50);
		machine.priceRUB = 0f;
		machine.priceGold = 300f;
		// The seven special-offer entries from here on all use playerLvl 1, so level never gates
		// them.
		machine.playerLvl = 1;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.415f,-3.13f);
		machine.offsetWorkerPos = new Vector2(5f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 4;
		// For special offers expUp equals priceGold instead of the level: 300 here, 4000 for
		// V4000, 150 for LG67.
		machine.expUp = 300;
		// All seven special offers share lifeTime 864000, above every other entry's value.
		machine.lifeTime = 864000;
		// isSpecOffer is set only on these seven entries.
		machine.isSpecOffer = true;
		// Daily gold profit is set only for special offers and is not a fixed share of the price:
		// 40 for 300 here, 335 for 4000 on V4000.
		machine.profitGoldPerDay = 40f;
		// The label is translated when the repository is built, so it stays in the language active
		// at that moment. LangManager must be ready before this constructor runs.
		machine.offerWindowTypeName = LangManager.Translate("LBLY0497");
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.FiveAxialMachiningCenter,MachineDescription.TypeOfMachine.V300,_machine_V300);
		machine.priceRUB = 0f;
		machine.priceGold = 350f;
		machine.playerLvl = 1;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.2802702f,-3.016367f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 4;
		machine.tileHeight = 4;
		machine.expUp = 350;
		machine.lifeTime = 864000;
		machine.isSpecOffer = true;
		machine.profitGoldPerDay = 45f;
		machine.offerWindowTypeName = LangManager.Translate("LBLY0499");
		itemList.Add(machine);
		
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.FiveAxialMachiningCenter,MachineDescription.TypeOfMachine.V700,_machine_V700);
		machine.priceRUB = 0f;
		machine.priceGold = 500f;
		machine.playerLvl = 1;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.3595949f,-2.547029f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 4;
		machine.expUp = 500;
		machine.lifeTime = 864000;
		machine.isSpecOffer = true;
		machine.profitGoldPerDay = 55f;
		// V300, V700 and V4000 use the same key, so their offer windows share one label.
		machine.offerWindowTypeName = LangManager.Translate("LBLY0499");
		itemList.Add(machine);
		
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.RoboticProductionLine,MachineDescription.TypeOfMachine.RB400,_machine_RB400);
		machine.priceRUB = 0f;
		machine.priceGold = 2000f;
		machine.playerLvl = 1;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (-0.306f,-2.886f);
		machine.offsetWorkerPos = new Vector2(2f,-1f);
		machine.tileWidth = 8;
		machine.tileHeight = 4;
		machine.expUp = 2000;
		machine.lifeTime = 864000;
		machine.isSpecOffer = true;
		machine.profitGoldPerDay = 165f;
		machine.offerWindowTypeName = LangManager.Translate("LBLX0190");
		// isRobot is set only on RB400.
		machine.isRobot = true;
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.FiveAxialMachiningCenter,MachineDescription.TypeOfMachine.V4000,_machine_V4000);
		machine.priceRUB = 0f;
		machine.priceGold = 4000f;
		machine.playerLvl = 1;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.709f,-2.406f);
		machine.offsetWorkerPos = new Vector2(5f,-1f);
		// At 12 by 6 tiles this is the largest footprint in the catalogue.
		machine.tileWidth = 12;
		machine.tileHeight = 6;
		machine.expUp = 4000;
		machine.lifeTime = 864000;
		machine.isSpecOffer = true;
		machine.profitGoldPerDay = 335f;
		machine.offerWindowTypeName = LangManager.Translate("LBLY0499");
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.VerticalMachiningCenter,MachineDescription.TypeOfMachine.LCV500,_machine_LCV500);
		machine.priceRUB = 0f;
		machine.priceGold = 250f;
		machine.playerLvl = 1;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.3985698f,-2.790366f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 4;
		machine.expUp = 250;
		machine.lifeTime = 864000;
		machine.isSpecOffer = true;
		machine.profitGoldPerDay = 35f;
		machine.offerWindowTypeName = LangManager.Translate("LBLY0498");
		itemList.Add(machine);
		
		machine = new MachineDescription(MachineDescription.KindOfMachine.SheetPress,MachineDescription.TypeOfMachine.LG67,_machine_LG67);
		machine.priceRUB = 0f;
		machine.priceGold = 150f;
		machine.playerLvl = 1;
		machine.workersLvl = 3;
		machine.zeroTilePos = new Vector2 (0.625f,-3.158f);
		machine.offsetWorkerPos = new Vector2(3f,-1f);
		machine.tileWidth = 6;
		machine.tileHeight = 2;
		machine.expUp = 150;
		machine.lifeTime = 864000;
		machine.isSpecOffer = true;
		machine.profitGoldPerDay = 25f;
		machine.offerWindowTypeName = LangManager.Translate("LBLY0500");
		itemList.Add(machine);
		
		
		
		foreach(ItemDescription item in itemList)
		{
			// Each entry added above is a MachineDescription, so this cast holds for the list
			// built here.
			MachineDescription mItem = (MachineDescription)item;
			// Runs only after every entry's fields are assigned, so whatever InitMaxRepair reads
			// from them is already in place.
			mItem.InitMaxRepair();
		}
	}
	
	//-------------------------------------------------------------
	public MachineDescription FindMachine(string _machineId, bool _showError = true)
	{
		// A null from Find casts to null, so a missing id returns null after the optional log. An
		// item that is not a MachineDescription would throw InvalidCastException here.
		MachineDescription result = (MachineDescription)Find(_machineId,_showError);
		return result;
	}
}
