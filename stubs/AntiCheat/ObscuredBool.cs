// Plain stand-in for Anti-Cheat Toolkit (Code Stage): ObscuredBool, a bool that behaves exactly as the plain value (nothing is encrypted).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        private bool hiddenValue;

        private ObscuredBool(bool value)
        {
            hiddenValue = value;
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.hiddenValue;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public bool Equals(ObscuredBool obj)
        {
            return hiddenValue == obj.hiddenValue;
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredBool)
            {
                return hiddenValue == ((ObscuredBool)obj).hiddenValue;
            }
            if (obj is bool)
            {
                return hiddenValue == (bool)obj;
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
    }
}
