/*
 * A modal message window that takes its header and body text from the caller and opens through the
 * base window logic; on small screens its content and close button are shrunk once, at Start.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FraudMessageWindow : WindowController {
	public Button closeButton;
	public Text headerText;
	public Text messageText;

	private static FraudMessageWindow instance = null;

	public FraudMessageWindow () {
	}

	public static FraudMessageWindow Instance {
		get {
			if (!instance) {
				instance = Resources.FindObjectsOfTypeAll<FraudMessageWindow> () [0];
			}
			return instance;
		}
	}

	/// <summary>
	/// Big screens keep the prefab scale; small ones reuse the scale constants of
	/// MainEngineerMessageWindowController for the content area and the close button.
	/// </summary>
	protected void SetScale() {
		if (!UIManager.IsBigScreen()) {
			float contentFactor = MainEngineerMessageWindowController.SMALL_SCREEN_SCALE;
			float closeButtonFactor = MainEngineerMessageWindowController.CLOSE_BUTTON_SCALE;
			Vector3 contentScale = new Vector3(contentFactor, contentFactor, contentFactor);
			Vector3 closeButtonScale = new Vector3(closeButtonFactor, closeButtonFactor, closeButtonFactor);
			contentPlace.transform.localScale = contentScale;
			closeButton.transform.localScale = closeButtonScale;
		}
	}

	protected override void Start () {
		base.Start ();
		SetScale();
	}

	public void Show(string _messageTxt, string _headerTxt) {
		headerText.text = _headerTxt;
		messageText.text = _messageTxt;
		ShowWindow();
	}
}
