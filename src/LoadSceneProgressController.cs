/*
 * Gives other components one method that hides the linked preloader.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadSceneProgressController : MonoBehaviour {
	public LoadScenePreloaderController preloaderController;

	public void HidePreloader() {
		preloaderController.Hide();
	}
}
