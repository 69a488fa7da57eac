using UnityEngine;

public class EngineerController : ManController
{
	/// <summary>
	/// Spawn y differs from the generic worker spawn of (24, 18).
	/// </summary>
	public Vector2 engineerSpawnPos = new Vector2(24,16f); // инженер появляется на двери
}
