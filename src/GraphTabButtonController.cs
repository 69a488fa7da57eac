/*
 * Tab button that moves its rect between a pressed and a default anchored position whenever
 * IsPressed is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphTabButtonController : MonoBehaviour {
	public RectTransform goRectTransform;
	public Vector2 pressedPos;
	public Vector2 defaultPos;

	protected bool isPressed;

	public GraphTabButtonController () {
	}

	/// <summary>
	/// Setting the value repositions the rect at once through InitView; reading it has no side
	/// effect.
	/// </summary>
	public bool IsPressed {
		get {
			return isPressed;
		}
		set {
			isPressed = value;
			InitView();
		}
	}

	public void InitView() {
		if (isPressed) {
			if (goRectTransform.anchoredPosition != pressedPos) { goRectTransform.anchoredPosition = pressedPos; }
		}
		else {
			if (goRectTransform.anchoredPosition != defaultPos) { goRectTransform.anchoredPosition = defaultPos; }
		}
	}

	public void SetPressedTrue() {
		IsPressed = true;
	}

	// Use this for initialization
	void Start () {
	
	}
}
