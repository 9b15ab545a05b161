/*
 * Module asset type that adds no members to ModulePrototype and can be made from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EmptyModule",
    menuName = "Mode/EmptyModule",
    order = +1)]
public class EmptyModule : ModulePrototype
{

}
