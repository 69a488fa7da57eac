/*
 * Extends the UI Button so that, besides the normal tint, every child Image is painted with the
 * disabled or normal color when the button enters that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCustom : Button {
    protected void SetColorChildrenImage(Color _color){
        Image[] images = this.GetComponentsInChildren<Image>();
		foreach (Image img in images){
            img.color = _color;
        }
    }

    protected override void DoStateTransition(Button.SelectionState _state, bool _instant){
        base.DoStateTransition(_state, _instant);
        // Only Disabled and Normal repaint the children; other states leave whatever color was set
        // last.
        if(_state == Button.SelectionState.Disabled){
            if(this.transition == Transition.ColorTint){
                this.SetColorChildrenImage(this.colors.disabledColor);			
			}		   
		}else if(_state == Button.SelectionState.Normal){
            if(this.transition == Transition.ColorTint) {
                this.SetColorChildrenImage(this.colors.normalColor);	
	    	}		 
		}
	}

}
