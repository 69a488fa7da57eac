/*
 * Builds a fixed catalogue of twenty raw materials in code: five shapes (rod, hexahedron, square,
 * sheet, pipe), each in four metals, added to the inherited itemList in a set order. Each entry
 * gets a RUB price, a gold price and an experience reward taken from the gold price. Within every
 * shape the RUB price rises from steel through aluminum and brass to copper. Sheets and pipes are
 * the most expensive shapes.
 */
using UnityEngine;

public class MaterialItemRepository : ItemRepository
{
	public MaterialItemRepository()
	{
		// One local variable is reused for every entry. Each block must start with a new
		// MaterialDescription; setting fields without that would overwrite the entry already added
		// to itemList.
		MaterialDescription materialDescription = new MaterialDescription(MaterialDescription.MaterialType.SteelRod);
		materialDescription.priceRUB = 400f;
		materialDescription.priceGold = 1f;
		// Only this first entry sets playerLvl explicitly. The other nineteen keep whatever level
		// the MaterialDescription constructor gives them.
		materialDescription.playerLvl = 0;
		// expUp is the gold price truncated to int, so a price of 1 gives 1 experience. Every gold
		// price here is whole, so nothing is lost, but a price of 1.5 would yield 1.
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		// In the rod, hexahedron and square groups, aluminum costs 200 RUB more than steel (400 to
		// 600, 500 to 700, 600 to 800), while the gold price stays at 1 for both.
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.AluminumRod);
		materialDescription.priceRUB = 600f;
		materialDescription.priceGold = 1f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.BrassRod);
		materialDescription.priceRUB = 800f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.CopperRod);
		materialDescription.priceRUB = 1000f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		// Hexahedrons follow the rod pattern shifted up by 100 RUB (500, 700, 900, 1100), with
		// gold prices 1, 1, 2, 2.
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.SteelHexahedron);
		materialDescription.priceRUB = 500f;
		materialDescription.priceGold = 1f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.AluminumHexahedron);
		materialDescription.priceRUB = 700f;
		materialDescription.priceGold = 1f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.BrassHexahedron);
		materialDescription.priceRUB = 900f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.CopperHexahedron);
		materialDescription.priceRUB = 1100f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		// Squares shift up by another 100 RUB over hexahedrons, with the same gold prices.
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.SteelSquare);
		materialDescription.priceRUB = 600f;
		materialDescription.priceGold = 1f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.AluminumSquare);
		materialDescription.priceRUB = 800f;
		materialDescription.priceGold = 1f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.BrassSquare);
		materialDescription.priceRUB = 1000f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.CopperSquare);
		materialDescription.priceRUB = 1200f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		// Sheets step by 300 RUB per metal (1000, 1300, 1600, 1900), and their gold price, and
		// therefore expUp, climbs 2, 2, 3, 4.
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.SteelSheet);
		materialDescription.priceRUB = 1000f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.AluminumSheet);
		materialDescription.priceRUB = 1300f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.BrassSheet);
		materialDescription.priceRUB = 1600f;
		materialDescription.priceGold = 3f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.CopperSheet);
		materialDescription.priceRUB = 1900f;
		materialDescription.priceGold = 4f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		// Pipes also step by 300 RUB, from 1200 to 2100. Their gold prices run 2, 3, 4, 4, so
		// CopperPipe and CopperSheet both give 4 experience.
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.SteelPipe);
		materialDescription.priceRUB = 1200f;
		materialDescription.priceGold = 2f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.AluminumPipe);
		materialDescription.priceRUB = 1500f;
		materialDescription.priceGold = 3f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.BrassPipe);
		materialDescription.priceRUB = 1800f;
		materialDescription.priceGold = 4f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
		materialDescription = new MaterialDescription(MaterialDescription.MaterialType.CopperPipe);
		materialDescription.priceRUB = 2100f;
		materialDescription.priceGold = 4f;
		materialDescription.expUp = (int)materialDescription.priceGold;
		itemList.Add(materialDescription);
	}
}
