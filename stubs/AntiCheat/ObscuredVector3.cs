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

        public float x
        {
            get { return hiddenX; }
            set { hiddenX = value; }
        }

        public float y
        {
            get { return hiddenY; }
            set { hiddenY = value; }
        }

        public float z
        {
            get { return hiddenZ; }
            set { hiddenZ = value; }
        }

        public static implicit operator Vector3(ObscuredVector3 value)
        {
            return new Vector3(value.hiddenX, value.hiddenY, value.hiddenZ);
        }

        public static implicit operator ObscuredVector3(Vector3 value)
        {
            return new ObscuredVector3(value);
        }

        public static Vector3 operator *(ObscuredVector3 a, float d)
        {
            return new Vector3(a.hiddenX * d, a.hiddenY * d, a.hiddenZ * d);
        }

        public bool Equals(ObscuredVector3 obj)
        {
            return hiddenX.Equals(obj.hiddenX) && hiddenY.Equals(obj.hiddenY) && hiddenZ.Equals(obj.hiddenZ);
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredVector3)
            {
                return Equals((ObscuredVector3)obj);
            }
            if (obj is Vector3)
            {
                return Equals((ObscuredVector3)(Vector3)obj);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return hiddenX.GetHashCode() ^ (hiddenY.GetHashCode() << 2) ^ (hiddenZ.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return ((Vector3)this).ToString();
        }
    }
}
