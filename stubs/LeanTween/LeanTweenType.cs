// Plain stand-in for LeanTween (Dented Pixel): the ease and loop kinds the scripts name.
public enum LeanTweenType
{
    linear,
    easeInSine,
    easeInOutCubic,
    easeInQuint,
    easeOutQuint,
    pingPong
}
