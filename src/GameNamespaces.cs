namespace Landfall.TABG.UI
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Landfall.TABG.Inventory
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Landfall.TABG.Client
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Landfall.TABG.Gameplay
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Landfall.TABG.AuntyCheaty
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Landfall.Gameplay.UI
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Landfall.Modding
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Landfall.AssetManagement
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace LorveRia.Dev.GameFramework
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace TABGCommon.DataConvert
{
    internal static class NamespacePlaceholder
    {
    }
}
