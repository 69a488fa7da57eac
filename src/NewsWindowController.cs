/*
 * Displays a news message with a header in a window found through a cached static lookup. The
 * header falls back to a translated default when none is given. On start, phones get smaller
 * content and close button scales.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewsWindowController : WindowController {
	public Button closeButton;
	public Text newsText;
	public Text headerText;
	
	private static NewsWindowController instance;

	/// <summary>
	/// A failed lookup is logged rather than thrown, so callers get null, which ShowNewsStatic
	/// checks before use.
	/// </summary>
	public static NewsWindowController Instance {	
		get { 
			try {
				if (instance == null) {
					instance = Resources.FindObjectsOfTypeAll<NewsWindowController> ()[0];
				}
			} catch (Exception e) {
				Debug.LogError (string.Format ("NewsWindowController.Instance | {0}", e.Message));
			}
			
			return instance; 
		}
	} 

	public static void ShowNewsStatic (string _news) {
		if (Instance != null) {
			Instance.ShowNews (_news);
		}
	}

	public void ShowNews (string _news, string _header) {
		newsText.text = _news;
		headerText.text = _header;
		ShowWindow (0);
	}

	public void ShowNews (string _news) {
		ShowNews (_news, LangManager.Translate ("LBLY0670"));
	}

	protected void SetScale () {
		// The scale constants come from MainEngineerMessageWindowController, so both windows
		// shrink the same way on small screens.
		if (!UIManager.IsBigScreen ()) {
			// менять размер только на телефонах
			float smallScreenScale = MainEngineerMessageWindowController.SMALL_SCREEN_SCALE;
			float closeButtonSmallScreenScale = MainEngineerMessageWindowController.CLOSE_BUTTON_SCALE;
			
			Vector3 smallScreenVector = new Vector3(smallScreenScale, smallScreenScale, smallScreenScale);
			Vector3 closeButtonScale = new Vector3(closeButtonSmallScreenScale, closeButtonSmallScreenScale, closeButtonSmallScreenScale);
			
			contentPlace.transform.localScale = smallScreenVector;
			closeButton.transform.localScale = closeButtonScale;
		}
	}

	protected override void Start() {
		base.Start ();
		SetScale ();
	}
}
