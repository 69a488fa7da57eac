/*
 * Base MonoBehaviour with an empty virtual UpdateInfo hook that subclasses override; calling it on
 * this base does nothing.
 */
using UnityEngine;

public class ContentPanelController : MonoBehaviour
{
	public virtual void UpdateInfo()
	{
	}
}
