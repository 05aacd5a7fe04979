// Plain stand-in for Master Audio (Dark Tonic): the namespace DarkTonic.MasterAudio, which some scripts import; the classes
// they use are in the global namespace, so this only makes the namespace exist.
namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker
    {
    }
}
