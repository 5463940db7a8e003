// Stand-in for the FingerGestures input library: the manager object, its fingers and its two
// global events. There is no touch or mouse input here (the engine stand-in reports none), so no
// finger goes down and neither event is ever raised; subscribers are kept as added.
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
