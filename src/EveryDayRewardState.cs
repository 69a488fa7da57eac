/*
 * Tracks a daily login streak and turns it into rewards. Each time the calendar date changes,
 * CheckRewardTime moves the streak one step along Lvl_1 to Lvl_5 on consecutive days, or restarts
 * it at Lvl_1 after a gap, and adds that step's amount to a pending RUB or Gold pot. Steps one to
 * four pay fixed bases scaled by the player's level, while step five pays Gold from a level table.
 * Activate runs the check and opens the reward window on a grant; PayReward later commits both
 * pots and empties them.
 */
using System;
using UnityEngine;

[Serializable]
public class EveryDayRewardState
{
  public const int REWARD_VALUE_1 = 500;
  public const int REWARD_VALUE_2 = 1000;
  public const int REWARD_VALUE_3 = 3000;
  public const int REWARD_VALUE_4 = 5000;
  public const int REWARD_VALUE_5 = 3;
  /// <summary>
  /// Number of player levels per extra multiplier step in GetRewardPlayerLvlFactor.
  /// </summary>
  public const int LVL_INC_FACTOR = 10;
  protected DateTime lastVisitDate;
  protected EveryDayRewardState.RewardLvl rewardLvl;
  protected int currentRubReward;
  protected int currentGoldReward;
  protected string currentRubRewardStr;
  protected string currentGoldRewardStr;

  public EveryDayRewardState()
  {
  }

  public DateTime LastVisitDate
  {
    get
    {
      return this.lastVisitDate;
    }
  }

  public EveryDayRewardState.RewardLvl CurrentRewardLvl
  {
    get
    {
      return this.rewardLvl;
    }
  }

  /// <summary>
  /// The pending RUB amount is kept only as an encrypted string, so each read decrypts and casts
  /// and each write re-encrypts. A += therefore does a full round trip.
  /// </summary>
  protected int CurrentRubReward
  {
    get
    {
      return (int) PlayerState.Decrypt(this.currentRubRewardStr);
    }
    set
    {
      this.currentRubRewardStr = PlayerState.Encrypt(value);
    }
  }

  protected int CurrentGoldReward
  {
    get
    {
      return (int) PlayerState.Decrypt(this.currentGoldRewardStr);
    }
    set
    {
      this.currentGoldRewardStr = PlayerState.Encrypt(value);
    }
  }

  /// <summary>
  /// The multiplier is 1 below level 10 and 1 + lvl/10 with integer division from there on: level 9
  /// gives 1, level 10 gives 2 and level 25 gives 3.
  /// </summary>
  public int GetRewardPlayerLvlFactor()
  {
    int lvl = Singleton.Instance.gameDataManager.playerState.Lvl;
    int factor = 1;
    if (lvl >= LVL_INC_FACTOR)
      factor += lvl / LVL_INC_FACTOR;
    return factor;
  }

  /// <summary>
  /// For example, Lvl_3 at player level 25 gives 3000 * 3 = 9000. None and FirstVisit match no case
  /// and yield 0.
  /// </summary>
  public int GetRewardValueByLvl(EveryDayRewardState.RewardLvl _lvl)
  {
    int reward = 0;
    switch (_lvl)
    {
      case EveryDayRewardState.RewardLvl.Lvl_1:
        reward = REWARD_VALUE_1;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_2:
        reward = REWARD_VALUE_2;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_3:
        reward = REWARD_VALUE_3;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_4:
        reward = REWARD_VALUE_4;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_5:
        reward = this.GetGoldRewardValueByPlayerLvl();
        break;
    }
    // The Gold step skips the multiplier because its table already depends on player level.
    if (_lvl != EveryDayRewardState.RewardLvl.Lvl_5)
      reward *= this.GetRewardPlayerLvlFactor();
    return reward;
  }

  public int GetGoldRewardValueByPlayerLvl()
  {
    // This default of 3 is returned if reading the player level throws.
    int num = 3;
    try
    {
      int lvl = Singleton.Instance.gameDataManager.playerState.Lvl;
      // Brackets: below 6 gives 3, 6-10 gives 5, 11-15 gives 7, 16-20 gives 10, 21-25 gives 15,
      // 26-30 gives 20, and 31 or more gives 25. Level 25 yields 15.
      num = lvl < 31 ? (lvl < 26 ? (lvl < 21 ? (lvl < 16 ? (lvl < 11 ? (lvl < 6 ? 3 : 5) : 7) : 10) : 15) : 20) : 25;
    }
    catch
    {
    }
    return num;
  }

  public int GetCurrentRewardValue()
  {
    return this.GetRewardValueByLvl(this.rewardLvl);
  }

  public Singleton.Currency GetRewardCurrency()
  {
    return this.GetRewardCurrency(this.rewardLvl);
  }

