/*
 * Shows one of six statistics charts in a GraphChart, chosen through StatGraphType. InitGraph
 * clears both categories, then adds today's current total and one point per earlier day from a
 * history array, all inside a single data batch. Afterwards it sets the legend texts and the chart
 * title. The income-and-cost charts draw two lines; the others fill only CATEGORY_1, so the red
 * legend is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using ChartAndGraph;

public class WindowContentStatGraph : WindowContentController
{
	public const string CATEGORY_1 = "Line1";
	public const string CATEGORY_2 = "Line2";

	public enum StatGraphType
	{
		[EnumDisplayTxt("LBLX0192")]
		IncomeAndCostsRub = 0,

		[EnumDisplayTxt("LBLX0193")]
		IncomeAndCostsGold,

		[EnumDisplayTxt("LBLX0194")]
		ProfitRub,

		[EnumDisplayTxt("LBLX0195")]
		ProfitGold,

		[EnumDisplayTxt("LBLX0196")]
		MachineDegradation,

		[EnumDisplayTxt("LBLX0197")]
		DoneOrders,
	}

	public GraphChart graphChart;

	public Text graphNameText;

	public Text legendBlueLineText;
	public Text legendRedLineText;

	public GraphTabButtonController incomeAndCostsRubButtonController;
	public GraphTabButtonController incomeAndCostsGoldButtonController;
	public GraphTabButtonController profitRubButtonController;
	public GraphTabButtonController profitGoldButtonController;
	public GraphTabButtonController machineDegradationButtonController;
	public GraphTabButtonController doneOrdersButtonController;

	/// <summary>
	/// Starts at IncomeAndCostsRub (0), so the first Init draws that chart.
	/// </summary>
	protected StatGraphType currentGraphType;

	protected string redLineDescriptionStr = string.Empty;
	protected string blueLineDescriptionStr = string.Empty;


	public override void Init (WindowController _windowController, WindowTabContent _windowTabContent)
	{
		base.Init (_windowController, _windowTabContent);

		this.InitGraph ();
	}

	public void SelectGraphType (int _type)
	{
		// Unchecked cast: a value outside 0 to 5 matches no switch case, so the chart stays empty
		// and the legend keeps its previous texts.
		this.currentGraphType = (StatGraphType)_type;
		this.InitGraph ();

		// Clears the pressed state on every tab button after each selection.
		this.SetPressedAllTabButtons (false);
	}

	protected void SetPressedAllTabButtons (bool _value)
	{
		this.incomeAndCostsRubButtonController.IsPressed = _value;
		this.incomeAndCostsGoldButtonController.IsPressed = _value;
		this.profitRubButtonController.IsPressed = _value;
		this.profitGoldButtonController.IsPressed = _value;
		this.machineDegradationButtonController.IsPressed = _value;
		this.doneOrdersButtonController.IsPressed = _value;
	}

	protected void InitLineDescriptions ()
	{
		switch (this.currentGraphType)
		{
		case StatGraphType.IncomeAndCostsRub:
				this.redLineDescriptionStr = LangManager.Translate ("LBLX0199");
				this.blueLineDescriptionStr = LangManager.Translate ("LBLX0198");
				break;
		case StatGraphType.IncomeAndCostsGold:
				this.redLineDescriptionStr = LangManager.Translate ("LBLX0199");
				this.blueLineDescriptionStr = LangManager.Translate ("LBLX0198");
			break;
		case StatGraphType.ProfitRub:
				this.redLineDescriptionStr = string.Empty;
				this.blueLineDescriptionStr = LangManager.Translate ("LBLX0200");
				break;
		case StatGraphType.ProfitGold:
				this.redLineDescriptionStr = string.Empty;
				this.blueLineDescriptionStr = LangManager.Translate ("LBLX0200");
				break;
		case StatGraphType.MachineDegradation:
				this.redLineDescriptionStr = string.Empty;
				this.blueLineDescriptionStr = LangManager.Translate ("LBLX0201");
				break;
		case StatGraphType.DoneOrders:
				this.redLineDescriptionStr = string.Empty;
				this.blueLineDescriptionStr = LangManager.Translate ("LBLX0202");
			break;
		}
	}

	public void InitGraph ()
	{
		// StartBatch and EndBatch group clearing and adding, so the chart takes all the changes
		// together.
		this.graphChart.DataSource.StartBatch ();
		ClearGraph ();

		switch (this.currentGraphType)
		{
			case StatGraphType.IncomeAndCostsRub:
				// Today's point uses the current running total, and the history then supplies the
				// previous days.
				this.graphChart.DataSource.AddPointToCategory (CATEGORY_1, Singleton.CurrentDateTime.Date, Singleton.Instance.gameDataManager.factoryStatsManager.ProfitRub, -1);
				BuildGraphLine (CATEGORY_1, Singleton.Instance.gameDataManager.factoryStatsManager.profitRubList);

				this.graphChart.DataSource.AddPointToCategory (CATEGORY_2, Singleton.CurrentDateTime.Date, Singleton.Instance.gameDataManager.factoryStatsManager.SpendRub, -1);
				BuildGraphLine (CATEGORY_2, Singleton.Instance.gameDataManager.factoryStatsManager.spendRubList);
				break;
			case StatGraphType.IncomeAndCostsGold:
				this.graphChart.DataSource.AddPointToCategory (CATEGORY_1, Singleton.CurrentDateTime.Date, Singleton.Instance.gameDataManager.factoryStatsManager.ProfitGold, -1);
				BuildGraphLine (CATEGORY_1, Singleton.Instance.gameDataManager.factoryStatsManager.profitGoldList);

				this.graphChart.DataSource.AddPointToCategory (CATEGORY_2, Singleton.CurrentDateTime.Date, Singleton.Instance.gameDataManager.factoryStatsManager.SpendGold, -1);
				BuildGraphLine (CATEGORY_2, Singleton.Instance.gameDataManager.factoryStatsManager.spendGoldList);
				break;
			case StatGraphType.ProfitRub:
				// Today's net value is income minus spend; the history comes from the separate
				// Pure lists.
				this.graphChart.DataSource.AddPointToCategory (CATEGORY_1, Singleton.CurrentDateTime.Date, Singleton.Instance.gameDataManager.factoryStatsManager.ProfitRub - Singleton.Instance.gameDataManager.factoryStatsManager.SpendRub, -1);
				BuildGraphLine (CATEGORY_1, Singleton.Instance.gameDataManager.factoryStatsManager.profitRubListPure ());
				break;
			case StatGraphType.ProfitGold:
				this.graphChart.DataSource.AddPointToCategory (CATEGORY_1, Singleton.CurrentDateTime.Date, Singleton.Instance.gameDataManager.factoryStatsManager.ProfitGold - Singleton.Instance.gameDataManager.factoryStatsManager.SpendGold, -1);
				BuildGraphLine (CATEGORY_1, Singleton.Instance.gameDataManager.factoryStatsManager.profitGoldListPure ());
				break;
			case StatGraphType.MachineDegradation:
				this.graphChart.DataSource.AddPointToCategory (CATEGORY_1, Singleton.CurrentDateTime.Date, FactoryStatsManager.MachineDegradationAll, -1);
				BuildGraphLine (CATEGORY_1, Singleton.Instance.gameDataManager.factoryStatsManager.machineDegradationList);
				break;
			case StatGraphType.DoneOrders:
				this.graphChart.DataSource.AddPointToCategory (CATEGORY_1, Singleton.CurrentDateTime.Date, Singleton.Instance.gameDataManager.factoryStatsManager.DoneOrders, -1);
				// The done-orders history is stored as ints and is converted to the double[] that
				// BuildGraphLine takes.
				BuildGraphLine (CATEGORY_1, IntArray2DoubleArray (Singleton.Instance.gameDataManager.factoryStatsManager.doneOrdersList));
				break;
		}

		this.graphChart.DataSource.EndBatch ();

		this.InitLineDescriptions ();
		this.legendRedLineText.text = this.redLineDescriptionStr;
		this.legendBlueLineText.text = this.blueLineDescriptionStr;
		// The red legend shows only for two-line charts, since one-line types set an empty red
		// description.
		this.legendRedLineText.gameObject.SetActive (!string.IsNullOrEmpty(this.redLineDescriptionStr));

		this.graphNameText.text = this.currentGraphType.ToDescription ();
	}

	/// <summary>
	/// Element i is dated i + 1 days before today, and the loop stops one short of the end. For
	/// example, a length of 3 gives data[0] at yesterday and data[1] two days back; lengths 0 and 1
	/// add nothing.
	/// </summary>
	protected void BuildGraphLine (string _category, double[] _data)
	{
		for (int i = 0; i < _data.Length - 1; i++) {
			this.graphChart.DataSource.AddPointToCategory (_category, Singleton.CurrentDateTime.AddDays (-i - 1).Date, _data [i], -1);
		}
	}

	public static double[] IntArray2DoubleArray (int[] _intArray)
	{
		// Element-by-element widening copy; the input array is left unchanged.
		double[] convertedArray = new double[_intArray.Length];

		for (int i = 0; i < _intArray.Length; i++) {
			convertedArray [i] = _intArray [i];
		}

		return convertedArray;
	}

	/// <summary>
	/// Both categories are always cleared, so switching from a two-line chart to a one-line chart
	/// removes the second line.
	/// </summary>
	public void ClearGraph ()
	{
		this.graphChart.DataSource.ClearCategory (CATEGORY_1);
		this.graphChart.DataSource.ClearCategory (CATEGORY_2);
	}

}
