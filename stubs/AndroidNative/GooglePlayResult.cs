// Plain stand-in for Stan's Assets' Play Games results (GooglePlayResult, GP_GamesResult, GP_SpanshotLoadResult): no network.

public class GooglePlayResult
{
    public GooglePlayResult(bool isSuccess, string message)
    {
        this.isSuccess = isSuccess;
        this.message = message;
    }

    public bool isSuccess { get; private set; }

    public string message { get; private set; }
}

public class GP_GamesResult : GooglePlayResult
{
    public GP_GamesResult(bool isSuccess, string message) : base(isSuccess, message)
    {
    }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(bool isSuccess, string message, GP_Snapshot snapshot) : base(isSuccess, message)
    {
        Snapshot = snapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }
}
