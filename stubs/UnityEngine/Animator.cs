// Stand-in for UnityEngine.Animator and UnityEngine.Avatar (Unity engine): records the state played; nothing moves.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public Avatar avatar { get; set; }
        public string playedState { get; private set; }

        public void Play(string stateName) { playedState = stateName; }
        public void SetTrigger(string name) { }
    }

    public class Avatar : Object { }
}
