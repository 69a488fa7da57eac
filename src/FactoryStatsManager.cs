/*
 * Keeps today's money, experience and order counters, yesterday's copies, and a LOG_LEN-day
 * history per counter. CommitTrans and DoneOrder add to today's counters. ProcessTimer detects a
 * date change and calls SaveLog while today's totals are still intact. SaveLog shifts the history
 * arrays by the number of elapsed days and writes those totals in. ProcessTimer then moves the
 * totals into the yesterday fields (or zeroes them after a longer gap) and resets today's
 * counters.
 */
using System;
using UnityEngine;

[Serializable]
public class FactoryStatsManager
{
    /// <summary>
    /// Length of every history array. profitRubListPure and profitGoldListPure index up to this
    /// length.
    /// </summary>
    public const int LOG_LEN = 30;

    /// <summary>
    /// Running totals for the current day, zeroed by ProcessTimer when the date changes.
    /// </summary>
    protected double spendRub = 0.0d;
    protected double spendGold = 0.0d;

    protected double profitRub = 0.0d;
    protected double profitGold = 0.0d;

    /// <summary>
    /// Totals of the previous day. They are zeroed when more than one day passed between ticks.
    /// </summary>
    protected double spendRubYesterday = 0.0d;
    protected double spendGoldYesterday = 0.0d;

    protected double profitRubYesterday = 0.0d;
    protected double profitGoldYesterday = 0.0d;

    protected int exp = 0;
    protected int expYesterday = 0;

    protected int doneOrders = 0;

    /// <summary>
    /// Date of the last rollover. It starts at DateTime.MinValue, so the first ProcessTimer call
    /// always rolls over.
    /// </summary>
    protected DateTime lastDate = DateTime.MinValue;

    /// <summary>
    /// Per-day histories, shifted by SaveLog. The values saved on a rollover go to index offset-1.
    /// </summary>
    public double[] profitRubList = new double[LOG_LEN];
    public double[] profitGoldList = new double[LOG_LEN];
    public double[] spendRubList = new double[LOG_LEN];
    public double[] spendGoldList = new double[LOG_LEN];
    public int[] doneOrdersList = new int[LOG_LEN];
    public double[] machineDegradationList = new double[LOG_LEN];
    
    public double SpendRub
    {
        get { return this.spendRub; }
    }

    public string SpendRubStr
    {
        get { return Singleton.Double2StrInt(this.SpendRub) + " " + Singleton.Currency.RUB.ToDescription(); }
    }

    public double SpendGold
    {
        get { return this.spendGold; }
    }

    public string SpendGoldStr
    {
        get { return Singleton.Double2StrInt(this.SpendGold) + " " + Singleton.Currency.Gold.ToDescription(); }
    }

    public double ProfitRub
    {
        get { return this.profitRub; }
    }

    public string ProfitRubStr
    {
        get { return Singleton.Double2StrInt(this.ProfitRub) + " " + Singleton.Currency.RUB.ToDescription(); }
    }

    public double ProfitGold
    {
        get { return this.profitGold; }
    }

    public string ProfitGoldStr
    {
        get { return Singleton.Double2StrInt(this.ProfitGold) + " " + Singleton.Currency.Gold.ToDescription(); }
    }

    public double SpendRubYesterday
    {
        get { return this.spendRubYesterday; }
    }

    public string SpendRubYesterdayStr
    {
        get { return Singleton.Double2StrInt(this.SpendRubYesterday) + " " + Singleton.Currency.RUB.ToDescription(); }
    }

    public double SpendGoldYesterday
    {
        get { return this.spendGoldYesterday; }
    }

    public string SpendGoldYesterdayStr
    {
        get { return Singleton.Double2StrInt(this.SpendGoldYesterday) + " " + Singleton.Currency.Gold.ToDescription(); }
    }

    public double ProfitRubYesterday
    {
        get { return this.profitRubYesterday; }
    }

    public string ProfitRubYesterdayStr
    {
        get { return Singleton.Double2StrInt(this.ProfitRubYesterday) + " " + Singleton.Currency.RUB.ToDescription(); }
    }

    public double ProfitGoldYesterday
    {
        get { return this.profitGoldYesterday; }
    }

    public string ProfitGoldYesterdayStr
    {
        get { return Singleton.Double2StrInt(this.ProfitGoldYesterday) + " " + Singleton.Currency.Gold.ToDescription(); }
    }

    public int Exp
    {
        get { return this.exp; }
    }

