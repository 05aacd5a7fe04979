// Plain stand-in for Stan's Assets' GooglePlayConnectionResult and GP_ConnectionResultCode: no network.

public enum GP_ConnectionResultCode
{
    SUCCESS = 0,
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;

    public GooglePlayConnectionResult(GP_ConnectionResultCode code)
    {
        this.code = code;
    }
}
