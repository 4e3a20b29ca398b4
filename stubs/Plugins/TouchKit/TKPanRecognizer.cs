// Stand-in of TouchKit: the pan (drag) recognizer, with its events; no touch ever raises them on this device.
using System;

public class TKPanRecognizer : TKAbstractGestureRecognizer
{
    /// <summary>Raised while the touch has moved at least minPanDistance.</summary>
    public event Action<TKPanRecognizer> gestureRecognizedEvent;

    /// <summary>Raised when the touches of the gesture end.</summary>
    public event Action<TKPanRecognizer> touchEndedEvent;

    /// <summary>How far (in cm) a touch must move before the pan is recognised.</summary>
    private readonly float _minimumDistance;

    public TKPanRecognizer(float minPanDistance = 0.5f)
    {
        _minimumDistance = minPanDistance;
    }
}
