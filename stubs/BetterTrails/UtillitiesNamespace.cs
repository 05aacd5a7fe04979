// Plain stand-in for Pigeon Coop Toolkit: the namespace PigeonCoopToolkit.Utillities (sic), which a script imports without
// using anything from it; this only makes the namespace exist.
namespace PigeonCoopToolkit.Utillities
{
    internal static class NamespaceMarker
    {
    }
}
