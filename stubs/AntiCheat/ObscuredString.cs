// Plain stand-in for Anti-Cheat Toolkit (Code Stage): ObscuredString, a string that behaves exactly as the plain text (nothing is encrypted).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredString
    {
        private string hiddenValue;

        private ObscuredString(string value)
        {
            hiddenValue = value;
        }

        public static implicit operator string(ObscuredString value)
        {
            return value.hiddenValue;
        }

        public static implicit operator ObscuredString(string value)
        {
            return new ObscuredString(value);
        }

        public bool Equals(ObscuredString obj)
        {
            return string.Equals(hiddenValue, obj.hiddenValue);
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredString)
            {
                return string.Equals(hiddenValue, ((ObscuredString)obj).hiddenValue);
            }
            if (obj is string)
            {
                return string.Equals(hiddenValue, (string)obj);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return hiddenValue == null ? 0 : hiddenValue.GetHashCode();
        }

        public override string ToString()
        {
            return hiddenValue;
        }
    }
}
