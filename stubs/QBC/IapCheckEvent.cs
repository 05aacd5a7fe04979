// Plain stand-in for the QBC purchase-verification client's IapCheckEvent and IapCheckError: no network.

namespace QBC
{
    /// <summary>The answer to API.CheckSKU: ErrorInfo, or Answer (a QBCIap as JSON, XOR-encoded).</summary>
    public class IapCheckEvent
    {
        public IapCheckEvent(string answer)
        {
            Answer = answer;
        }

        public string Answer { get; private set; }

        public IapCheckError ErrorInfo { get; }
    }

    public class IapCheckError
    {
        public string ErrorMessage { get; }
    }
}
