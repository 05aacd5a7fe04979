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
    }
}
