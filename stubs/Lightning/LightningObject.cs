// Plain stand-in for the Lightning bolt effect asset: LightningObject keeps the target it strikes; draws nothing.
using UnityEngine;

namespace Lightning
{
    public class LightningObject : MonoBehaviour
    {
        public Transform Target;
    }
}
