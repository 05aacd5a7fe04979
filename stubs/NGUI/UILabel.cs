// Plain stand-in for NGUI (Tasharen Entertainment): UILabel, a widget holding a text.
public class UILabel : UIWidget
{
    private string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
