/*
 * Parents this object to another and places it above the parent's centre: the y position is half
 * the parent's height plus half its own height when the pivot is 0.5, plus an offset. Example:
 * parent height 1, own height 0.4, pivot y 0.5 and the default yOffset of 0.11 give y = 0.5 + 0.2
 * + 0.11 = 0.81. Its own size comes from the rect transform unless a subclass makes IsSprite
 * return true.
 */
using UnityEngine;

public class ChildSceneItem : MonoBehaviour {
    public const float PIVOT_VALUE = 0.5f;

    public const float Y_OFFSET = 0.11f;

    public virtual void Init(GameObject _parent, Vector2 _pivot, Vector3 _posOffset) {
        parent = _parent;
        gameObject.transform.SetParent(_parent.transform);
        Vector2 parentSize = Singleton.GetSpriteSize(_parent);

        Vector2 mySize = Vector2.zero;
        if (IsSprite()) { 
            mySize = Singleton.GetSpriteSize(MainSprite());
        } else {
            mySize = Singleton.GetRectTrasformSize(gameObject);
        }

        // x is reset to 0, so only _posOffset can shift the item sideways.
        gameObject.transform.localPosition = new Vector3(0f, parentSize.y * _pivot.y + mySize.y * _pivot.y);

        gameObject.transform.localPosition += _posOffset;
    }

    public void Init(GameObject _parent, Vector3 _posOffset) {
        Vector2 pivot = new Vector2(PIVOT_VALUE, PIVOT_VALUE);
        Init(_parent, pivot, _posOffset);
    }

    public void Init(GameObject _parent) {
        Vector2 pivot = new Vector2(PIVOT_VALUE, PIVOT_VALUE);
        Vector3 posOffset = new Vector3(0.0f, yOffset);
        Init(_parent, pivot, posOffset);
    }

    protected GameObject parent;

    public GameObject mainSprite;

    public virtual GameObject MainSprite() {
        return mainSprite ? mainSprite : gameObject;
    }

    public float yOffset = Y_OFFSET;

    protected virtual bool IsSprite() {
        return false;
    }
}
