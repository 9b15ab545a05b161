// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; the engine calls its life-cycle methods by name.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        // Life-cycle state kept by StandIn.Engine.
        internal bool awoken, started, on;

        internal override Object NameHolder() => owner;

        // Only Behaviours can be switched off.
        internal virtual bool isEnabled => true;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public void BroadcastMessage(string methodName) => owner.BroadcastMessage(methodName);
    }
}
