/*
 * Converts positions between screen space and an isometric grid rotated by the constructor's
 * angles, using the cosY, sinY and minus terms cached in IsoCashe. ToScreenFromIso rotates,
 * squashes y by ISO_Y_FACTOR and divides by ISO_FACTOR_DEFAULT; FromScreenToIso undoes those
 * scalings in reverse order and then rotates with the cache's minus terms. GetIsoScreenCenter uses
 * the main camera to find the grid position under the centre of the screen.
 */
using UnityEngine;

public class IsoWorld{
	public const float ISO_Y_FACTOR = 0.6f;
	public const float ISO_FACTOR_DEFAULT = 2.834f;
	public const float XRad = -37f;
	public const float YRad = 45f;
	
	public const int SMALL_TITLE_WIDTH = 50;
	public const int SMALL_TITLE_HEIGHT = 30;
	
	//========
	IsoAngles angles;
	IsoCashe cache;
	
	public IsoWorld(float _x, float _y, float _z){
		angles = new IsoAngles(_x, _y, _z);
		cache = new IsoCashe(angles);
	}
	public IsoWorld(Vector3 _vector){
		angles = new IsoAngles(_vector.x, _vector.y, _vector.z);
		cache = new IsoCashe(angles);
	}
	
	public Vector3 FromScreenToIso(Vector3 _screenPos){
		// The input's z is not read and the result's z stays 0.
		Vector3 _tempVect = new Vector3();
		//warning! correct on zero z-component!!!
		_screenPos.x = _screenPos.x * ISO_FACTOR_DEFAULT;
		_screenPos.y = _screenPos.y * ISO_FACTOR_DEFAULT;
		_screenPos.y = _screenPos.y / ISO_Y_FACTOR;
		
		_tempVect.x = _screenPos.x * cache.minusCosY - _screenPos.y * cache.minusSinY;
		_tempVect.y = _screenPos.x * cache.minusSinY + _screenPos.y * cache.minusCosY;
		
		return _tempVect;
	}
	
	public Vector3 ToScreenFromIso(float _x, float _y, float _z){
		
		float _tempVectX = _x * cache.cosY - _y * cache.sinY;
		float _tempVectY = _x * cache.sinY + _y * cache.cosY;
		_tempVectY *= ISO_Y_FACTOR;
		_tempVectX = _tempVectX / ISO_FACTOR_DEFAULT;
		_tempVectY = _tempVectY / ISO_FACTOR_DEFAULT;
		
		// The _z argument is not used; the result always carries DefaultZValue as z.
		return new Vector3(_tempVectX, _tempVectY, Singleton.Instance.DefaultZValue);
	}
	
	public Vector3 ToScreenFromIso2(Vector2 _vector){
		return ToScreenFromIso(_vector.x, _vector.y, Singleton.Instance.DefaultZValue);
	}
	
	public Vector3 GetIsoScreenCenter(Vector3 _objectOffset, bool _roundPos = true){
		Vector3 _screenCenterPos = 
			Camera.main.ScreenToWorldPoint(new Vector3(
				(int)((float)Camera.main.pixelWidth * 0.5f), 
				(int)((float)Camera.main.pixelHeight * 0.5f), 
				Singleton.Instance.DefaultZValue));
		_screenCenterPos = _screenCenterPos - _objectOffset;
		Vector3 _isoScreenCenter = FromScreenToIso(_screenCenterPos);
		
		//round pos
		if(_roundPos){
			_isoScreenCenter.x = Mathf.Round(_isoScreenCenter.x);
			_isoScreenCenter.y = Mathf.Round(_isoScreenCenter.y);
			// z is already 0 from FromScreenToIso, so only x and y can change here.
			_isoScreenCenter.z = Mathf.Round(_isoScreenCenter.z);				
		}
		return _isoScreenCenter;
	}
}
