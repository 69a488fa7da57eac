using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Keeps released objects for reuse (see ListPool). Get gives a kept object, or a new one when none
/// is kept; the actions, when given, are run on each object given out and on each one taken back.
/// </summary>
internal class ObjectPool<T> where T : new()
{
	private readonly Stack<T> keptStack = new Stack<T>();
	private readonly UnityAction<T> actionOnGet;
	private readonly UnityAction<T> actionOnRelease;

	public ObjectPool(UnityAction<T> _actionOnGet, UnityAction<T> _actionOnRelease)
	{
		actionOnGet = _actionOnGet;
		actionOnRelease = _actionOnRelease;
	}

	public T Get()
	{
		T item = keptStack.Count > 0 ? keptStack.Pop() : new T();
		if (actionOnGet != null)
			actionOnGet(item);
		return item;
	}

	public void Release(T _item)
	{
		if (actionOnRelease != null)
			actionOnRelease(_item);
		keptStack.Push(_item);
	}
}
