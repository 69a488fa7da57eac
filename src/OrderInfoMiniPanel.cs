/*
 * Mini panel that shows the factory's fame description and an exclamation mark when fame drops
 * below the alarm threshold. It refreshes whenever enabled, and its button closes the owning
 * window to open the factory panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderInfoMiniPanel : MonoBehaviour {
	public const float ALARM_PERCENT = 40.0f;

	public Text infoText;
	public Image exclamptionPoint;
	public WindowContentScrollVController scrollController;
	protected float updateCounter = 0.0f;
	public float updateInterval = 1.0f; 

	public void InitTxt () {
		string reviewText = Singleton.Instance.gameDataManager.factoryState.GetDescriptionStr (ImproveFactoryServiceDescription.FactoryDirection.Fame);

		// Text is assigned only when it changes, so an unchanged text is not written again.
		if (infoText.text != reviewText) {
			infoText.text = reviewText;
		}
	}

	public void InitAlarm () {
		// The alarm shows while Fame is strictly below factoryFameAlarm; equal fame hides it.
		bool shouldActive = (Singleton.Instance.gameDataManager.factoryState.Fame < Singleton.Instance.gameDataManager.factoryFameAlarm);  
		if (exclamptionPoint.gameObject.activeSelf != shouldActive) {
			exclamptionPoint.gameObject.SetActive (shouldActive);
		}		
	}

	public void UpdateView () {
		InitTxt ();
		InitAlarm ();
	}

	void OnEnable () {
		UpdateView ();
	}

	void Update () {
	}

	public void GoToFactoryPanel () {
		scrollController.windowController.CloseWindow ();
		FactoryPanelWindowController.Instance.Show ();
	}
}
