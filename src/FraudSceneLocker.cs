/*
 * Full-screen lock window opened and closed through static Show and Hide, with buttons that quit
 * the application or send a support email.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;

public class FraudSceneLocker : WindowController {
	static private FraudSceneLocker instance;

	/// <summary>
	/// Unlike the other window lookups, returns null when no locker exists, so Show and Hide then
	/// do nothing.
	/// </summary>
	public static FraudSceneLocker Instance {
		get {
			if (!instance) {
				FraudSceneLocker[] lockers = Resources.FindObjectsOfTypeAll<FraudSceneLocker>();
				if (lockers.Length > 0) {
					instance = lockers[0];
				}
			}
			return instance;
		}
	}

	public static void Show() {
		if (Instance) {
			Instance.ShowWindow();
		}
	}

	public static void Hide() {
		if (Instance) {
			Instance.CloseWindow();
		}
	} 

	public void ExitApplicationOnClick() {
		Application.Quit();
	}

	public void SupportOnClick() {
		Singleton.SendSupportEmail();
	}
}
