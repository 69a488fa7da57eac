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
	/// On screens that are not big, the content is enlarged by 1.3 and the close button reduced to
	/// 0.75.
	/// </summary>
	protected void SetScale() {
		if (!UIManager.IsBigScreen()) {
			float scaleKnopFak = 1.3f;
			float scaleYesNoFak = 0.75f;
			Vector3 knopfScale = new Vector3(scaleKnopFak, scaleKnopFak, scaleKnopFak);
			Vector3 yesNoScale = new Vector3(scaleYesNoFak, scaleYesNoFak, scaleYesNoFak);
			contentPlace.transform.localScale = knopfScale;
			closeButton.transform.localScale = yesNoScale;
		}
	}

	protected override void Start () {
		base.Start ();
		SetScale();
	}

	/// <summary>
	/// Texts are set before ShowWindow so the window never appears with old content.
	/// </summary>
	public void Show(string _messageTxt, string _headerTxt) {
		headerText.text = _headerTxt;
		messageText.text = _messageTxt;
		ShowWindow();
	}
}
