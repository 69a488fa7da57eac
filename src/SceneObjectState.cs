/*
 * Serializable base for scene object states: it holds an item id, a unique scene object id that
 * names the matching GameObject, and timing fields. The item description is not serialized; it is
 * looked up by item id on first access and again after each language change.
 * IncProcessedTime(bool) turns the real time passed since lastTickTime into processed time and
 * then calls Update, which subclasses override.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class SceneObjectState
{
	public int actionState = 0;   
	public abstract string SceneObjectIdPrefix();
	
	public Vector2 curIsoPos = new Vector2();
	
	private string sceneObjectId = string.Empty;
	protected string itemId = string.Empty;
	
	//время последнего обновления в Past
	protected DateTime lastTickTime = DateTime.Now;
	
	protected float processedTime = 0f;
	protected float totalTime = 0f;
	
	[NonSerialized]
	private ItemDescription itemDescription;
	
	[NonSerialized]
	protected MonoBehaviour controller;
	
	//счетчик количества смен языка
	[NonSerialized]
	protected int langChangeCounter = 0;

	public SceneObjectState(string _itemId)
	{
		itemId = _itemId;
		// The id is the subclass prefix plus a new GUID, so each state gets its own id.
		sceneObjectId = GetSeqNum();
		lastTickTime = Singleton.CurrentDateTime;
	}

	public DateTime LastTickTime
	{
		get
		{
			return lastTickTime;
		}
	}

	public ItemDescription ItemDescription
	{
		get
		{
			// After deserialization both fields are at their defaults, so the first read reloads
			// the description.
			if (itemDescription == null || langChangeCounter != LangManager.Instance.ChangeCounter)
			{
				ResetItemId();
				langChangeCounter = LangManager.Instance.ChangeCounter;
			}
			return itemDescription;
		}
	}

	//после загрузки эта переменная может остаться null
	public void ResetItemId()
	{
		itemDescription = AllItemsRepository.Instance.itemList.Find(x => x.ItemId == itemId);
	}

	public string ItemId
	{
		get
		{
			return itemId;
		}
	}

	public float TotalTime
	{
		get
		{
			return totalTime;
		}
	}

	public float ProcessedTime
	{
		get
		{
			return processedTime;
		}
	}

	public string SceneObjectId
	{
		get
		{
			return sceneObjectId;
		}
	}

	protected string GetSeqNum()
	{
		return SceneObjectIdPrefix() + Guid.NewGuid();
	}

	public SceneObjectState CloneWithoutId()
	{
		var ret = (SceneObjectState)MemberwiseClone();
		// The copy shares references with the original; only the scene object id is cleared.
		ret.sceneObjectId = string.Empty;
		return ret;
	}
	public GameObject GetGameObject(bool _showError = false)
	{
		GameObject ret = null;
		ret = GameObject.Find(SceneObjectId);
		if (!ret && _showError)
		{
			Debug.LogError(string.Format("SceneObjectState.GetGameObject() Не найден объект с именем {0}", SceneObjectId));
		}
		return ret;
	}

	public T GetController<T>(bool _showError = false)
	{
		GameObject go = GetGameObject(_showError);
		T ret = default(T);
		if (go)
		{
			ret = go.GetComponent<T>();
		}
		return ret;
	}

	public virtual void Update(float _deltaTime, float _preProcessedTime)
	{
	}

	//увеличить обработанное время на _deltaTime(в SEC)
	public virtual void IncProcessedTime(float _deltaTime)
	{
		if (_deltaTime < 0)
		{
			Debug.LogError(string.Format("IncProcessedTime отрицательно вермя _deltaTime {0}", _deltaTime));
			_deltaTime = 0;
		}

		processedTime += _deltaTime;
	}

	/// <summary>
	///Время прошло от последней активности until Now
	/// </summary>
	public void IncProcessedTime(bool _update = true)
	{
		//время прошло от последней активности until Now
		var _now = Singleton.CurrentDateTime;
		var _processedTime = processedTime;
		// With no previous tick, only lastTickTime is set. Otherwise a last tick 30 seconds ago
		// adds 30 to processedTime and passes 30 and the old processedTime to Update. A negative
		// span is not added but is still passed to Update.
		if (lastTickTime != default(DateTime))
		{
			TimeSpan tsLength = _now - lastTickTime;
			
			if (tsLength.TotalSeconds > 0)
			{
				IncProcessedTime((float)tsLength.TotalSeconds);
			}

			if (_update)
			{
				Update((float)tsLength.TotalSeconds, _processedTime); //вызвать основную функцию обработки состояния
			}
		}

		lastTickTime = _now;
	}

	public virtual int TimeLeftInt()
	{
		var ret = (int)(TotalTime - ProcessedTime);
		if (ret < 0) ret = 0;
		return ret;
	}
}
