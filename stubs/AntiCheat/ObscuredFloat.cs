// Plain stand-in for Anti-Cheat Toolkit (Code Stage): ObscuredFloat, a float that behaves exactly as the plain value (nothing is encrypted).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat : IFormattable
    {
        private float hiddenValue;

        private ObscuredFloat(float value)
        {
            hiddenValue = value;
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.hiddenValue;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static ObscuredFloat operator ++(ObscuredFloat input)
        {
            return new ObscuredFloat(input.hiddenValue + 1f);
        }

        public static ObscuredFloat operator --(ObscuredFloat input)
        {
            return new ObscuredFloat(input.hiddenValue - 1f);
        }

        public bool Equals(ObscuredFloat obj)
        {
            return hiddenValue.Equals(obj.hiddenValue);
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredFloat)
            {
                return hiddenValue.Equals(((ObscuredFloat)obj).hiddenValue);
            }
            if (obj is float)
            {
                return hiddenValue.Equals((float)obj);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return hiddenValue.GetHashCode();
        }

        public override string ToString()
        {
            return hiddenValue.ToString();
        }

        public string ToString(string format)
        {
            return hiddenValue.ToString(format);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return hiddenValue.ToString(format, provider);
        }
    }
}
