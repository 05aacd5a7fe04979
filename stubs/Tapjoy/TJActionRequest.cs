// Plain stand-in for the Tapjoy Unity SDK's TJActionRequest (a purchase or reward request to acknowledge): no network.

namespace TapjoyUnity
{
    public class TJActionRequest
    {
        public void Completed()
        {
        }
    }
}
