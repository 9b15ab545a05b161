// Stand-in for UnityEngine.QueryTriggerInteraction (Unity engine): whether a physics query sees trigger colliders.
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore }
}
