/*
 * Shows the summed salary of all employees, split into a RUB total and a gold total, each
 * formatted with its currency name and a translated label. Start fills the texts, and Update
 * refreshes them every TIME_DELAY seconds by recomputing the sums from the HR employee list.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalaryInfoPanelController : MonoBehaviour
{
	public Text rubSalaryText;
	public Text goldSalaryText;

    public float TIME_DELAY		= 0.5f;
    protected float timeCounter = 0;

    protected float rubSalarySum = 0;
	protected float goldSalarySum = 0;
	
    protected void ResetSalarySum()
    {
        rubSalarySum		= 0;
        goldSalarySum		= 0;
    }

    protected string	BuildSalarySumString(float _salarySum, Singleton.Currency _currency)
    {
        // Produces "amount currency label", with the amount formatted as an integer.
        return string.Format("{0} {1} {2}", Singleton.Float2StrInt(_salarySum), DurationExtensions.ToDescription(_currency), LangManager.Translate("LBLY0653"));
    }

    public void InitSalarySumText()
    {
        CalcSalary();
        rubSalaryText.text = BuildSalarySumString(rubSalarySum, Singleton.Currency.RUB);
        goldSalaryText.text = BuildSalarySumString(goldSalarySum, Singleton.Currency.Gold);
    }

    public void CalcSalary()
	{
		// Sums start from zero each time, so repeated refreshes never accumulate.
		ResetSalarySum();
		foreach (var x in Singleton.Instance.hrManager.GetEmpsList())
		{
			// Gold-paid employees add priceGold; every other currency adds priceRUB.
			if (x.ManDescription.salaryCurrency == Singleton.Currency.Gold)
			{
				goldSalarySum += x.ManDescription.priceGold;
			}
			else
			{
				rubSalarySum += x.ManDescription.priceRUB;
			}
		}
	}

//-----------------------------
	void Start() 
	{
		InitSalarySumText();
	}

	void Update ()
	{
		timeCounter += Time.deltaTime;
		// With 0.5 the texts refresh about twice per second; resetting to 0 discards any overshoot
		// past the delay.
		if (timeCounter >= TIME_DELAY)
		{
			InitSalarySumText();
			timeCounter = 0;
		}
	}
}
