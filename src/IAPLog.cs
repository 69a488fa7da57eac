/*
 * Keeps a short rolling list of purchase ids in saved game data, so a purchase id seen before can
 * be recognised. The static Save and Exists go through the game data's instance and log errors
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IAPLog
{
  public const int LOG_LEN = 10;

  protected List<string> purchIdList = new List<string>();

  public IAPLog()
  {
  }

  public static void Save(string _purchId)
  {
    try
    {
      if (!Singleton.Instance.IsGameDataManagerNotNull() || Singleton.Instance.gameDataManager.iapLog == null)
        return;
      Singleton.Instance.gameDataManager.iapLog.Add(_purchId);
    }
    catch (Exception ex)
    {
      Debug.LogError((object) string.Format("IAPLog.Save() | {0}", (object) ex.Message));
    }
  }

  public static bool Exists(string _purchId)
  {
    bool flag = false;
    try
    {
      // Lookups run only when StockManager exists and its IAP listener flag is on; otherwise every
      // id reads as not seen. Save does not check this flag.
      if (Singleton.Instance.IsGameDataManagerNotNull() && !((UnityEngine.Object) StockManager.Instance == (UnityEngine.Object) null) && (StockManager.Instance.UseIAPListener && Singleton.Instance.gameDataManager.iapLog != null))
        flag = Singleton.Instance.gameDataManager.iapLog.CheckExists(_purchId);
    }
    catch (Exception ex)
    {
      Debug.LogError((object) string.Format("IAPLog.Exists() | {0}", (object) ex.Message));
    }
    return flag;
  }

  public int Count()
  {
    return this.purchIdList.Count;
  }

  public void Add(string _purchId)
  {
    // The oldest id is dropped only when the list already holds more than ten, so it levels off at
    // eleven entries.
    if (this.purchIdList.Count > 10)
      this.purchIdList.RemoveAt(0);
    this.purchIdList.Add(_purchId);
  }

  public bool CheckExists(string _purhId)
  {
    // Plain string equality, checked linearly over the stored ids.
    return this.purchIdList.Contains(_purhId);
  }
}
