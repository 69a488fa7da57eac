/*
 * Holds three angles in degrees together with their radian values, computed once in the
 * constructor as degrees × π / 180; for example, 90 gives about 1.5708.
 */
using UnityEngine;

public class IsoAngles {

	//Def
	public float xDeg;
	public float yDeg;
	public float zDeg;
	
	public float xRad;
	public float yRad;
	public float zRad;
	
	public IsoAngles(float _x, float _y, float _z)
	{
		xDeg = _x;
		yDeg = _y;
		zDeg = _z;
		
		xRad = _x * Mathf.PI / 180.0f;
		yRad = _y * Mathf.PI / 180.0f;
		zRad = _z * Mathf.PI / 180.0f;
	}
}
