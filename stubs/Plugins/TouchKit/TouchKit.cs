// Stand-in of TouchKit (the enums are in src/TouchKit.cs): keeps the global gesture recognizers; this device reports no touches, so none is ever recognised.
using System.Collections.Generic;

/// <summary>
/// Holds the recognizers that watch every touch on the screen.
/// </summary>
public static class TouchKit
{
    private static readonly List<TKAbstractGestureRecognizer> _gestureRecognizers = new List<TKAbstractGestureRecognizer>();

    /// <summary>The recognizers added and not removed.</summary>
    public static IList<TKAbstractGestureRecognizer> gestureRecognizers {
        get { return _gestureRecognizers.AsReadOnly(); }
    }

    public static void addGlobalGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (!_gestureRecognizers.Contains(recognizer)) {
            _gestureRecognizers.Add(recognizer);
        }
    }

    public static void removeGlobalGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (_gestureRecognizers.Remove(recognizer)) {
            recognizer.state = TKGestureRecognizerState.Possible;
        }
    }
}
