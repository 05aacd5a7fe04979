// Plain stand-in for Anti-Cheat Toolkit (Code Stage): ObscuredVector3, a Vector3 that behaves exactly as the plain value (nothing is encrypted).
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredVector3
    {
        private float hiddenX;
        private float hiddenY;
        private float hiddenZ;

        private ObscuredVector3(Vector3 value)
        {
            hiddenX = value.x;
            hiddenY = value.y;
            hiddenZ = value.z;
        }

        public float y
        {
            get { return hiddenY; }
            set { hiddenY = value; }
        }

        public static implicit operator ObscuredVector3(Vector3 value)
        {
            return new ObscuredVector3(value);
        }

        public static Vector3 operator *(ObscuredVector3 a, float d)
        {
            return new Vector3(a.hiddenX * d, a.hiddenY * d, a.hiddenZ * d);
        }
    }
}
