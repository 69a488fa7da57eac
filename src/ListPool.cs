using UnityEngine.Events;
using System.Collections.Generic;

//for 4.6 we use our own internal pool implementation, for 5.x we will move to CollectionPool<>
//the obsolete message print to the user would be confusing
#pragma warning disable 618
internal static class ListPool<T>
{
	// Object pool to avoid allocations.
	private static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

	/// <summary>
	/// Release the list when done. Later Get calls reuse it, so it must not be used after release.
	/// </summary>
	public static List<T> Get()
	{
		return s_ListPool.Get();
	}

	public static void Release(List<T> toRelease)
	{
		s_ListPool.Release(toRelease);
	}
}
#pragma warning restore 618
