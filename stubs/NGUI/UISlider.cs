// Plain stand-in for NGUI (Tasharen Entertainment): UISlider, a progress bar the user can set.
public class UISlider : UIProgressBar
{
}
