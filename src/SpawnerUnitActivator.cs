/*
 * Lets units attack once they enter this trigger, and on exit shields units flagged IsExitMove.
 */
using UnityEngine;

public class SpawnerUnitActivator : MonoBehaviour {
	
	public void OnTriggerEnter(Collider other)
	{
		Activate(other, false);
	}

	public void OnTriggerExit(Collider other)
	{
		Activate(other, true);
	}

	private void Activate(Collider other, bool isExit)
	{
		if (other != null)
		{
			var baseControl = other.GetComponent<IBaseControl>();
			if (baseControl != null)
			{
				var unit = baseControl as UnitBase;
				if (unit != null)
				{
					if (baseControl.myTarget == null)
					{
						return;
					}
					// Units without a target are ignored. When an IsExitMove unit exits, it gets
					// an Immortality buff and loses the ability to attack, but only if the buff
					// was created. Any other enter or exit lets the unit attack.
					if (isExit && unit.IsExitMove)
					{
						AddShield(unit);
					}
					else
					{
						baseControl.myTarget.EnabledToAttack = true;
					}
				}
			}
		}
		else
		{
			Debug.LogError("(other == null)");
		}
	}

	private void AddShield(UnitBase unit)
	{
		var buff =  Buff.AddBuff(unit.myTarget, null, GetType(), 100, 1, BuffTag.Immortality);
		if (buff != null)
		{
			unit.myTarget.EnabledToAttack = false;
		}
	}
}
