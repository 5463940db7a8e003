/*
 * Tweens a UIWidget's alpha and local position linearly from the from-values to the to-values over
 * duringTime seconds. Play records the end time and enables the component. Update interpolates
 * until that time passes, then snaps to the end values and disables itself.
 */
using UnityEngine;

public class SystemInfoTween : MonoBehaviour {
    public Vector3 fromPos = Vector3.zero;
    public Vector3 toPos = Vector3.zero; 
    [Range(0,1)]
    public float fromAlp = 1;
    [Range(0,1)]
    public float toAlp = 0;
    public float duringTime = 0;
    private float endTime = 0;

    UIWidget widget;
    void Awake()
    {
        widget = (UIWidget)GetComponent<UIWidget>();
    }

    void Update()
    {
        if (widget != null && endTime>Time.time)
        {
            // Fraction elapsed: with duringTime 2, Play at time 10 (endTime 12) and the current
            // time 11, this gives (11+2-12)/2 = 0.5.
            float percent = (Time.time + duringTime - endTime) / duringTime;
            widget.alpha = fromAlp+(toAlp - fromAlp)*percent;
            transform.localPosition = fromPos + (toPos - fromPos) * percent;
        }
        else
        {
            // This branch is also hit before any Play, because endTime starts at 0.
            enabled = false;
            widget.alpha = toAlp;
            transform.localPosition = toPos;
        }
    }

    public void Play()
    {
        endTime = duringTime + Time.time;
        widget.alpha = fromAlp;
        transform.localPosition = fromPos;
        enabled = true;
    }
}
