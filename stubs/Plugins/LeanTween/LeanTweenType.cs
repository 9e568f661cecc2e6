// Stand-in for the LeanTween plug-in: the easing types the game passes to setEase.
public enum LeanTweenType
{
    linear,
    easeLinear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeOutSine,
    easeOutBack
}
