/// <summary>
/// Abstract on-hit module base that adds nothing beyond OnHitModule.
/// </summary>
public abstract class KnockBackOnHit : OnHitModule
{
    public KnockBackOnHit()
    {
    }
}
