// Plain stand-in for the QBC purchase-verification client's QBCIap (a receipt to check): no network.

namespace QBC
{
    public class QBCIap
    {
        public string SKU { get; set; }

        public string Signature { get; set; }

        public string Data { get; set; }

        public bool Valid { get; set; }
    }
}
