/*
 * Draws the workshop building with premium or default sprites, and hides the door sprite briefly
 * while a man spawns at the door. Instance finds the first WorkshopAnimator with
 * Resources.FindObjectsOfTypeAll, which also returns inactive objects, and caches it.
 */
using UnityEngine;

public class WorkshopAnimator : MonoBehaviour 
{
	public Sprite defaultWorkshopSprite;
	public Sprite premiumWorkshopSprite;
	
	public Sprite defaultWorkshopDoorsSprite;
	public Sprite premiumWorkshopDoorsSprite;
	
	public SpriteRenderer workshopSpriteRender;
	public SpriteRenderer workshopDoorsSpriteRender;

	protected bool doorsIsHiden;
	protected float doorsHideTimer;
	
	public const float DOORS_HIDE_TIME = 1.0f;
	
	private static WorkshopAnimator instance;

	public static WorkshopAnimator Instance
	{
		get
		{
			if( !instance )
			{
				var objs = Resources.FindObjectsOfTypeAll<WorkshopAnimator>();
				if( objs.Length > 0)
				{
					instance = objs[0];
				}
				else
				{
					Debug.LogError("WorkshopAnimator не найден");
				}
			}

			return instance;
		}
	}
	
	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		// After HideDoors the timer counts frame time, and the doors reappear once one second has
		// passed.
		if( doorsIsHiden )
		{
			doorsHideTimer += Time.deltaTime;

			if( doorsHideTimer >= DOORS_HIDE_TIME )
			{
				workshopDoorsSpriteRender.gameObject.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// Each call restarts the timer, so a second spawn 0.6 s after the first keeps the doors hidden
	/// until 1.6 s.
	/// </summary>
	public void HideDoors()
	{
		doorsIsHiden = true;
		doorsHideTimer = 0.0f;
	
		workshopDoorsSpriteRender.gameObject.SetActive( false );
	}
	
	public void InitWorkshopView()
	{
		if( Singleton.Instance.workshopState.WorkshopDescription.isPremium )
		{
			workshopSpriteRender.sprite = premiumWorkshopSprite;

			workshopDoorsSpriteRender.sprite = premiumWorkshopDoorsSprite;
		}
		else
		{
			workshopSpriteRender.sprite = defaultWorkshopSprite;
		
			workshopDoorsSpriteRender.sprite = defaultWorkshopDoorsSprite;
		}
	}
}
