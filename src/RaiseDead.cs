using UnityEngine;
public partial class RaiseDead : OnKillModule
{
}
