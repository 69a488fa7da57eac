/*
 * Remembers a RectTransform's size on the first SaveSize call and puts it back on RestoreSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageDefaultSize : MonoBehaviour {
    protected float xSize;
    protected float ySize;
    protected bool sizeWasSaved;
    
    public bool SizeWasSaved {
    	get {
    		return sizeWasSaved;
    	}
    }

    public void SaveSize() {
    	// Later calls are ignored, so the first saved size is kept.
    	if (!sizeWasSaved) {
    		RectTransform rectTransform = (RectTransform)(this.gameObject.transform);
    		xSize = rectTransform.sizeDelta.x;
    		ySize = rectTransform.sizeDelta.y;
    		sizeWasSaved = true;
    	}
    }

    public void RestoreSize() {
    	// Does nothing before a save or when either saved dimension is zero or negative.
    	if (sizeWasSaved && (xSize > 0) && (ySize > 0)) {
    		RectTransform rectTransform = (RectTransform)(this.gameObject.transform);
	  		rectTransform.sizeDelta = new Vector2(xSize, ySize);
    	}
    }
}
