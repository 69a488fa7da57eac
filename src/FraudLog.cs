/*
 * Records snapshots of time-check data: the local time, the server time if known, the game data's
 * last check time and previous diff, and the new diff. SaveLog keeps at most MAX_LOG_LEN of these
 * in the game data's list, dropping the oldest first.
 */
using System;
using UnityEngine;

[Serializable]
public class FraudLog
{
    public const int MAX_LOG_LEN = 10;

    protected DateTimeOffset localDateTime;
    protected DateTimeOffset lastDateTimeLess;
    protected DateTime serverDateTime;
    protected double fraudTimeDiffOld;
    protected double fraudTimeDiffNew;

    /// <summary>
    /// serverDateTime is set only when the server time is initialized. The game-data fields are set
    /// only when that manager is not null; otherwise they keep their default values.
    /// </summary>
    public FraudLog(double _fraudTimeDiffNew)
    {
        this.localDateTime = DateTimeOffset.Now;
        this.fraudTimeDiffNew = _fraudTimeDiffNew;
        if (FraudManager.Instance.IsServerDateTimeInited)
        {
            this.serverDateTime = FraudManager.Instance.ServerDateTime;
        }
        if (Singleton.Instance.IsGameDataManagerNotNull())
        {
            this.lastDateTimeLess = Singleton.Instance.gameDataManager.lastFraudCheckDateTimeLess;
            this.fraudTimeDiffOld = Singleton.Instance.gameDataManager.fraudTimeDiff;
        }
    }

    /// <summary>
    /// Does nothing without a game data manager. Exceptions are caught and logged by message.
    /// </summary>
    public static void SaveLog(double _fraudTimeDiffNew)
    {
        try
        {
            if (Singleton.Instance.IsGameDataManagerNotNull())
            {
                FraudLog log = new FraudLog(_fraudTimeDiffNew);
                // Removes entry 0, the oldest, when the list is full, so the list stays at
                // MAX_LOG_LEN entries after the add.
                if (Singleton.Instance.gameDataManager.FraudLogList.Count >= MAX_LOG_LEN)
                {
                    Singleton.Instance.gameDataManager.FraudLogList.RemoveAt(0);
                }
                Singleton.Instance.gameDataManager.FraudLogList.Add(log);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("FraudLog.SaveLog() | {0}", ex.Message));
        }
    }
}
