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

        public override string ToString()
        {
            return hiddenValue.ToString();
        }
    }
}
