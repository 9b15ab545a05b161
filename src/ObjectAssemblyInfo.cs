using UnityEngine;
using System;

[Serializable]
public class ObjectAssemblyInfo : ICloneable {

	public ObjectType MyObjectType;
	public string ObjectId;
	[SerializeField]
	private AIAssemblyInfo MyAIs;
	[SerializeField]
	private AttackAssemblyInfo[] MyAttackersS;
	[SerializeField]
	private BaseAssemblyInfo MyBaseS;
	[SerializeField]
	private MovementAssemblyInfo MyMovementS;
	public GameObject MyPrefab;
	[SerializeField]
	private SpawnerAssemblyInfo MySpawnerS;
	[SerializeField]
	private TargetAssemblyInfo MyTargetS;
	[SerializeField]
	private UnitVisualScriptInfo MyUnitVisualS;


	public ObjectAssemblyInfo() {

	}


	private ObjectAssemblyInfo(ObjectType MyObjectType , string ObjectId ,AIAssemblyInfo MyAIs ,AttackAssemblyInfo[] MyAttackersS ,BaseAssemblyInfo MyBaseS , MovementAssemblyInfo MyMovementS , SpawnerAssemblyInfo MySpawnerS , TargetAssemblyInfo MyTargetS , UnitVisualScriptInfo MyUnitVisualS) {

		this.MyObjectType = MyObjectType;
		this.ObjectId = ObjectId;
		this.MyAIs = MyAIs;
		this.MyAttackersS = MyAttackersS;
		this.MyBaseS = MyBaseS;
		this.MyMovementS = MyMovementS;
		this.MySpawnerS = MySpawnerS;
		this.MyTargetS = MyTargetS;
		this.MyUnitVisualS = MyUnitVisualS;
	}


	public AIAssemblyInfo MyAI { get { if ( MyAIs == null || MyAIs.AIScript == null) {
				return null ;
			}
			return MyAIs; } set { MyAIs = value; } }
	public AttackAssemblyInfo[] MyAttackers { get { if (MyAttackersS == null || MyAttackersS.Length <= 0) {
				return null ;
			}
			return MyAttackersS; } set { MyAttackersS = value; } }
	public BaseAssemblyInfo MyBase { get { if (MyBaseS == null || MyBaseS.BaseScript == null) {
				return null ;
			}
			return MyBaseS; } set { MyBaseS = value; } }
	public MovementAssemblyInfo MyMovement { get { if (MyMovementS == null || MyMovementS.MovementScript == null) {
				return null ;
			}
			return MyMovementS; } set { MyMovementS = value; } }
	public SpawnerAssemblyInfo MySpawner { get { if (MySpawnerS == null || MySpawnerS.SpawnerScript == null) {
				return null ;
			}
			return MySpawnerS; } set { MySpawnerS = value; } }
	public TargetAssemblyInfo MyTarget { get { if (MyTargetS == null || MyTargetS.TargetScript == null) {
				return null ;
			}
			return MyTargetS; } set { MyTargetS = value; } }
	public UnitVisualScriptInfo MyUnitVisual { get { if (MyUnitVisualS == null || MyUnitVisualS.UnitVisualScript== null) {
				return null ;
			}
			return MyUnitVisualS; } set { MyUnitVisualS = value; } }




	public object Clone()
	{
		return new ObjectAssemblyInfo (MyObjectType ,  ObjectId , MyAI ,  CloneAttackers() , MyBase == null ? null : MyBaseS.Clone() as BaseAssemblyInfo , MyMovement == null ? null : MyMovementS.Clone() as MovementAssemblyInfo , MySpawner == null ? null : MySpawnerS.Clone() as SpawnerAssemblyInfo , MyTarget == null ? null : MyTargetS.Clone() as TargetAssemblyInfo , MyUnitVisualS) { MyPrefab = MyPrefab };
	}

	AttackAssemblyInfo[] CloneAttackers()
	{
		if (MyAttackersS == null||MyAttackersS.Length==0) {
			return null;
		}
		AttackAssemblyInfo[] listToreturn = new AttackAssemblyInfo[MyAttackersS.Length];

		for (int i = 0 ; i < MyAttackersS.Length ; i++ ) {
			listToreturn[i] = MyAttackersS[i].Clone() as AttackAssemblyInfo;
		}
		return listToreturn;
	}
}