    public string ExpStr
    {
        get { return Singleton.Int2Str(this.exp); }
    }

    public int ExpYesterday
    {
        get { return this.expYesterday; }
    }

    public string ExpYesterdayStr
    {
        get { return Singleton.Int2Str(this.expYesterday); }
    }

    public int DoneOrders
    {
        get { return this.doneOrders; }
    }

    /// <summary>
    /// Mean DegradationPercent over every machine in every workshop. Returns 0 when the game data
    /// manager is null or there are no machines, so the division never has a zero divisor.
    /// </summary>
    public static double MachineDegradationAll
    {
        get
        {
            double result = 0d;
            if (Singleton.Instance.IsGameDataManagerNotNull())
            {
                int count = 0;
                foreach(WorkshopState _workshopState in Singleton.Instance.gameDataManager.workshopList)
                {
                    foreach(MachineState _machineState in _workshopState.machinesInsideList)
                    {
                        result += _machineState.DegradationPercent();
                        count++;
                    }
                }
                if (count > 0)
                {
                    result /= count;
                }
            }
            return result;
        }
    }

    public void DoneOrder()
    {
        this.doneOrders++;
    }

    /// <summary>
    /// Amounts above zero count as profit and zero or negative as spend; both are stored as
    /// magnitudes, e.g. -250 RUB adds 250 to spendRub. Any currency other than RUB is booked as
    /// gold.
    /// </summary>
    public void CommitTrans(Singleton.Currency _currency, float _amount, int _exp)
    {
        try
        {
            if (_currency == Singleton.Currency.RUB)
            {
                if (_amount > 0)
                {
                    this.profitRub += Mathf.Abs(_amount);
                }
                else
                {
                    this.spendRub += Mathf.Abs(_amount);
                }
            }
            else
            {
                if (_amount > 0)
                {
                    this.profitGold += Mathf.Abs(_amount);
                }
                else
                {
                    this.spendGold += Math.Abs(_amount);
                }
            }
            // Experience is added whatever the amount's sign.
            this.exp += _exp;
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("FactoryStatsManager.CommitTrans() | {0}", ex.Message));
        }
    }

    /// <summary>
    /// Shifts entries right by _offset, fills the gap with zeros and puts _lastValue at index
    /// _offset-1. Example: [a,b,c] with offset 1 gives [v,a,b], and offset 2 gives [0,v,a]. An
    /// offset equal to the length gives zeros with _lastValue last, and any larger offset gives all
    /// zeros. A non-positive offset returns the same array instance.
    /// </summary>
    public static double[] OffsetDoubleArray(double[] _array, int _offset, double _lastValue)
    {
        if (_offset <= 0)
        {
            return _array;
        }

        double[] result = new double[_array.Length];
        double[] tmp = new double[_array.Length * 2];

        // The source is copied into a double-length buffer starting at _offset, so reading the
        // buffer's first Length slots yields the shifted array.
        if (_offset < _array.Length)
        {
            _array.CopyTo(tmp, _offset);
            for (int i = 0; i < _array.Length; i++)
            {
                result[i] = tmp[i];
            }
        }
        if (_offset <= _array.Length)
        {
            result[_offset - 1] = _lastValue;
        }
        return result;
    }

    /// <summary>
    /// Same shift as OffsetDoubleArray, except that the vacated slots hold _defaultValue instead of
    /// zero. An offset at or past the length fills the whole array with _defaultValue.
    /// </summary>
    public static double[] OffsetDoubleArrayDefaultValue(double[] _array, int _offset, double _defaultValue)
    {
        if (_offset <= 0)
        {
            return _array;
        }

        double[] result = new double[_array.Length];
        double[] tmp = new double[_array.Length * 2];

        if (_offset < _array.Length)
        {
            _array.CopyTo(tmp, _offset);
            for (int i = 0; i < _array.Length; i++)
            {
                if (i < _offset)
                {
                    result[i] = _defaultValue;
                }
                else
                {
                    result[i] = tmp[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < _array.Length; i++)
            {
                result[i] = _defaultValue;
            }
        }
        if (_offset <= _array.Length)
        {
            result[_offset - 1] = _defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Int version of OffsetDoubleArray with the same shift and _lastValue placement.
    /// </summary>
    public static int[] OffsetIntArray(int[] _array, int _offset, int _lastValue)
    {
        if (_offset <= 0)
        {
            return _array;
        }

        int[] result = new int[_array.Length];
        int[] tmp = new int[_array.Length * 2];

        if (_offset < _array.Length)
        {
            _array.CopyTo(tmp, _offset);
            for (int i = 0; i < _array.Length; i++)
            {
                result[i] = tmp[i];
            }
        }
        if (_offset <= _array.Length)
        {
            result[_offset - 1] = _lastValue;
        }
        return result;
    }

    /// <summary>
    /// Counts calendar days from lastDate to the current date and shifts every history by that
    /// count. For example, lastDate on day D and a current date of D+1 gives offset 1.
    /// </summary>
    protected void SaveLog(DateTime _currentDateTime)
    {
        int offset = 0;
        // The count stops once it exceeds LOG_LEN, so the offset is at most 31. This bounds the
        // loop when lastDate is still DateTime.MinValue.
        for (DateTime dt = lastDate; dt.Date < _currentDateTime.Date; dt = dt.AddDays(1))
        {
            offset++;
            if (offset > LOG_LEN)
            {
                break;
            }
        }
        if (offset <= 0)
        {
            return;
        }

        this.profitRubList = FactoryStatsManager.OffsetDoubleArray(this.profitRubList, offset, this.profitRub);
        this.profitGoldList = FactoryStatsManager.OffsetDoubleArray(this.profitGoldList, offset, this.profitGold);
        this.spendRubList = FactoryStatsManager.OffsetDoubleArray(this.spendRubList, offset, this.spendRub);
        this.spendGoldList = FactoryStatsManager.OffsetDoubleArray(this.spendGoldList, offset, this.spendGold);
        this.doneOrdersList = FactoryStatsManager.OffsetIntArray(this.doneOrdersList, offset, this.doneOrders);
        // Degradation is not a daily counter: the current fleet average fills all vacated slots.
        this.machineDegradationList = FactoryStatsManager.OffsetDoubleArrayDefaultValue(this.machineDegradationList, offset, FactoryStatsManager.MachineDegradationAll);
    }

    /// <summary>
    /// Net RUB per day, as profit minus spend for each index of the two histories.
    /// </summary>
    public double[] profitRubListPure()
    {
        double[] result = new double[FactoryStatsManager.LOG_LEN];
        for(int i = 0; i < FactoryStatsManager.LOG_LEN; i++)
        {
            result[i] = this.profitRubList[i] - this.spendRubList[i];
        }
        return result;
    }

    /// <summary>
    /// Net gold per day, computed the same way from the gold histories.
    /// </summary>
    public double[] profitGoldListPure()
    {
        double[] result = new double[FactoryStatsManager.LOG_LEN];
        for (int i = 0; i < FactoryStatsManager.LOG_LEN; i++)
        {
            result[i] = this.profitGoldList[i] - this.spendGoldList[i];
        }
        return result;
    }

    /// <summary>
    /// Caught exceptions are logged by message only.
    /// </summary>
    public void ProcessTimer()
    {
        try
        {
            DateTime curDT = Singleton.CurrentDateTime;

            // Compares only dates, so a rollover happens once per calendar day, at the first tick
            // of the new date.
            if (lastDate.Date != curDT.Date)
            {
                // Must run before the counters are reset below, because it writes today's totals
                // into the histories.
                this.SaveLog(curDT);

                // Only a gap of exactly one day keeps the finished day as "yesterday" and reports
                // it to analytics.
                if (lastDate.Date.AddDays(1).Date == curDT.Date)
                {
                    this.profitRubYesterday = this.profitRub;
                    this.profitGoldYesterday = this.profitGold;
                    this.spendRubYesterday = this.spendRub;
                    this.spendGoldYesterday = this.spendGold;
                    this.expYesterday = this.exp;
                    //send values
                    AnalyticsController.Instance.CalcBalanceStatsAnalytics((float)this.profitRub, (float)this.spendRub, (float)this.profitGold, (float)this.spendGold);
                }
                else
                {
                    // A gap of two or more days means no counters belong to yesterday.
                    this.profitRubYesterday = 0d;
                    this.profitGoldYesterday = 0d;
                    this.spendRubYesterday = 0d;
                    this.spendGoldYesterday = 0d;
                    this.expYesterday = 0;
                }

                this.profitRub = 0d;
                this.profitGold = 0d;
                this.spendRub = 0d;
                this.spendGold = 0d;
                this.doneOrders = 0;
                this.exp = 0;
                // Stores the full current timestamp, but later comparisons use only its date part.
                this.lastDate = curDT;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("FactoryStatsManager.ProcessTimer() | {0}", ex.Message));
        }
    }
}
