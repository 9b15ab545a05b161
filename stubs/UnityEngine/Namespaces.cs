// Stand-in for the namespaces UnityEngine.UI and UnityEngine.Serialization (Unity engine): src imports them and uses nothing from them.
namespace UnityEngine.Serialization
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.UI
{
    internal static class Placeholder
    {
    }
}