  public Singleton.Currency GetRewardCurrency(EveryDayRewardState.RewardLvl _rewardLvl)
  {
    // Only Lvl_5 pays Gold; every other level, including None and FirstVisit, reports RUB.
    Singleton.Currency currency = Singleton.Currency.RUB;
    if (_rewardLvl == EveryDayRewardState.RewardLvl.Lvl_5)
      currency = Singleton.Currency.Gold;
    return currency;
  }

  /// <summary>
  /// The streak wraps: Lvl_5 leads back to Lvl_1, and both None and FirstVisit lead to Lvl_1.
  /// </summary>
  public EveryDayRewardState.RewardLvl GetNextRewardLvl()
  {
    EveryDayRewardState.RewardLvl rewardLvl = EveryDayRewardState.RewardLvl.Lvl_1;
    switch (this.rewardLvl)
    {
      case EveryDayRewardState.RewardLvl.None:
      case EveryDayRewardState.RewardLvl.FirstVisit:
        rewardLvl = EveryDayRewardState.RewardLvl.Lvl_1;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_1:
        rewardLvl = EveryDayRewardState.RewardLvl.Lvl_2;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_2:
        rewardLvl = EveryDayRewardState.RewardLvl.Lvl_3;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_3:
        rewardLvl = EveryDayRewardState.RewardLvl.Lvl_4;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_4:
        rewardLvl = EveryDayRewardState.RewardLvl.Lvl_5;
        break;
      case EveryDayRewardState.RewardLvl.Lvl_5:
        rewardLvl = EveryDayRewardState.RewardLvl.Lvl_1;
        break;
    }
    return rewardLvl;
  }

  public bool CheckRewardTime()
  {
    bool flag = false;
    // While the fraud flag is set and fraud manager v2 has no server time yet, the check refuses.
    // It leaves date and level untouched so a later call can retry.
    if (Singleton.Instance.IsGameDataManagerNotNull() && Singleton.Instance.gameDataManager.isFraud && (StockManager.Instance.UseFraundManagerV2 && !FraudManager.Instance.IsServerDateTimeInited))
      return false;
    // The very first call only records the visit as FirstVisit; it adds no reward and returns
    // false.
    if (this.rewardLvl == EveryDayRewardState.RewardLvl.None)
    {
      this.rewardLvl = EveryDayRewardState.RewardLvl.FirstVisit;
      this.lastVisitDate = Singleton.CurrentDateTime;
    }
    else if (this.lastVisitDate.Date != Singleton.CurrentDateTime.Date)
    {
      // Only calendar dates are compared. Yesterday to today advances the streak, while any other
      // gap, including a stored date later than today, restarts at Lvl_1.
      if ((Singleton.CurrentDateTime.Date - this.lastVisitDate.Date).TotalDays == 1.0)
        this.rewardLvl = this.GetNextRewardLvl();
      else
        this.rewardLvl = EveryDayRewardState.RewardLvl.Lvl_1;
      // The level must be set before this call, because AddRewardValue reads rewardLvl for both
      // the currency and the amount.
      this.AddRewardValue();
      flag = true;
      this.lastVisitDate = Singleton.CurrentDateTime;
    }
    return flag;
  }

  protected void AddRewardValue()
  {
    // Amounts accumulate, so rewards from several days before PayReward add up.
    if (this.GetRewardCurrency() == Singleton.Currency.Gold)
      this.CurrentGoldReward += this.GetCurrentRewardValue();
    else
      this.CurrentRubReward += this.GetCurrentRewardValue();
  }

  public void Activate()
  {
    // The window opens and the ad counter resets only on a call that added a reward.
    if (!this.CheckRewardTime())
      return;
    MEMessageEveryDayRewardController.Instance.Show();
    DonateWindowController.ResetRewardedAdvertDayCounter();
  }

  public static void ActivateIfLoaded()
  {
    // Returns quietly while game data or the reward state is not loaded yet.
    if (Singleton.Instance.gameDataManager == null || Singleton.Instance.gameDataManager.everyDayRewardState == null)
      return;
    Singleton.Instance.gameDataManager.everyDayRewardState.Activate();
  }

  public void PayReward()
  {
    if (this.CurrentGoldReward > 0)
      Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, this.CurrentGoldReward, 0, true);
    if (this.CurrentRubReward > 0)
      Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.RUB, this.CurrentRubReward, 0, true);
    // Zeroing both pots after committing stops the same amount from being paid twice.
    this.CurrentGoldReward = 0;
    this.CurrentRubReward = 0;
  }

  public bool IsActiveLvl(EveryDayRewardState.RewardLvl _lvl)
  {
    // Compares enum order, so with the current level at Lvl_3, None, FirstVisit and Lvl_1 to Lvl_3
    // all count as active.
    return (int) _lvl <= (int) this.CurrentRewardLvl;
  }

  /// <summary>
  /// Declaration order matters, because IsActiveLvl compares these values by their ordinals.
  /// </summary>
  public enum RewardLvl
  {
    None,
    FirstVisit,
    Lvl_1,
    Lvl_2,
    Lvl_3,
    Lvl_4,
    Lvl_5,
  }
}
