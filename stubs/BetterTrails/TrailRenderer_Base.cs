// Plain stand-in for Pigeon Coop Toolkit: Better Trails: TrailRenderer_Base, a trail that keeps whether it emits; draws nothing.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailRenderer_Base : MonoBehaviour
    {
        public bool Emit = true;

        // Clears the trail and sets whether it emits.
        public void ClearSystem(bool emitState)
        {
            Emit = emitState;
        }
    }
}
