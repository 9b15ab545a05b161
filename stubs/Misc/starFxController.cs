// Stand-in for starFxController (Star FX UI asset): the end-screen star animation; nothing is drawn, so it holds the star count.
using UnityEngine;

public class starFxController : MonoBehaviour
{
    /// <summary>
    /// How many stars the animation lights.
    /// </summary>
    public int ea;

    /// <summary>
    /// Restarts the animation from no star lit; with nothing drawn there is no state to clear.
    /// </summary>
    public void Reset()
    {
    }
}
