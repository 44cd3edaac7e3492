// Stand-in for outside namespaces the game imports but takes no type from: one empty placeholder type each.
namespace PlayFab
{
    internal static class LibsPlaceholder
    {
    }
}

namespace PlayFab.ClientModels
{
    internal static class LibsPlaceholder
    {
    }
}

namespace Photon
{
    internal static class LibsPlaceholder
    {
    }
}

namespace MarchingBytes
{
    internal static class LibsPlaceholder
    {
    }
}

namespace EasyRoads3Dv3
{
    internal static class LibsPlaceholder
    {
    }
}

namespace VacuumShaders.TerrainToMesh
{
    internal static class LibsPlaceholder
    {
    }
}

namespace FluffyUnderware.DevTools.Extensions
{
    internal static class LibsPlaceholder
    {
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    internal static class LibsPlaceholder
    {
    }
}
