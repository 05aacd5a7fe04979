// Plain stand-in for Stan's Assets' BillingResult (Google Play billing answer): no network.

public class BillingResult
{
    public BillingResult(bool isSuccess, int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.isSuccess = isSuccess;
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get; private set; }

    public int response { get; private set; }

    public string message { get; private set; }

    public GooglePurchaseTemplate purchase { get; private set; }
}
