// Plain stand-in for Pigeon Coop Toolkit: Better Trails: Trail, the plain trail renderer.
namespace PigeonCoopToolkit.Effects.Trails
{
    public class Trail : TrailRenderer_Base
    {
    }
}
