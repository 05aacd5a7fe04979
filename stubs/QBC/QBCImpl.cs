// Plain stand-in for the QBC purchase-verification client's QBCImpl (the protocol's XOR encoding): no network.
using System.Text;

namespace QBC
{
    public static class QBCImpl
    {
        /// <summary>XORs each character of text with the matching character of key (repeated).</summary>
        public static string XORdecrypt(string text, string key)
        {
            return Xor(text, key);
        }

        // XOR is its own inverse: the service encodes its answer with the same operation.
        internal static string XORencrypt(string text, string key)
        {
            return Xor(text, key);
        }

        private static string Xor(string text, string key)
        {
            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                result.Append((char)(text[i] ^ key[i % key.Length]));
            }
            return result.ToString();
        }
    }
}
