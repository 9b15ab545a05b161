/// <summary>
/// What the modules and views read and change on an attacker.
/// </summary>
public interface IAttackerInfo
{
    float AOERange { get; }
    float AttackDelay { get; }
    float AttackSpeed { get; set; }
    float Damage { get; set; }
    float MaxRange { get; }

    bool Attack(ITarget target);
}
