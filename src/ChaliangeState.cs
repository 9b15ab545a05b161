/// <summary>
/// Challenge of a mission: None when it has none, Complite once completed, else NonComplite.
/// </summary>
public enum ChaliangeState
{
    None,
    NonComplite,
    Complite
}
