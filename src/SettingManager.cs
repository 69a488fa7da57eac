/*
 * Wraps Unity PlayerPrefs in typed properties for sound switches, login and cloud-save flags,
 * install date, language and rating identity, and supplies the date-string helpers they use.
 * Booleans are stored as ints through the BoolPrefValue family, and several getters write their
 * default on the first read so the key exists afterwards. Dates go to and from text in the
 * "yyyy-MM-dd HH:mm:ss" layout, with DateTime.MinValue standing for a missing or unreadable value.
 * The rating setters refuse to replace a stored non-empty or non-zero value with an empty or zero
 * one.
 */
using UnityEngine;

using System;
using System.Globalization;

public class SettingManager
{
    public const string PLAYER_PREF_BACKTRACK = "PLAYER_PREF_BACKTRACK";
    public const string PLAYER_PREF_FIRST_WINDOW_CLOSED = "PLAYER_PREF_FIRST_WINDOW_CLOSED";
    public const string PLAYER_PREF_OTHERSOUNDS = "PLAYER_PREF_OTHERSOUNDS";
    public const string PLAYER_PREF_APPLDATAPATH = "PLAYER_PREF_APPLDATAPATH";
    public const string PLAYER_PREF_INSTALL_DATE = "PLAYER_PREF_INSTALL_DATE_V1";
    public const string PLAYER_PREF_GET_FREE_COINS_SHOWN = "PLAYER_PREF_GET_FREE_COINS_SHOWN";

    public const string PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE = "PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE";
    public const string PLAYERPREFS_KEY_FORCE_GS_AUTOLOGIN = "PLAYERPREFS_KEY_FORCE_GS_AUTOLOGIN";
    public const string PLAYERPREFS_KEY_LOGIN_REQUEST_STATUS = "PLAYERPREFS_KEY_LOGIN_REQUEST_STATUS";
    public const string PLAYERPREFS_KEY_LOGIN_REQUEST_LAST_DT = "PLAYERPREFS_KEY_LOGIN_REQUEST_LAST_DT";
    public const string PLAYERPREFS_KEY_USER_LOGGEDIN = "PLAYERPREFS_KEY_USER_LOGGEDIN";
    public const string PLAYERPREFS_KEY_IS_FIRSTUSERLOGIN_GS = "PLAYERPREFS_KEY_IS_FIRSTUSERLOGIN_GS";
    public const string PLAYERPREFS_KEY_GSLOGIN_PROCESS_IS_ACTIVE = "PLAYERPREFS_KEY_GSLOGIN_PROCESS_IS_ACTIVE";
    public const string PLAYERPREFS_KEY_GOOGLE_GAMES_IA_AVAILABLE = "PLAYERPREFS_KEY_GOOGLE_GAMES_IA_AVAILABLE";
    public const string PLAYERPREFS_KEY_GS_HAS_LATER_LOGIN_REQUEST = "PLAYERPREFS_KEY_GS_HAS_LATER_LOGIN_REQUEST";
    public const string PLAYERPREFS_KEY_BUY_REQUEST = "PLAYERPREFS_KEY_BUY_REQUEST";

    public const string PLAYERPREFS_KEY_CURRENT_LANGUAGE = "PLAYERPREFS_KEY_CURRENT_LANGUAGE";

    public const string PLAYERPREFS_KEY_RATING_GUID = "PLAYERPREFS_KEY_RATING_GUID";
    public const string PLAYERPREFS_KEY_RATING_NAME = "PLAYERPREFS_KEY_RATING_NAME";
    public const string PLAYERPREFS_KEY_RATING_COUNTRY = "PLAYERPREFS_KEY_RATING_COUNTRY";

    /// <summary>
    /// The values are stored as ints in PlayerPrefs, so existing numbers must not be reassigned or
    /// saved settings would be read as another state.
    /// </summary>
    public enum GSLoginRequestStatus
    {
        None = 0,
        Wait = 1,
        Later = 2,
        Done = 3,
        Never = 4
    }

