// Stand-in for the namespaces of Supyrb Signals and DamageNumbersPro (third-party assets): src imports them and uses nothing from them, so each holds one placeholder type.
namespace Supyrb
{
    internal static class Placeholder
    {
    }
}

namespace DamageNumbersPro
{
    internal static class Placeholder
    {
    }
}
