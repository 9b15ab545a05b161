/// <summary>
/// Result sent with "Game_Result".
/// </summary>
public enum GameResultEnum
{
    WIN
}
