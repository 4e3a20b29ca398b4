// Stand-in of TouchKit: the base of every gesture recognizer.
/// <summary>
/// A gesture recognizer and its state; it starts as Possible and, with no touches on this device,
/// stays so.
/// </summary>
public abstract class TKAbstractGestureRecognizer
{
    public TKGestureRecognizerState state = TKGestureRecognizerState.Possible;
}
