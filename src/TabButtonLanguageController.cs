/*
 * Shows the flag for the current language on a tab button, redrawing whenever LangManager reports
 * a change. Start forces the first draw because currentLang's default value could already match
 * the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonLanguageController : MonoBehaviour
{
	public Image flagImage;

	protected SystemLanguage currentLang;

	void Start ()
	{
		this.InitView(true);
	}

	void Update ()
	{
		this.InitView();
	}

	protected void InitView(bool _forceUpdate = false)
	{
		if(_forceUpdate || currentLang != LangManager.Instance.CurrentLanguage)
		{
			currentLang = LangManager.Instance.CurrentLanguage;
			flagImage.sprite = Singleton.Instance.uiManager.GetFlagSpriteByCurrentLanguage(currentLang);
		}
	}
}
