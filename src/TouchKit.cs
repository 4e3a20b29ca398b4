/*
 * Gesture recognizer states and a flags enum of swipe directions.
 */
using System;


/// <summary>
/// recognizer states
/// </summary>
public enum TKGestureRecognizerState
{
	Possible,
	Began,
	FailedOrEnded,
	RecognizedAndStillRecognizing,
	Recognized
}


[Flags]
public enum TKSwipeDirection
{
	Left = 1 << 0,
	Right = 1 << 1,
	Up = 1 << 2,
	Down = 1 << 4,
	Horizontal = Left | Right,
	Vertical = Up | Down,
	/// <summary>
	/// Down skips bit 3, so All is 1 + 2 + 4 + 16 = 23.
	/// </summary>
	All = Left | Right | Up | Down
}
