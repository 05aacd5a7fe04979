// Plain stand-in for TeamUtility InputManager: the namespace TeamUtility.IO, which a script imports without using anything
// from it; this only makes the namespace exist.
namespace TeamUtility.IO
{
    internal static class NamespaceMarker
    {
    }
}
