/*
 * Builds an inactive GameObject from an ObjectAssemblyInfo. If a prefab is set, it is simply
 * instantiated. Otherwise an empty object gets a kinematic, gravity-free Rigidbody, then a
 * component for each part the info reports as present, each created from that part's Type and
 * initialised with its stats: spawner, target, one child per attacker, movement, AI, base and
 * finally the visual model. Every result is parked at the local origin of the cached GlassCase
 * object and deactivated, so the caller must activate it.
 */
using UnityEngine;
public class Assembler {

    /// <summary>
    /// Found by name on the first call and reused afterwards; a scene object named GlassCase must
    /// exist by then, because every path ends by parenting to it.
    /// </summary>
    static GameObject GlassCase;
    public static GameObject Assemble(ObjectAssemblyInfo myObject) {
        if (GlassCase == null) {
            GlassCase = GameObject.Find("GlassCase");
        }

        GameObject newChild = null;

        if (myObject.MyPrefab != null) {
            // A configured prefab is cloned as is; none of the component steps below run for it.
            newChild = Object.Instantiate(myObject.MyPrefab);
        } else {
            newChild = new GameObject(myObject.ObjectId);
            newChild.layer = 9;

            Rigidbody rb = newChild.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;

            if (myObject.MySpawner != null) {
                // The info's Type must implement ISpawner, because the as cast otherwise yields
                // null.
                ISpawner spawner = newChild.AddComponent(myObject.MySpawner.SpawnerScript) as ISpawner;
                if (myObject.MySpawner.UnitToSpawn != null) {
                    // The unit to spawn is built first by a recursive call, from the
                    // ObjectAssemblyInfo on its ObjectAssemblyObject component, and is left
                    // inactive under GlassCase. The spawner receives that built object.
                    GameObject toSpawnObject = Assemble(myObject.MySpawner.UnitToSpawn.GetComponent<ObjectAssemblyObject>().Info);
                    spawner.Init(myObject.MySpawner.Stats, toSpawnObject);
                }
            }

            ITarget myTarget = null;
            if (myObject.MyTarget != null) {
                myTarget = newChild.AddComponent(myObject.MyTarget.TargetScript) as ITarget;
                myTarget.Init(myObject.MyTarget.Stats, myObject.MyObjectType, myObject.ObjectId);
            }

            if (myObject.MyAttackers != null) {
                GameObject myGun;
                // Counts only accepted attackers, so the names have no gaps: entries [valid, null,
                // valid] give gun0 and gun1.
                int i = 0;
                foreach (AttackAssemblyInfo attacker in myObject.MyAttackers) {
                    if (attacker != null && attacker.AttackScript != null) {
                        myGun = new GameObject("gun" + i);
                        myGun.layer = 2;
                        IAttacker myAttacker = myGun.AddComponent(attacker.AttackScript) as IAttacker;
                        myAttacker.Init(attacker.Stats);
                        // Position and scale are set after parenting, so each gun sits at the
                        // unit's origin at unit scale.
                        myGun.transform.parent = newChild.transform;
                        myGun.transform.localPosition = Vector3.zero;
                        myGun.transform.localScale = Vector3.one;
                        i++;
                    }
                }
            }

            if (myObject.MyMovement != null) {
                IMovement myMovement = newChild.AddComponent(myObject.MyMovement.MovementScript) as IMovement;
                myMovement.Init(myObject.MyMovement.Stats);
            }

            if (myObject.MyAI != null) {
                // The AI component is added without any Init call.
                IUnitAI myAI = newChild.AddComponent(myObject.MyAI.AIScript) as IUnitAI;
            }

            if (myObject.MyBase != null) {
                IBaseControl myBase = newChild.AddComponent(myObject.MyBase.BaseScript) as IBaseControl;
                myBase.Init(myObject.MyBase.Stats, myObject.MyObjectType, myObject.ObjectId);
            }

            if (myObject.MyUnitVisual != null) {
                try
                {
                    GameObject toAddInHerarhy;
                    // VisualObject is a Resources path. Without one, a cylinder scaled by 50 with
                    // its collider removed stands in and an error is logged.
                    if (myObject.MyUnitVisual.Stats != null && !string.IsNullOrEmpty(myObject.MyUnitVisual.Stats.VisualObject))
                    {
                        toAddInHerarhy = Object.Instantiate(Resources.Load(myObject.MyUnitVisual.Stats.VisualObject)) as GameObject;
                    }
                    else
                    {
                        toAddInHerarhy = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                        GameObject.Destroy(toAddInHerarhy.GetComponent<Collider>());
                        toAddInHerarhy.transform.localScale = Vector3.one * 50;
                        Debug.LogError(" Object with no model. id: " + myObject.ObjectId);
                    }
                    toAddInHerarhy.transform.SetParent(newChild.transform);
                    toAddInHerarhy.transform.localPosition = Vector3.zero;
                    toAddInHerarhy.transform.localRotation = Quaternion.identity;
                    // Searches the loaded model and its children; the model must carry an
                    // IUnitVisual, or the next call throws into the catch.
                    IUnitVisual myUnitVisual = toAddInHerarhy.GetComponentInChildren<IUnitVisual>();
                    myUnitVisual.Init(myObject.MyUnitVisual.Stats);
                }
                catch
                {
                    // Any failure while loading, placing or initialising the model is only logged,
                    // and the unit is still returned.
                    Debug.LogError("error in model creation. id: "+ myObject.ObjectId + " Original string: " + (myObject.MyUnitVisual.Stats == null ? null : myObject.MyUnitVisual.Stats.VisualObject));

                }
            } else {
                Debug.LogError(" Object with no model. id: " + myObject.ObjectId);
            }

        }

        newChild.transform.SetParent(GlassCase.transform);
        newChild.transform.localPosition = Vector3.zero;
        newChild.transform.localRotation = Quaternion.identity;
        newChild.SetActive(false);
        return newChild;
    }

}
