/*
 * Component holding one assembly description that Assembler reads from spawner units.
 */
using UnityEngine;

public class ObjectAssemblyObject : MonoBehaviour {

	public ObjectAssemblyInfo Info;

	public void AddObject()
	{
		NGUITools.AddChild(gameObject, Resources.Load("ObjectASM") as GameObject);
	}
}
