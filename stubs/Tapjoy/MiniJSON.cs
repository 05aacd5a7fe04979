// Plain stand-in for the Tapjoy Unity SDK's TapjoyUnity.MiniJSON namespace: no network.
// TapJoyGame imports the namespace but uses nothing from it, so it only has to exist.

namespace TapjoyUnity.MiniJSON
{
    internal static class NamespaceMarker
    {
    }
}
