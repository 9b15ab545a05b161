/*
 * Holds one Gauss charge setting for each element type.
 */
using UnityEngine;

public class PlasmaModelData : ModelData
{
	public GaussTowerCharge noneCharge;
	public GaussTowerCharge fireCharge;
	public GaussTowerCharge waterCharge;
	public GaussTowerCharge airCharge;
	public GaussTowerCharge earthCharge;
}
