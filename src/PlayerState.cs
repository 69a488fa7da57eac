/*
 * Keeps the player's RUB, Gold, experience and level as letter strings, with each decimal digit
 * swapped for a letter through Num2Char, alongside plain float and int copies. The public
 * properties read only the letter strings through Decrypt and write both forms. InitSecValues
 * builds the letter strings from the plain copies once, while secInited is false. CommitBuyTrans
 * and AddExp change these values and refresh the info panel; on a level-up, AddExp also notifies
 * targets, analytics, rating and status.
 */
using System;
using System.Linq;
using UnityEngine;





[Serializable]
public class PlayerState
{
	public const string SEC_R = "DKLLLL";
	public const string SEC_G = "KK";
	public const string SEC_E = "L";
	public const string SEC_L = "D";

	protected float moneyRUB = 70000.0f;
	protected float moneyGold = 45;
	protected int experience = 0;
	protected int lvl = 1;

	/// <summary>
	/// The encoded fields start as the same strings as the SEC_ constants and are replaced on the
	/// first InitSecValues call or property write.
	/// </summary>
	protected string secR = "DKLLLL";
	protected string secG = "KK";
	protected string secE = "L";
	protected string secL = "D";

	public bool secInited = false;

	public PlayerState()
	{

	}


	public double MoneyRUB
	{
		get { return PlayerState.Decrypt(secR); }
		// Casting to long drops any fraction, so setting 10.7 stores 10 in the encoded form while
		// the float copy keeps 10.7.
		set { secR = PlayerState.Encrypt((long)value); moneyRUB = (float)value; }
	}

	public double MoneyGold
	{
		get { return PlayerState.Decrypt(secG); }
		set { secG = PlayerState.Encrypt((long)value); moneyGold = (float)value; }
	}

	public int Experience
	{

		get { return (int)PlayerState.Decrypt(secE); }
		set { secE = PlayerState.Encrypt(value); experience = value; }
	}

	public int Lvl
	{
		get { return (int)PlayerState.Decrypt(secL); }
		set { secL = PlayerState.Encrypt(value); lvl = value; }
	}

	public double GetMoneyValue( Singleton.Currency _currency )
	{
		double _moneyValue = 0f;

		switch ( _currency )
		{
		case Singleton.Currency.RUB:
			_moneyValue = MoneyRUB;
			break;
		case Singleton.Currency.Gold:
			_moneyValue = MoneyGold;
			break;
		default:
			Debug.LogError( string.Format("Неизвестная валюта {0}", _currency ) );
			break;
		}

		return _moneyValue;
	}



	/// <summary>
	/// Adds the signed difference to the chosen currency and returns the new balance. An unknown
	/// currency is logged and returns 0, and the money panel is refreshed either way.
	/// </summary>
	protected double SetDifMoneyValue( Singleton.Currency _currency, float _difference )
	{
		double _moneyValue = 0f;

		switch ( _currency )
		{
		case Singleton.Currency.RUB:
			MoneyRUB += _difference;
			_moneyValue = MoneyRUB;
			break;
		case Singleton.Currency.Gold:
			MoneyGold += _difference;
			_moneyValue = MoneyGold;
			break;
		default:
			Debug.LogError( string.Format("Неизвестная валюта {0}", _currency ) );
			break;
		}

		InfoPanelController.Instance().InitMoneyPanel();

		return _moneyValue; 
	}

	public void CommitBuyTrans( Singleton.Currency _currency, float _difference, int _expValue = 0, bool _updateLog=true )
	{
		SetDifMoneyValue( _currency, _difference );

		AddExp(_expValue);

		if ( _updateLog )
		{
			Singleton.Instance.gameDataManager.factoryStatsManager.CommitTrans( _currency, _difference, _expValue );
		}
	}

	public void AddExp(int _expValue)
	{
		// Only one level is gained per call: with 90 experience, a threshold of 100 and 130 added,
		// the level rises once and 120 stays as experience even if it exceeds the next threshold.
		int curExp = Experience + _expValue;
		int exp4lvlUp = GetExp4LvlUp();
		if (curExp >= exp4lvlUp) {
			Lvl++;
			curExp -= exp4lvlUp;

			// isLvlUpTime stays true while the level-up notifications below run.
			Singleton.isLvlUpTime = true;

			AnalyticsController.Instance.LvlUpCustomEvent();

			PlayersTargetState.ProcessAll();
			OrderManager.RefrashOrdersAlarmCircle();

			PlayerStatusManager.Instance.CalcCurrentStatus();

			// Показываем информацию о новом уровне
			NewLevelInfoController.Instance.ShowLevelInfo();
			Singleton.isLvlUpTime = false;
			
			// Reaching level 15 records the seconds since startGame as ratingLevelTime, but only
			// when startGame is set and in the past.
			if (Lvl==15 && Singleton.Instance.gameDataManager.startGame != DateTime.MinValue 
				&& Singleton.Instance.gameDataManager.startGame < Singleton.CurrentDateTime)
			{
				Singleton.Instance.gameDataManager.ratingLevelTime = 
					(Singleton.CurrentDateTime - Singleton.Instance.gameDataManager.startGame).TotalSeconds;
			}

			Singleton.Instance.gameDataManager.lastGetPlayerRatingValuesRequest = DateTime.MinValue;
		}

		Experience = curExp;
		InfoPanelController.Instance().InitExpInfoPanel();
	}

