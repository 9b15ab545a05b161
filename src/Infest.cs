using UnityEngine;

public partial class Infest : OnHitBuffModule
{
}
