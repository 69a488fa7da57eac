/*
 * Base behaviour for objects placed on the isometric workshop grid. It keeps a SceneObjectState
 * holding the grid position and action state. It converts grid positions to world positions
 * through the iso world plus a per-object zero-tile offset, and sets sprite sorting order from the
 * position. It also adds up touch movement between pointer down and pointer up, so subclasses can
 * tell a tap from a drag or a multi-touch. When a subclass's CreateEventTriggers returns true,
 * Start wires the pointer events to that tracking.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IsoObject : MonoBehaviour {
	
	protected bool countDeltaPosTouch = false;
	protected bool isMultiTouch = false;
	protected Animator animator;
	protected Vector2 deltaPosTouch = Vector2.zero;
	public const string RUN_ACTION_VAR_NAME = "RunAction";
	public const int SORTORDER_DEFAULT = 1;
	
	protected SceneObjectState sceneObjectState;
	
	/// <summary>
	/// Must be called before IsoPos or SetAnimation, which read sceneObjectState directly.
	/// </summary>
	public virtual void InitFromObjectState(SceneObjectState _sceneObjectState)
	{
		sceneObjectState = _sceneObjectState;
	}
	
	public Vector2 IsoPos{ get{ return sceneObjectState.curIsoPos; } }
	
	public virtual Vector3 ZeroTilePos()
	{
		return new Vector3 ( 0.0f, 0.0f, 0.0f );
	}
	
	public virtual Vector2 GetSpawnPos()
	{
		return new Vector2 ( 0.0f, 0.0f );
	}
	
	protected virtual void SetSortOrder(GameObject _gameObject, Vector2 _pos, Vector2 _offset )
	{
			_pos = _pos + _offset ;
			
			// Higher grid coordinates give lower orders and so draw behind. Example: a 20×20
			// workshop at (3,5) gives (20−5)·1000 + (20−3)·10 + 1 = 15171. Positions past the grid
			// can go below 1 and are clamped to SORTORDER_DEFAULT.
			int sortOrder = (Singleton.Instance.workshop.GetLenY () - (int)_pos.y) * 1000 + (Singleton.Instance.workshop.GetLenX () - (int)_pos.x) * 10 + 1; 
			
			_gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
		if ( _gameObject.GetComponent<SpriteRenderer>().sortingOrder < SORTORDER_DEFAULT ) _gameObject.GetComponent<SpriteRenderer>().sortingOrder = SORTORDER_DEFAULT;
	}
	
	public Vector3 CalcPositionIsoWithZeroTileOffset( Vector2 _pos )
	{
		return ZeroTilePos () + Singleton.Instance.isoWorld.ToScreenFromIso2(_pos ); ;
	}
	
	public virtual void SetPositionIso(Vector2 _pos)
	{
		// Without a state, the position is not stored, but the sort order and transform are still
		// updated.
		if (sceneObjectState != null)
			sceneObjectState.curIsoPos = _pos;
		else
			Debug.LogError( string.Format("Класса состояния для объекта {0}, не определен", gameObject.name ) );
		
		SetSortOrder ( gameObject, _pos, Vector2.zero);
		
		transform.position = CalcPositionIsoWithZeroTileOffset(_pos);
	}
	
	public virtual void SetAnimation(int _animationValue)
	{
		sceneObjectState.actionState = _animationValue;
		SetAnimation();
	}
	
	public virtual void SetAnimation()
	{
		SetAnimationVarInt( RUN_ACTION_VAR_NAME, sceneObjectState.actionState );
	}
	
	protected void SetAnimationVarInt(string _varName, int _value)
	{
		// The animator is written only when the value changes, and nothing happens if there is no
		// animator.
		if ( animator && animator.GetInteger( _varName ) != _value )
			animator.SetInteger( _varName, _value );
	}
	
	protected bool IsPointerOverUIObject() 
	{
		bool retValue = false;
		
		return retValue; 
	}
	
	/// <summary>
	/// Runs every frame from Update while tracking is on. It adds up the deltas of single-finger
	/// moves and latches isMultiTouch if more than one finger appears.
	/// </summary>
	public void CountDeltaPosTouch()
	{
		if (!countDeltaPosTouch)
			return;
		
		Touch[] cTouches = Input.touches;
		
		if (cTouches.Length == 1 && cTouches[0].phase == TouchPhase.Moved)
			deltaPosTouch += cTouches[0].deltaPosition; 
		
		if (!isMultiTouch && cTouches.Length > 1) 
			isMultiTouch = true;
		
	}
	
	public virtual void OnTouchDown()
	{
		CountDeltaPosTouch(true);
	}
	
	public virtual void OnTouchUp()
	{
		CountDeltaPosTouch(false);
	}

	public virtual bool CreateEventTriggers()
	{
		return false;	
	}
	
	/// <summary>
	/// Clears the accumulated delta; isMultiTouch is reset only when tracking starts, so it
	/// survives until the next touch down.
	/// </summary>
	public void CountDeltaPosTouch(bool _value)
	{
		countDeltaPosTouch = _value;
		deltaPosTouch = Vector2.zero;
		
		if (_value)	isMultiTouch = false;
	}
	
	protected bool IsMoveTouch()
	{
		bool retValue = false;	
		 
		float moveSensitive = CamController.CamMoveSensitive();
		
		// A drag is any accumulated movement beyond the camera sensitivity on either axis.
		// Tracking is then switched off, so each gesture is judged once.
		if (Mathf.Abs(deltaPosTouch.x ) > moveSensitive || Mathf.Abs(deltaPosTouch.y ) > moveSensitive)
			retValue = true;	
		
		CountDeltaPosTouch(false);
		
		return retValue;
	}

	protected bool IsMultiTouch()
	{
		return isMultiTouch;
	}
	
	protected virtual void Update ()
	{
		CountDeltaPosTouch();
	}
	
	// Use this for initialization
	protected virtual void Start () 
	{
		if ( CreateEventTriggers() )
		{
			//Создание триггеров нажатия
			EventTrigger eventTriggerUp = gameObject.AddComponent<EventTrigger>( );
			EventTrigger.Entry entryUp = new EventTrigger.Entry();
			entryUp.eventID = EventTriggerType.PointerUp;
			entryUp.callback.AddListener(
			delegate(BaseEventData e)
			{ 
				OnTouchUp();
			}
			);
			eventTriggerUp.triggers.Add(entryUp);

			EventTrigger.Entry entryDown = new EventTrigger.Entry();
			entryDown.eventID = EventTriggerType.PointerDown;
			entryDown.callback.AddListener(
				delegate(BaseEventData e)
				{ 
					OnTouchDown();
				}
			);
			// Both entries go on the single EventTrigger component added above.
			eventTriggerUp.triggers.Add(entryDown);
			
		}
	}
}
