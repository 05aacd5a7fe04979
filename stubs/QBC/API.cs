// Plain stand-in for the QBC purchase-verification client's API (receipt check): no network.
// CheckSKU answers on a later frame with an IapCheckEvent; Valid is false unless a test set it.
using Newtonsoft.Json;
using UnityEngine;

namespace QBC
{
    public static class API
    {
        // The key the protocol encodes its answers with.
        private const string AnswerKey = "nqcheck";

        private static bool valid;

        static API()
        {
            Engine.OnReset += () => valid = false;
        }

        /// <summary>Test-only: the validity the service answers; Engine.Reset puts it back to false.</summary>
        public static void SetValidForTest(bool isValid)
        {
            valid = isValid;
        }

        public static void CheckSKU(QBCIap iap)
        {
            var answer = new QBCIap { SKU = iap.SKU, Signature = iap.Signature, Data = iap.Data, Valid = valid };
            string encoded = QBCImpl.XORencrypt(JsonConvert.SerializeObject(answer), AnswerKey);
            Engine.Later(() => QBCEvents.instance.Raise(new IapCheckEvent(encoded)));
        }
    }
}
