/*
 * After the base movement, a repairer at iso (0,0) with no path is checked. It is removed if it is
 * not listed as inside. Otherwise it is placed at its attached machine's spot, or removed if none
 * of its machines is inside.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepairerController : ManController
{
	public RepairerController()
	{
	}

	override protected void Update()
	{
		base.Update();
		if(ManState.curIsoPos == Vector2.zero && path.Count == 0)
		{
			if(!Singleton.Instance.workshopState.workersInsideList.Exists(x => x.SceneObjectId == ManState.SceneObjectId))
			{
				DestroyErrorRepairer();
			}
			else
			{
				List<MachineState> attachedList = ManState.FindAttachedMachine();
				bool findedMachine = false;
				foreach(MachineState machineState in attachedList)
				{
					// If several attached machines are inside, the last one in the list decides
					// the position.
					if(Singleton.Instance.workshopState.machinesInsideList.Exists(x => x.SceneObjectId == machineState.SceneObjectId))
					{
							SetPositionIso(machineState.GetEmplPos(ManState.manType));
							findedMachine = true;
					}
				}
				if(!findedMachine)
				{
					DestroyErrorRepairer();
				}
			}

		}
	}

	protected void DestroyErrorRepairer()
	{
		ManState.inTransit = false;
		Singleton.Instance.gameManager.DestroyGOScene(this.gameObject);
	}

}
