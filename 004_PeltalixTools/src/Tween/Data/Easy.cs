/*
 * Names the easing curves a tween can follow. The values are implicit, from 0 for Linear up to 31
 * for EasePingPong, so inserting a member renumbers every later one wherever those numbers were
 * stored.
 */
namespace Peltalix.Tools.Tween.Data
{
    /// <summary>
    /// Easing curves, in the order EasyLogic handles them.
    /// </summary>
    public enum Easy
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart,
        EaseInQuint,
        EaseOutQuint,
        EaseInOutQuint,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInExpo,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInCirc,
        EaseOutCirc,
        EaseInOutCirc,
        EaseInBack,
        EaseOutBack,
        EaseInOutBack,
        EaseInElastic,
        EaseOutElastic,
        EaseInOutElastic,
        EaseInBounce,
        EaseOutBounce,
        EaseInOutBounce,
        EasePingPong
    }
}