	public int GetExp4LvlUp()
	{
		// The level is capped at the table length and turned into an index: level 3 reads entry 2,
		// and any level beyond the table reads the last entry.
		int lvl4Check = Mathf.Min(Lvl, Singleton.Instance.expLvlValues.Length);

		lvl4Check -= 1;
		return Singleton.Instance.expLvlValues[lvl4Check];
	}

	public int GetExp4LvlUp( int _lvl )
	{
		int lvl4Check = Mathf.Min(_lvl, Singleton.Instance.expLvlValues.Length);

		lvl4Check -= 1;
		return Singleton.Instance.expLvlValues[lvl4Check];
	}


	/// <summary>
	/// Maps one digit to one letter; any other input returns an empty string.
	/// </summary>
	public static string Num2Char( string _char )
	{
		string _newItem = string.Empty;

		switch ( _char )
		{
		case "0":
			_newItem = "L";
			break;

		case "1":
			_newItem = "D";
			break;

		case "2":
			_newItem = "X";
			break;

		case "3":
			_newItem = "A";
			break;

		case "4":
			_newItem = "F";
			break;

		case "5":
			_newItem = "K";
			break;

		case "6":
			_newItem = "Z";
			break;

		case "7":
			_newItem = "N";
			break;

		case "8":
			_newItem = "P";
			break;

		case "9":
			_newItem = "M";
			break;

		}

		return _newItem;


	}


	/// <summary>
	/// Inverse of Num2Char; any unmapped letter returns an empty string.
	/// </summary>
	public static string Char2Num( string _char )
	{
		string _newItem = string.Empty;

		switch ( _char )
		{
		case "L":
			_newItem = "0";
			break;

		case "D":
			_newItem = "1";
			break;

		case "X":
			_newItem = "2";
			break;

		case "A":
			_newItem = "3";
			break;

		case "F":
			_newItem = "4";
			break;

		case "K":
			_newItem = "5";
			break;

		case "Z":
			_newItem = "6";
			break;

		case "N":
			_newItem = "7";
			break;

		case "P":
			_newItem = "8";
			break;

		case "M":
			_newItem = "9";
			break;

		}

		return _newItem;
	}

	public static string Encrypt( long _num )
	{
		string _result = string.Empty;

		try
		{
			// Formats the number without separators or decimals and encodes it digit by digit. An
			// error is logged and returns what was built so far.
			string _srtNum = _num.ToString( "0" );

			for ( int i = 0; i < _srtNum.Length; i++ )
			{
				_result += Num2Char( _srtNum.Substring( i, 1 ) );
			}
		}
		catch ( Exception _ex )
		{
			Debug.LogError( _ex.Message );
		}

		return _result;
	}


	public static long Decrypt( string _str )
	{
		long _result = 0;

		try
		{
			// A null or empty string gives 0. Otherwise the letters are turned back into digits
			// and parsed, and a parse failure is logged and also gives 0.
			if ( _str != null && _str != string.Empty )
			{
				string _srtNum = string.Empty;

				for ( int i = 0; i < _str.Length; i++ )
				{
					_srtNum += Char2Num( _str.Substring( i, 1 ) );
				}

				_result = long.Parse( _srtNum );
			}
		}
		catch ( Exception _ex )
		{
			Debug.LogError( _ex.Message );
		}

		return _result;
	}

	public void InitSecValues()
	{
		// Rebuilds all four encoded strings from the plain copies; fractional money is truncated
		// by the long cast.
		if ( !secInited )
		{
			secG = PlayerState.Encrypt( (long)moneyGold );
			secR = PlayerState.Encrypt( (long)moneyRUB );
			secE = PlayerState.Encrypt( experience );
			secL = PlayerState.Encrypt( lvl );

			secInited = true;
		}
	}

}
