/*
 * Swaps a background image between an on and an off sprite to follow the Toggle on the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleIniter : MonoBehaviour
{
	public Sprite onValueSprite;
	public Sprite offValueSprite;
	public Image backgroundImage;

	protected Toggle toggle;
	
	protected virtual void Start ()
	{
		toggle = this.gameObject.GetComponent<Toggle>();
		// The listener is added only in Start, so the sprite set on the next line covers the value
		// the toggle already had.
		toggle.onValueChanged.AddListener(OnClickCustom);
		backgroundImage.sprite = GetSpriteByValue(toggle.isOn);
	}
	
	public void OnClickCustom(bool _value)
	{
		backgroundImage.sprite = GetSpriteByValue(_value);
	}

	public Sprite GetSpriteByValue(bool _value)
	{
		Sprite tmpResult = onValueSprite;
		if(! _value)
		{
			tmpResult = offValueSprite;
		}
		return tmpResult;
	}
}
