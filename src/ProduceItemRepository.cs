/*
 * Reads produce records into itemList, prefixing each quote-stripped id with "ProduceId_" so that
 * order records passing their column 8 through Id2ProduceId resolve to them.
 */
using System;

public class ProduceItemRepository : ItemRepository
{
	public const string REPOSITORY_FILE_NAME = "ProduceRepository";

	public ProduceItemRepository()
	{
		ReadFromFile();
	}

	public static string Id2ProduceId(string _id)
	{
		return string.Format("ProduceId_{0}", _id);
	}

	public override string GetReposFileName()
	{
		return "Produce/ProduceRepository";
	}

	public override void CreateItemFromFileLine(string[] _values)
	{
		ProduceDescription produceDescription = new ProduceDescription(Id2ProduceId(_values[0].Replace("\"", string.Empty)));
		// Fields are chosen by column position, so a short row leaves later fields unset and extra
		// columns are ignored. The first value is halved: 120 in the file gives a TimeOnCreate of
		// 60.
		for (int i = 1; i < _values.Length; i++)
		{
			switch (i)
			{
			case 1:
				produceDescription.TimeOnCreate = FloatValue(_values[i]) / 2f;
				break;
			case 2:
				produceDescription.weight = FloatValue(_values[i]);
				break;
			case 3:
				produceDescription.trashWeight = FloatValue(_values[i]);
				break;
			case 4:
				produceDescription.expPerOne = FloatValue(_values[i]);
				break;
			case 5:
				produceDescription.description = _values[i].Replace("\"", string.Empty);
				break;
			}
		}
		itemList.Add(produceDescription);
	}
}
