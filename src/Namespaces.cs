// Namespaces that game files import with nothing used from them.
namespace MeshExtension
{
}

namespace MyAssetTad
{
}

namespace RewardLogics
{
}

namespace Extensions
{
}
