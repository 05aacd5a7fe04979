// Plain stand-in for Anti-Cheat Toolkit (Code Stage): ObscuredInt, an int that behaves exactly as the plain value (nothing is encrypted).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IFormattable
    {
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            hiddenValue = value;
        }

        // The only implicit conversion to an integral type, so a switch on an ObscuredInt compiles.
        public static implicit operator int(ObscuredInt value)
        {
            return value.hiddenValue;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input.hiddenValue + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input.hiddenValue - 1);
        }

        // Compares the values; an int argument binds here through the implicit conversion.
        public bool Equals(ObscuredInt obj)
        {
            return hiddenValue == obj.hiddenValue;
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
