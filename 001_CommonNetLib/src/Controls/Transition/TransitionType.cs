/*
 * Lists the transition kinds; members carry implicit values from None = 0 through SpinAndFade =
 * 13, so their order fixes each number.
 */
namespace CommonNetLib.Controls.Transition
{
    /// <summary>
    /// Define the different transitions.
    /// </summary>
    public enum TransitionType
    {
        None,
        Fade,
        Slide,
        SlideRight,
        SlideLeft,
        SlideAndFade,
        SlideToLeft,
        SlideToRight,
        Grow,
        GrowAndFade,
        Flip,
        FlipAndFade,
        Spin,
        SpinAndFade
    }
}
