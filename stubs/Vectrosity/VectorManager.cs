// Plain stand-in for Vectrosity (Starscene Software): VectorManager, keeping its setting.
namespace Vectrosity
{
    public static class VectorManager
    {
        public static bool useDraw3D { get; set; }
    }
}
