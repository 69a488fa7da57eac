/*
 * Helpers for tutorial arrow objects: showing or hiding every loaded arrow at once, including
 * inactive ones, and getting one arrow per parent, reusing an existing arrow where it can.
 */
using UnityEngine;

public class UIArrowController : MonoBehaviour
{
	//скрыть-показать все подсказки
	public static void ActivateAll(bool _value)
	{
		UIArrowController[] arrows = Resources.FindObjectsOfTypeAll<UIArrowController>();
		foreach (UIArrowController tmpArrow in arrows)
		{
			tmpArrow.gameObject.SetActive(_value);
		}
	}

	public static UIArrowController CreateArrow(GameObject _parent, GameObject _prefab, bool _setPost=false, float _xPos=0f, float _yPos=0f)
	{
		UIArrowController arrowInst = _parent.GetComponentInChildren<UIArrowController>();

		// Fallback for an inactive arrow, which the call above skips; only arrows whose direct
		// parent is _parent count.
		if (!arrowInst)
		{
			UIArrowController[] arrowsAll = Resources.FindObjectsOfTypeAll<UIArrowController>();

			foreach (UIArrowController tmpArrowScr in arrowsAll)
			{
				if (tmpArrowScr.gameObject.transform.parent == _parent.transform)
				{
					arrowInst = tmpArrowScr;
					break;
				}
			}
		}

		if (!arrowInst)
		{
			GameObject arrowInstGO = Singleton.Instance.gameManager.InstantiateUIObject(_prefab);
			// worldPositionStays false keeps the prefab's local layout under the new parent; the
			// position is applied only to a newly made arrow.
			arrowInstGO.transform.SetParent(_parent.transform, false);
			arrowInst = arrowInstGO.GetComponent<UIArrowController>();
			if (_setPost)
			{
				RectTransform tmpRT = (RectTransform)arrowInstGO.transform;
				tmpRT.anchoredPosition = new Vector2(_xPos, _yPos);
			}
		}

		return arrowInst;
	}
}
