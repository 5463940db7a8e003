// Stand-in for the FingerGestures input library: gesture recognizers and the finger-down
// detector. They keep their settings and a pool of gestures (MaxSimultaneousGestures of them),
// which FingerGestures fills and raises when it sees the engine's finger tap or drag.
using System.Collections.Generic;
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
    /// <summary>Also send each gesture as an engine message to this object.</summary>
    public bool UseSendMessage = true;
    public int MaxSimultaneousGestures = 1;

    void Awake()
    {
        ReInitGestures();
    }

    /// <summary>Rebuilds the gesture pool after MaxSimultaneousGestures changed.</summary>
    public abstract void ReInitGestures();
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture, new()
{
    List<T> m_gestures = new List<T>();

    public List<T> Gestures { get { return m_gestures; } }

    public override void ReInitGestures()
    {
        m_gestures.Clear();
        for (int i = 0; i < MaxSimultaneousGestures; i++)
        {
            T gesture = new T();
            gesture.Recognizer = this;
            m_gestures.Add(gesture);
        }
    }
}

public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
}

public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
}

public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
}

public abstract class FingerEventDetector : MonoBehaviour
{
    public bool UseSendMessage = true;
}

public class FingerDownDetector : FingerEventDetector
{
}
