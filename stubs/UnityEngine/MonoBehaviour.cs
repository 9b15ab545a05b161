// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of the game's scripts; runs coroutines in the frame loop.
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield; Unity refuses it on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, routine, false);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine, false);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null, true);
    }
}
