/*
 * Recolors a button's child texts between two Inspector-set colors, depending on whether
 * interaction is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonInteractionIniter : MonoBehaviour {

	public Color enabledTextColor;
	public Color disabledTextColor;

	public void UpdateState(bool _interactionValue){
		Color textColor = this.GetTextColor (_interactionValue);
		Text[] texts = this.gameObject.GetComponentsInChildren<Text>();
		foreach (Text textChild in texts){			
			// Texts that are exactly white are left untouched, so white labels keep their color in
			// both states.
			if(textChild.color != Color.white){
				textChild.color = textColor;
			}
					
		}

	}

	protected Color GetTextColor(bool _interactionValue){
		Color _textColor = Color.white;
		if (_interactionValue) {
			_textColor = enabledTextColor;
		} else {	
			_textColor = disabledTextColor;			
		}

		return _textColor;
	}
}
