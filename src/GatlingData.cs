/*
 * Inspector-set model data: bullet cases, avatar, explosions, attack trigger name, look point.
 */
using UnityEngine;

public class GatlingData : ModelData 
{
    public GameObject originBulletCaseLeft;
    public GameObject originBulletCaseRight;
    public Avatar MyAvatar;
	public GameObject[] originExplosion;
	public string AttackTrigger;
	public Transform LookPoint;
}
