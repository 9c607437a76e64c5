// Stand-in for LeanTween's LeanTweenType (the asset-store tweening package can't be had here).
public enum LeanTweenType
{
    linear,
    easeInSine,
    easeOutSine,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeInExpo,
    easeOutExpo,
    easeInCirc,
    easeInBack,
    easeOutBack,
    pingPong
}