    public SettingManager()
    {

    }

    private static SettingManager instance;

    public static SettingManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SettingManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// An unset key reads as Wait, and that default is written back on the first read.
    /// </summary>
    public SettingManager.GSLoginRequestStatus GSLoginRequestState
    {
        get
        {
            SettingManager.GSLoginRequestStatus ret = SettingManager.GSLoginRequestStatus.Wait;
            if (UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_KEY_LOGIN_REQUEST_STATUS))
            {
                ret = (SettingManager.GSLoginRequestStatus)UnityEngine.PlayerPrefs.GetInt(PLAYERPREFS_KEY_LOGIN_REQUEST_STATUS);
            }
            else
            {
                UnityEngine.PlayerPrefs.SetInt(PLAYERPREFS_KEY_LOGIN_REQUEST_STATUS, (int)ret);
            }
            return ret;
        }
        set
        {
            UnityEngine.PlayerPrefs.SetInt(PLAYERPREFS_KEY_LOGIN_REQUEST_STATUS, (int)value);
        }
    }
    /// <summary>
    /// Returns DateTime.MinValue when the key is absent or its text does not parse.
    /// </summary>
    public static DateTime GSLaterLastDT
    {
        get
        {
            DateTime ret = DateTime.MinValue;
            if (UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_KEY_LOGIN_REQUEST_LAST_DT))
            {
                ret = Str2DateTime(UnityEngine.PlayerPrefs.GetString(PLAYERPREFS_KEY_LOGIN_REQUEST_LAST_DT), "yyyy-MM-dd HH:mm:ss");
            }
            return ret;
        }
        set
        {
            UnityEngine.PlayerPrefs.SetString(PLAYERPREFS_KEY_LOGIN_REQUEST_LAST_DT, DateTime2Str(value));
        }
    }

    /// <summary>
    /// On first read an empty string is stored and returned; a null assignment is ignored so the
    /// stored path is kept.
    /// </summary>
    public static string ApplDataPath
    {
        get
        {
            string ret = string.Empty;
            if (PlayerPrefs.HasKey(PLAYER_PREF_APPLDATAPATH))
            {
                ret = PlayerPrefs.GetString(PLAYER_PREF_APPLDATAPATH);
            }
            else
            {
                PlayerPrefs.SetString(PLAYER_PREF_APPLDATAPATH, ret);
            }
            return ret;
        }
        set
        {
            if (value != null)
            {
                PlayerPrefs.SetString(PLAYER_PREF_APPLDATAPATH, value);
            }
        }
    }

    /// <summary>
    /// Prepends "0" until the string reaches the target length, so "7" with length 2 gives "07"; a
    /// string already that long comes back unchanged. The counter stops after at most 1001 added
    /// zeros, and a null argument throws on Length.
    /// </summary>
    public static string StrAddZero(string _str, int _strTargetLen = 2)
    {
        string ret = _str;
        int protectCounter = 0;
        while (ret.Length < _strTargetLen)
        {
            ret = "0" + ret;
            protectCounter++;
            if (protectCounter > 1000)
            {
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Builds the same "yyyy-MM-dd HH:mm:ss" layout that Str2DateTime parses by default, padding
    /// the year to 4 digits and the other parts to 2, so month 3 becomes "03"; DateTime.Hour runs 0
    /// to 23, which matches HH.
    /// </summary>
    public static string DateTime2Str(DateTime _dateTime)
    {
        string ret = _dateTime.ToString();
        ret = string.Format("{0}-{1}-{2} {3}:{4}:{5}", StrAddZero(Singleton.Int2Str(_dateTime.Year), 4), StrAddZero(Singleton.Int2Str(_dateTime.Month), 2), StrAddZero(Singleton.Int2Str(_dateTime.Day), 2), StrAddZero(Singleton.Int2Str(_dateTime.Hour), 2), StrAddZero(Singleton.Int2Str(_dateTime.Minute), 2), StrAddZero(Singleton.Int2Str(_dateTime.Second), 2));

        return ret;
    }

    /// <summary>
    /// Returns DateTime.MinValue when StrIsNull reports the text as null or the exact parse fails;
    /// a failure is logged as an error rather than thrown. InvariantCulture keeps parsing
    /// independent of the device locale.
    /// </summary>
    public static DateTime Str2DateTime(string _dateStr, string _format = "yyyy-MM-dd HH:mm:ss")
    {
        DateTime ret = DateTime.MinValue;
        try
        {
            if (AbstractDataSaveManager.StrIsNull(_dateStr) == false)
            {
                ret = DateTime.ParseExact(_dateStr, _format, CultureInfo.InvariantCulture);
            }
        }
        catch (Exception exc)
        {
            Debug.LogError(string.Format("SettingManager.Str2DateTime {0}", exc.Message));
        }

        return ret;
    }

    /// <summary>
    /// Only month and day are zero-padded; the year is written as is.
    /// </summary>
    public static string Date2Str(DateTime _dateTime)
    {
        string ret = _dateTime.ToString();
        ret = string.Format("{0}-{1}-{2}", _dateTime.Year, StrAddZero(Singleton.Int2Str(_dateTime.Month), 2), StrAddZero(Singleton.Int2Str(_dateTime.Day), 2));

        return ret;
    }

    /// <summary>
    /// Cuts the stored text to its first 10 characters, the "yyyy-MM-dd" part of a full date-time
    /// string; an unset date stays empty.
    /// </summary>
    public static string InstallDateShort
    {
        get
        {
            string ret = InstallDate;
            if (ret.Length > 10)
            {
                ret = ret.Substring(0, 10);
            }
            return ret;
        }
    }

    public static string InstallDate
    {
        get
        {
            string ret = string.Empty;
            if (PlayerPrefs.HasKey(PLAYER_PREF_INSTALL_DATE))
            {
                ret = PlayerPrefs.GetString(PLAYER_PREF_INSTALL_DATE);
            }
            return ret;
        }

        // Writes only while Singleton.IsFirstRunGame is true; at any other time the assignment is
        // silently dropped, so the first stored date stays.
        set
        {
            if (Singleton.IsFirstRunGame)
            {
                PlayerPrefs.SetString(PLAYER_PREF_INSTALL_DATE, value);
            }
        }
    }

    /// <summary>
    /// An unset install date is empty, and Str2DateTime turns that into DateTime.MinValue whether
    /// StrIsNull catches it or the parse fails.
    /// </summary>
    public static DateTime InstallDateDT
    {
        get
        {
            return Str2DateTime(InstallDate, "yyyy-MM-dd HH:mm:ss");
        }
    }

    /// <summary>
    /// Reads a flag that defaults to true: a missing key returns true and stores 1, and any stored
    /// non-zero int counts as true.
    /// </summary>
    protected bool BoolPrefValue(string _prefName)
    {
        bool retValue = true;

        if (UnityEngine.PlayerPrefs.HasKey(_prefName))
        {
            retValue = (UnityEngine.PlayerPrefs.GetInt(_prefName) != 0);
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt(_prefName, 1);
        }

        return retValue;
    }

    /// <summary>
    /// Same reading rule as BoolPrefValue, but a missing key returns false and stores 0.
    /// </summary>
    protected bool BoolPrefValueDefaultFalse(string _prefName)
    {
        bool retValue = false;

        if (UnityEngine.PlayerPrefs.HasKey(_prefName))
        {
            retValue = (UnityEngine.PlayerPrefs.GetInt(_prefName) != 0);
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt(_prefName, 0);
        }

        return retValue;
    }

    /// <summary>
    /// Write overload used by the setters: stores 1 or 0 and returns the value passed in.
    /// </summary>
    protected bool BoolPrefValue(string _prefName, bool _value)
    {
        bool retValue = _value;

        UnityEngine.PlayerPrefs.SetInt(_prefName, (_value == true) ? 1 : 0);

        return retValue;
    }



    /// <summary>
    /// Defaults to on; setting it also reinitialises the background track in SoundManager so the
    /// change takes effect at once.
    /// </summary>
    public bool PlayBacktrack
    {
        get
        {
            return BoolPrefValue(PLAYER_PREF_BACKTRACK);
        }
        set
        {
            BoolPrefValue(PLAYER_PREF_BACKTRACK, value);
            SoundManager.Instance().InitBacktrackSound();
        }
    }

    /// <summary>
    /// Defaults to on; every effect sound in SoundManager checks it before playing.
    /// </summary>
    public bool PlayOtherSounds
    {
        get
        {
            return BoolPrefValue(PLAYER_PREF_OTHERSOUNDS);
        }
        set
        {
            BoolPrefValue(PLAYER_PREF_OTHERSOUNDS, value);
        }
    }

    /// <summary>
    /// An unset key reads as true here, as it does for every flag read through BoolPrefValue.
    /// </summary>
    public bool FirstWindowIsClosed
    {
        get
        {
            return BoolPrefValue(PLAYER_PREF_FIRST_WINDOW_CLOSED);
        }
        set
        {
            BoolPrefValue(PLAYER_PREF_FIRST_WINDOW_CLOSED, value);
        }
    }

    public bool GetFreeCoinsWasShown
    {
        get
        {
            return BoolPrefValue(PLAYER_PREF_GET_FREE_COINS_SHOWN);
        }
        set
        {
            BoolPrefValue(PLAYER_PREF_GET_FREE_COINS_SHOWN, value);
        }
    }

    /// <summary>
    /// This and the login flags below, except IsFirstUserLoginGS, read false until written.
    /// </summary>
    public bool CloudSaveEnabled
    {
        get
        {
            return BoolPrefValueDefaultFalse(PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE, value);
        }
    }

    public bool ForceCanAutoLogin
    {
        get
        {
            return BoolPrefValueDefaultFalse(PLAYERPREFS_KEY_FORCE_GS_AUTOLOGIN);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_FORCE_GS_AUTOLOGIN, value);
        }
    }

    public bool GSUserLoggedIn
    {
        get
        {
            return BoolPrefValueDefaultFalse(PLAYERPREFS_KEY_USER_LOGGEDIN);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_USER_LOGGEDIN, value);
        }
    }

    /// <summary>
    /// Unlike its neighbours this flag uses BoolPrefValue, so it reads true until set to false.
    /// </summary>
    public bool IsFirstUserLoginGS
    {
        get
        {
            return BoolPrefValue(PLAYERPREFS_KEY_IS_FIRSTUSERLOGIN_GS);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_IS_FIRSTUSERLOGIN_GS, value);
        }
    }

    public bool GSLoginProcessIsActive
    {
        get
        {
            return BoolPrefValueDefaultFalse(PLAYERPREFS_KEY_GSLOGIN_PROCESS_IS_ACTIVE);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_GSLOGIN_PROCESS_IS_ACTIVE, value);
        }
    }

    public bool IsGoogleGamesAvailable
    {
        get
        {
            return BoolPrefValueDefaultFalse(PLAYERPREFS_KEY_GOOGLE_GAMES_IA_AVAILABLE);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_GOOGLE_GAMES_IA_AVAILABLE, value);
        }
    }

    public bool GSHasLaterLoginRequest
    {
        get
        {
            return BoolPrefValueDefaultFalse(PLAYERPREFS_KEY_GS_HAS_LATER_LOGIN_REQUEST);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_GS_HAS_LATER_LOGIN_REQUEST, value);
        }
    }
    /// <summary>
    /// Reads true until set, through BoolPrefValue.
    /// </summary>
    public bool DoBuyRequest
    {
        get
        {
            return BoolPrefValue(PLAYERPREFS_KEY_BUY_REQUEST);
        }
        set
        {
            BoolPrefValue(PLAYERPREFS_KEY_BUY_REQUEST, value);
        }
    }

    /// <summary>
    /// A value of -1 means no language is stored; reading does not write the key.
    /// </summary>
    public static int CurrentLanguage
    {
        get
        {
            int ret = -1;
            if (UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_KEY_CURRENT_LANGUAGE))
            {
                ret = UnityEngine.PlayerPrefs.GetInt(PLAYERPREFS_KEY_CURRENT_LANGUAGE);
            }
            return ret;
        }
        set
        {
            UnityEngine.PlayerPrefs.SetInt(PLAYERPREFS_KEY_CURRENT_LANGUAGE, value);
        }
    }

    /// <summary>
    /// Returns false only when the new value is empty and a non-empty value is already stored, so
    /// an empty assignment never wipes an existing one: a stored "abc" with a new "" gives false,
    /// while a stored "" with a new "" gives true.
    /// </summary>
    public static bool NeedUpdateRatingPrefsStr(string _value, string _key)
    {
        bool ret = true;

        if ((string.IsNullOrEmpty(_value) == true) && (UnityEngine.PlayerPrefs.HasKey(_key) == true) && (string.IsNullOrEmpty(UnityEngine.PlayerPrefs.GetString(_key)) == false))
        {
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// Same rule for ints: 0 is refused when a non-zero value is stored, so a stored 5 with a new 0
    /// gives false.
    /// </summary>
    public static bool NeedUpdateRatingPrefsInt(int _value, string _key)
    {
        bool ret = true;

        if ((_value == 0) && (UnityEngine.PlayerPrefs.HasKey(_key) == true) && (UnityEngine.PlayerPrefs.GetInt(_key) != 0))
        {
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// The first read creates a random GUID and stores it, so later reads return the same identity.
    /// </summary>
    public static string RatingGuid
    {
        get
        {
            string ret = string.Empty;
            if (UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_KEY_RATING_GUID))
            {
                ret = UnityEngine.PlayerPrefs.GetString(PLAYERPREFS_KEY_RATING_GUID);
            }
            else
            {
                ret = Guid.NewGuid().ToString();
                UnityEngine.PlayerPrefs.SetString(PLAYERPREFS_KEY_RATING_GUID, ret);
            }
            return ret;
        }
        set
        {
            if (NeedUpdateRatingPrefsStr(value, PLAYERPREFS_KEY_RATING_GUID) == true)
            {
                UnityEngine.PlayerPrefs.SetString(PLAYERPREFS_KEY_RATING_GUID, value);
            }
        }
    }

    public static string RatingName
    {
        get
        {
            string ret = string.Empty;
            if (UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_KEY_RATING_NAME))
            {
                ret = UnityEngine.PlayerPrefs.GetString(PLAYERPREFS_KEY_RATING_NAME);
            }
            return ret;
        }
        set
        {
            if (NeedUpdateRatingPrefsStr(value, PLAYERPREFS_KEY_RATING_NAME) == true)
            {
                UnityEngine.PlayerPrefs.SetString(PLAYERPREFS_KEY_RATING_NAME, value);
            }
        }
    }

    /// <summary>
    /// Unknown is returned when the key is absent; otherwise the stored int is cast straight back
    /// to the enum.
    /// </summary>
    public static RatingManager.RatingCountry RatingCountry
    {
        get
        {
            RatingManager.RatingCountry ret = RatingManager.RatingCountry.Unknown;
            if (UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_KEY_RATING_COUNTRY))
            {
                ret = (RatingManager.RatingCountry)UnityEngine.PlayerPrefs.GetInt(PLAYERPREFS_KEY_RATING_COUNTRY);
            }
            return ret;
        }
        set
        {
            // A value whose int is 0 cannot replace a stored non-zero country.
            if (NeedUpdateRatingPrefsInt((int)value, PLAYERPREFS_KEY_RATING_COUNTRY) == true)
            {
                UnityEngine.PlayerPrefs.SetInt(PLAYERPREFS_KEY_RATING_COUNTRY, (int)value);
            }
        }
    }
}
