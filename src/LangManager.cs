/*
 * Loads translated UI labels for one language and applies them together with a matching font. A
 * lazily created single instance runs Init from its constructor. Init picks the language from
 * settings or the system, reads the label file from Resources, translates every marked Text and
 * then sets fonts. ChangeLanguage repeats the load and refresh for a new language and bumps
 * ChangeCounter. Translate looks labels up in the loaded dictionary.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

public class LangManager
{
	protected bool isInited = false;
	/// <summary>
	/// Value held in SettingManager.CurrentLanguage until a language is first chosen.
	/// </summary>
	public const int UNKNOWN_LANGUAGE = -1;
	public const string REPOSITORY_PATH = "Languages/";
	public SystemLanguage CurrentLanguage
	{
		get { return currentLanguage;}
	}
	protected Dictionary<string, string> labelsDict = new Dictionary<string, string>();
	protected SystemLanguage currentLanguage = SystemLanguage.English;
	/// <summary>
	/// Increases with each language change, so a reader can compare it with a saved value to notice
	/// a switch.
	/// </summary>
	protected int changeCounter = 0;
	public int ChangeCounter
	{
		get { return changeCounter;}
	}
	
	private static LangManager instance;
	
	public static LangManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LangManager();
        	}
        	return instance;
        }
    }
    
	/// <summary>
	/// System languages used as they are; any other language goes through
	/// GetCurrentBySystemLanguage.
	/// </summary>
	public static bool IsLanguageAvailable(SystemLanguage _language)
	{
		return ((_language == SystemLanguage.English) || 
		        (_language == SystemLanguage.Russian) ||
		        (_language == SystemLanguage.German) ||
		        (_language == SystemLanguage.Japanese) ||
		        (_language == SystemLanguage.Korean) ||
		        (_language == SystemLanguage.Italian)
		       );
	}
    
    public LangManager()
    {
		Init();
    }
	
	public string GetReposFileName()
	{
		return (REPOSITORY_PATH + currentLanguage.ToString());
	}
    
	/// <summary>
	/// Generic Chinese is reported as ChineseSimplified. That is not in the available list, so it
	/// then maps to English.
	/// </summary>
	public static SystemLanguage GetSystemLanguage()
	{
		SystemLanguage result = Application.systemLanguage;
		if (result == SystemLanguage.Chinese)
		{
			result = SystemLanguage.ChineseSimplified;
		}
		return result;
	}
    
	/// <summary>
	/// Ukrainian, Belarusian, Estonian and Latvian fall back to Russian; every other language falls
	/// back to English.
	/// </summary>
	public static SystemLanguage GetCurrentBySystemLanguage(SystemLanguage _sysLang)
	{
		SystemLanguage result = SystemLanguage.English;
		if ((_sysLang == SystemLanguage.Ukrainian) ||
		    (_sysLang == SystemLanguage.Belarusian) ||
		    (_sysLang == SystemLanguage.Estonian) ||
		    (_sysLang == SystemLanguage.Latvian))
		{
			result = SystemLanguage.Russian;
		}
		return result;
	}
	
	/// <summary>
	/// On first run (stored value -1) the language comes from the system and is saved and reported
	/// to analytics. After that, the stored int is cast back to SystemLanguage.
	/// </summary>
	public void InitCurrentLanguage()
	{
		if (SettingManager.CurrentLanguage == UNKNOWN_LANGUAGE)
		{
            SystemLanguage curSysLang = GetSystemLanguage();
            if (IsLanguageAvailable(curSysLang))
            {
            	currentLanguage = curSysLang;
            }
            else
            {
            	currentLanguage = GetCurrentBySystemLanguage(curSysLang);
            }
            SettingManager.CurrentLanguage = (int)currentLanguage;
            AnalyticsController.Instance.CurrentLanguage(currentLanguage.ToString());
        }
        else
        {
        	currentLanguage = (SystemLanguage)SettingManager.CurrentLanguage;
        }
	}
	
	/// <summary>
	/// Reads the TextAsset "Languages/&lt;language name&gt;", such as Languages/German. Each line
	/// is split on ';': field 0 is the label and field 1 the text, so anything after a second ';'
	/// is dropped. Lines whose value StrIsNull rejects are skipped, and a repeated label keeps its
	/// first value. Any exception, such as a missing asset or a line without ';', ends the read and
	/// is logged; labels read before it stay.
	/// </summary>
	protected void LoadLabelsDictionary()
	{
		string fName = GetReposFileName();
		
        try
        {
            labelsDict = new Dictionary<string, string>();
            TextAsset bindata = Resources.Load<TextAsset>(fName);
            StreamReader sr = new StreamReader(new MemoryStream(bindata.bytes));    
            while (!sr.EndOfStream)
            {
            	string curStr = sr.ReadLine();
                string[] labelVal = curStr.Split(new char[]{';'});
                string label = labelVal[0];
                string val = labelVal[1];
                if (!AbstractDataSaveManager.StrIsNull(val))
                {                    
					if (labelsDict.ContainsKey(label))
					{
						Debug.LogError(String.Format("В языковом файле {0} дублируется метка {1}", fName, label));
					}
					else
					{
						labelsDict.Add(label, val);
					}
				}
            }
        }
        catch 
        {
            Debug.LogError(String.Format("Ошибка чтения файла языков {0}", fName));
        }
	}
	
	public void Init()
	{
		if (!isInited)
		{
			InitCurrentLanguage();		
			LoadLabelsDictionary();
			TranslateSceneLabels();
            InitLanguageFont();
			isInited = true;
		}
	}

	/// <summary>
	/// Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden windows are
	/// translated too. Only LangTextLabels with isLabel set and a Text component are changed.
	/// </summary>
	public void TranslateSceneLabels()
	{
		try
		{
			LangTextLabel[] langTextLabels = Resources.FindObjectsOfTypeAll<LangTextLabel>();
			foreach (LangTextLabel langTextLabel in langTextLabels)
			{
				if (langTextLabel.isLabel)
				{
					Text txt = langTextLabel.gameObject.GetComponent<Text>();
					if (txt)
					{
						txt.text = DoTranslate(langTextLabel.langLabel);
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(String.Format("LangManager.TranslateSceneLabels() | {0}", ex.Message));
		}
	}
	
	/// <summary>
	/// Does nothing when the language is already current. isInited is left false, so a later Init
	/// call would run the whole setup again. Repositories are rebuilt only when
	/// MachineRepositoryIniter exists.
	/// </summary>
	public void ChangeLanguage(SystemLanguage _language)
	{
		if (currentLanguage != _language)
		{
			isInited = false;
			currentLanguage = _language;
			SettingManager.CurrentLanguage = (int)currentLanguage;
			LoadLabelsDictionary();
			TranslateSceneLabels();
			PoolSetup.Instance.Initialize();
			Singleton.Instance.uiManager.ClearWindowList();
			if (MachineRepositoryIniter.Instance)
			{
				AllItemsRepository.Instance.ClearList();
				MachineRepositoryIniter.Instance.InitRepositories();
				EmplRepositoryIniter.Instance.InitRepositories();
			}
			SettingWindowController.Instance.InitAppInfo();
			InfoPanelController.Instance().InitWorkshopPanel();
			changeCounter++;
            InitLanguageFont();
		}
	}

    void Start()
    {
		Init();
	}

	/// <summary>
	/// Returns the translation, or the label itself when it is missing, reporting it to analytics
	/// as Language_label. In both cases the two characters \n become a line break.
	/// </summary>
	public string DoTranslate(string _label)
	{
		string result = _label;
		try
		{
			if (labelsDict.ContainsKey(_label))
			{
				result = labelsDict[_label];
			}
			else
			{
                AnalyticsController.Instance.BadLanguageLabel(String.Format("{0}_{1}", currentLanguage.ToString(), _label));
			}
			result = result.Replace("\\n", "\n");
		}
		catch (Exception ex)
		{
			Debug.LogError(String.Format("LangManager.DoTranslate() | {0}", ex.Message));
		}
		return result;
	}
	
	public void ValidateTextComponents()
	{
	}
	
	/// <summary>
	/// Builds a slash-separated path from the root down, such as Canvas/Panel/Title.
	/// </summary>
	public static string GetGameObjectPath(Transform _transform)
	{
		Transform curObject = _transform;
		string path = curObject.name;
		while (curObject.parent != null)
		{
			curObject = curObject.parent;
			path = curObject.name + "/" + path;
		}
		return path;
	}

	public static string Translate(string _label)
	{
		return Instance.DoTranslate(_label);
	}
	
	public static bool IsThinFont(SystemLanguage _lang)
	{
		return ((_lang == SystemLanguage.Japanese) ||
		        (_lang == SystemLanguage.Korean)
		       );
	}
	
	/// <summary>
	/// Japanese and Korean get the normal Arial font and all other languages the bold one. The font
	/// is applied to every Text, inactive ones included.
	/// </summary>
	public void InitLanguageFont()
	{
		try
		{
			Font langFont = PreloadIniter.Instance.androidArialBoldFont;
			if (IsThinFont(currentLanguage))
			{
				langFont = PreloadIniter.Instance.arialNormalFont;
			}

			Text[] textArray = Resources.FindObjectsOfTypeAll<Text>();
			foreach (Text textObj in textArray)
			{
				textObj.font = langFont;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(String.Format("LangManager.InitLanguageFont() | {0}", ex.Message));
		}
	}
}
