/*
 * Holds a list of item descriptions, with helpers that fill it from a semicolon-separated text
 * resource and look items up by id. ReadFromFile reads each line, splits it on the delimiter and
 * passes the fields to CreateItemFromFileLine. That method and GetReposFileName do nothing here,
 * so a derived repository overrides them to load anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class ItemRepository
{
	public const char CSV_DELIMITER = ';';
	
	public List<ItemDescription> itemList = new List<ItemDescription>();
	
	public ItemRepository()
	{
	}
	
	//-------------------------------------------------------------
	protected void ReadFromFile()
	{
		string filename = GetReposFileName();
		try
		{
			// If the resource is missing, asset.bytes throws and the catch only logs the file
			// name. Any items added before the failure stay in the list.
			TextAsset asset = Resources.Load<TextAsset>(filename);
			StreamReader sr = new StreamReader(new MemoryStream(asset.bytes));
			while(!sr.EndOfStream)
			{
				string text = sr.ReadLine();
				string []values = text.Split(CSV_DELIMITER);
				CreateItemFromFileLine(values);
			}
		}
		catch
		{
			Debug.LogError(string.Format("Ошибка чтения файла {0}",filename));
		}
	}
	//-------------------------------------------------------------
	public virtual string GetReposFileName()
	{
		return string.Empty;
	}
	
	//-------------------------------------------------------------
	public string StrValue(string _value)
	{
		return _value.Replace("\"",string.Empty);
	}
	//-------------------------------------------------------------
	public float FloatValue(string _value)
	{
		// Parsed with the invariant culture, so "1.5" reads the same whatever the device's
		// decimal separator is.
		return float.Parse(_value.Replace("\"",string.Empty), CultureInfo.InvariantCulture);
	}
	//-------------------------------------------------------------
	public int IntValue(string _value)
	{
		return int.Parse(_value.Replace("\"",string.Empty));
	}
	
	//-------------------------------------------------------------
	public bool BoolValue(string _value)
	{
		int int_result = IntValue(_value);
		// Any positive number reads as true, so "\"2\"" gives true while "0" or "-1" give false.
		// Non-numeric text throws from int.Parse.
		return (int_result > 0);
	}
	
	//-------------------------------------------------------------
	public virtual void CreateItemFromFileLine(string []_values)
	{
	}
	
	//-------------------------------------------------------------
	public ItemDescription Find(string _itemId, bool _showError = true)
	{
		// Returns the first item whose ItemId matches, or null when none does.
		ItemDescription result = itemList.Find(x => x.ItemId == _itemId);
		if(_showError && result == null) Debug.LogError(string.Format("Item {0} was not found",_itemId));
		return result;
	}
	//-------------------------------------------------------------
	public void ClearList()
	{
		// Swaps in a new list instead of clearing the old one, so code still holding the old list
		// keeps its items.
		itemList = new List<ItemDescription>();
	}
}
