/*
 * Shows vkSprite on a button while the game language is Russian and facebookSprite for any other
 * language. It polls LangManager every frame and swaps the sprite only when the language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButtonController : MonoBehaviour
{
	public Image buttonImage;
	public Sprite vkSprite;
	public Sprite facebookSprite;

	protected SystemLanguage currentLanguage = SystemLanguage.Russian;

	public Sprite GetSpriteByCurrentLanguage()
	{
		Sprite tmpResult = vkSprite;
		if (currentLanguage != SystemLanguage.Russian)
		{
			tmpResult = facebookSprite;
		}

		return tmpResult;
	}

	void Start ()
	{
		SetCurrentLanguage();
	}
	
	void Update ()
	{
		SetCurrentLanguage();
	}

	public void SetCurrentLanguage()
	{
		if (currentLanguage != LangManager.Instance.CurrentLanguage)
		{
			currentLanguage = LangManager.Instance.CurrentLanguage;
			buttonImage.sprite = GetSpriteByCurrentLanguage();
		}
	}
}
