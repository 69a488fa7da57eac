/*
 * Precomputes sines, cosines and derived ratios of the X and Y angles of an IsoAngles so they are
 * calculated only once; the Z angle is not used.
 */
using UnityEngine;

public class IsoCashe {
	
	public float cosY;
	public float cosX;
	public float sinY;
	public float sinX;
	public float cosY_div_sinY;
	public float dividerX;
	
	public float minusCosY;
	public float minusCosX;
	public float minusSinY;
	public float minusSinX;
	
	public IsoCashe(IsoAngles _angles)
	{
		cosY = Mathf.Cos (_angles.yRad);
		cosX = Mathf.Cos (_angles.xRad);
		sinY = Mathf.Sin (_angles.yRad);
		sinX = Mathf.Sin (_angles.xRad);
		cosY_div_sinY = cosY / sinY;
		// cos²Y / sinY + sinY equals 1 / sinY; for example, Y = 30° gives 0.75 / 0.5 + 0.5 = 2.
		dividerX = cosY * cosY / sinY + sinY; ;
		
		
		minusCosY = Mathf.Cos (-_angles.yRad);
		minusCosX = Mathf.Cos (-_angles.xRad);
		minusSinY = Mathf.Sin (-_angles.yRad);
		minusSinX = Mathf.Sin (-_angles.xRad);

	}
}
