/*
 * Abstract additional-attack module kind adding no members beyond its base.
 */
using UnityEngine;

public abstract class SplitShot : AddAttacksModule
{
}
