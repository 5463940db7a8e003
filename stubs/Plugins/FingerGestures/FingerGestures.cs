// Stand-in for the FingerGestures input library: the manager object, its fingers and its two
// global events. It follows the engine's one finger (Input's mouse button 0): a finger going down
// raises a FingerDownEvent; moved past a few pixels while down it is a drag (DragGesture started,
// updated at each move, ended when lifted), else lifting it is a tap (TapGesture), each raised
// when a recognizer of that kind is on the manager's object.
// This folder is compiled into Client (see Client.csproj): the gestures use the phase enum that
// the project declares itself (ContinuousGesturePhase in AnimationOrTween/GlobalDefines.cs).
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate void GestureEventHandler(Gesture gesture);
    public delegate void FingerEventHandler(FingerEvent eventData);

    public enum InputProvider
    {
        None,
        Touch,
        Mouse,
    }

    public class Finger
    {
        public int Index { get; private set; }

        public Finger(int index)
        {
            Index = index;
        }
    }

    public static event GestureEventHandler OnGestureEvent;
    public static event FingerEventHandler OnFingerEvent;

    /// <summary>Kept across scene loads once started.</summary>
    public bool makePersistent = true;

    public InputProvider inputProvider { get; private set; }

    void Start()
    {
        if (makePersistent)
            DontDestroyOnLoad(gameObject);
    }

    /// <summary>Reads fingers from touches on a handheld platform, from the mouse elsewhere.</summary>
    const float DragThreshold = 5f;
    static readonly Finger s_Finger = new Finger(0);
    bool m_Down;
    bool m_Dragging;
    Vector2 m_Start;
    Vector2 m_Last;

    void Update()
    {
        bool down = Input.GetMouseButton(0);
        Vector2 position = Input.mousePosition;
        if (down && !m_Down)
        {
            m_Down = true;
            m_Dragging = false;
            m_Start = m_Last = position;
            if (OnFingerEvent != null) OnFingerEvent(new FingerDownEvent { Finger = s_Finger, Position = position });
        }
        else if (down)
        {
            if (!m_Dragging && (position - m_Start).magnitude >= DragThreshold)
            {
                m_Dragging = true;
                RaiseDrag(ContinuousGesturePhase.Started, position);
            }
            else if (m_Dragging && position != m_Last)
                RaiseDrag(ContinuousGesturePhase.Updated, position);
            m_Last = position;
        }
        else if (m_Down)
        {
            m_Down = false;
            if (m_Dragging)
                RaiseDrag(ContinuousGesturePhase.Ended, position);
            else
                Raise<TapGesture, TapRecognizer>(g => { });
        }
    }

    void RaiseDrag(ContinuousGesturePhase phase, Vector2 position)
    {
        Vector2 delta = position - m_Last;
        Raise<DragGesture, DragRecognizer>(g =>
        {
            g.Phase = phase;
            g.DeltaMove = delta;
        });
    }

    void Raise<T, R>(System.Action<T> fill) where T : Gesture, new() where R : GestureRecognizerTS<T>
    {
        R recognizer = GetComponent<R>();
        if (recognizer == null || OnGestureEvent == null) return;
        T gesture = recognizer.Gestures.Count > 0 ? recognizer.Gestures[0] : new T();
        gesture.Fingers.Clear();
        gesture.Fingers.Add(s_Finger);
        gesture.StartPosition = m_Start;
        gesture.Position = Input.mousePosition;
        fill(gesture);
        OnGestureEvent(gesture);
    }

    public void SetInputProvider()
    {
        RuntimePlatform platform = Application.platform;
        inputProvider = (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer) ? InputProvider.Touch : InputProvider.Mouse;
    }
}

public static class FingerGesturesExtensions
{
    /// <summary>The screen reports no density here; Android's baseline of 160 dots per inch is used.</summary>
    const float ScreenDpi = 160.0f;

    /// <summary>A distance in pixels, in centimetres on the screen.</summary>
    public static float Centimeters(this float pixelDistance)
    {
        return pixelDistance * 2.54f / ScreenDpi;
    }
}
