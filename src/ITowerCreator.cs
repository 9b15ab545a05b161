/// <summary>
/// Builds the tower picked in the tower creator view.
/// </summary>
public interface ITowerCreator
{
    void OnTowerViewClick(string towerId);
}
