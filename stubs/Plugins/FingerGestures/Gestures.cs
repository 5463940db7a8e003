// Stand-in for the FingerGestures input library: the gestures and finger events its recognizers
// and detectors report (raised by FingerGestures from the engine's finger).
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
    public List<FingerGestures.Finger> Fingers = new List<FingerGestures.Finger>();
    public Vector2 StartPosition { get; set; }
    public Vector2 Position { get; set; }
    public GestureRecognizer Recognizer { get; internal set; }
}

public class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; set; }
}

public class TapGesture : Gesture
{
}

public class DragGesture : ContinuousGesture
{
    /// <summary>Movement since the last update, in pixels.</summary>
    public Vector2 DeltaMove { get; set; }
}

public class PinchGesture : ContinuousGesture
{
    /// <summary>Change of the gap between the two fingers since the last update, in pixels.</summary>
    public float Delta { get; set; }
}

public class FingerEvent
{
    public FingerGestures.Finger Finger { get; set; }
    public Vector2 Position { get; set; }
}

public class FingerDownEvent : FingerEvent
{
}
