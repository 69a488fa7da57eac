/*
 * Records each salary payment as a snapshot of the previous payment time, the game data's current
 * last-payment time and the wall clock. It keeps the fifteen latest entries in game data and
 * reports a payment time that fails to move forward.
 */
using System;

[Serializable]
public class SalaryLog
{
  public const int MAX_LOG_LEN = 15;
  protected DateTimeOffset currentDateTime;
  protected DateTime preLastSalaryPaymentDateTime;
  protected DateTime nextLastSalaryPaymentDateTime;

  protected SalaryLog(DateTime _preLastSalaryPaymentDateTime)
  {
    this.preLastSalaryPaymentDateTime = _preLastSalaryPaymentDateTime;
    // Read at construction, so the entry holds whatever last-payment time game data has when
    // SaveLog is called.
    this.nextLastSalaryPaymentDateTime = Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime;
    this.currentDateTime = DateTimeOffset.Now;
  }

  public static void SaveLog(DateTime _preLastSalaryPaymentDateTime)
  {
    try
    {
      if (!Singleton.Instance.IsGameDataManagerNotNull())
        return;
      SalaryLog salaryLog = new SalaryLog(_preLastSalaryPaymentDateTime);
      // The oldest entry is dropped before adding, so the list holds at most fifteen after this
      // call.
      if (Singleton.Instance.gameDataManager.SalaryLogList.Count >= MAX_LOG_LEN)
        Singleton.Instance.gameDataManager.SalaryLogList.RemoveAt(0);
      int count = Singleton.Instance.gameDataManager.SalaryLogList.Count;
      // When sending is on, the new payment time must be strictly later than the last entry's. An
      // equal or earlier time is reported together with both wall-clock times.
      if (count > 0 && StockManager.Instance.SendSalaryLog)
      {
        SalaryLog lastLog = Singleton.Instance.gameDataManager.SalaryLogList[count - 1];
        if (salaryLog.nextLastSalaryPaymentDateTime <= lastLog.nextLastSalaryPaymentDateTime)
          InfoPanelController.Instance().SendSalaryLogError(salaryLog.currentDateTime, lastLog.currentDateTime, salaryLog.nextLastSalaryPaymentDateTime, lastLog.nextLastSalaryPaymentDateTime);
      }
      // The entry is appended even when the check reported an error.
      Singleton.Instance.gameDataManager.SalaryLogList.Add(salaryLog);
    }
    catch (Exception ex)
    {
      UnityEngine.Debug.LogError(string.Format("SalaryLog.SaveLog() | {0}", ex.Message));
    }
  }
}
