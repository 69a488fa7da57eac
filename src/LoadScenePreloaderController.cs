/*
 * Splash preloader that shows a language-specific logo and closes itself once hideTime seconds
 * have passed since Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadScenePreloaderController : WindowController {
	static private LoadScenePreloaderController instance;

	public float hideTime = 4.0f;
	public Image logoImage;
	public Sprite logoSpriteRU;
	public Sprite logoSpriteEN;

	protected float timer;

	public LoadScenePreloaderController () {
	}

	public static LoadScenePreloaderController Instance {
		get {
			if (!instance) {
				instance = Resources.FindObjectsOfTypeAll<LoadScenePreloaderController>() [0];
			}
			return instance;
		}
	}
	
	protected override void Update () {
		base.Update ();
		// Accumulates frame time from zero after Show; with the default 4, Hide is called once
		// about 4 seconds have built up.
		timer += Time.deltaTime;
		if (timer >= hideTime) {
			Hide();
		}
	}
	
	public void Hide() {
		CloseWindow ();
	}
	
	/// <summary>
	/// Resets the timer and picks the Russian logo only for Russian, the English one otherwise; any
	/// exception while choosing is swallowed so the window still opens.
	/// </summary>
	public void Show() {
		timer = 0.0f;
		try {
			Sprite neededSprite = logoSpriteEN;
			if (LangManager.Instance.CurrentLanguage == SystemLanguage.Russian) { 
				neededSprite = logoSpriteRU;
			}
			if (logoImage.sprite != neededSprite) { logoImage.sprite = neededSprite; }
		}
		catch {
		}
		ShowWindow ();
	}
}
