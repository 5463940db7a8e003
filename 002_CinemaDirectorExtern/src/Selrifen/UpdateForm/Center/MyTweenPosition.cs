/*
 * Create attaches a tween component and records the object's current local position as the start.
 * Each frame, Update moves the object in a straight line from that start toward the target. On the
 * frame it arrives, the component removes itself and then runs the callback.
 */
using System;
using UnityEngine;

namespace Selrifen.UpdateForm.Center
{
    /// <summary>
    /// Moves an object's local position to a target in a given time, then calls Callback and
    /// removes itself.
    /// </summary>
    public class MyTweenPosition : MonoBehaviour
    {
        public Action Callback;

        private Vector3 _from;
        private Vector3 _to;
        private float _duration;
        private float _elapsed;

        public static MyTweenPosition Create(GameObject go, Vector3 to, float duration, Action callback)
        {
            MyTweenPosition tween = go.AddComponent<MyTweenPosition>();
            tween._from = go.transform.localPosition;
            tween._to = to;
            tween._duration = duration;
            tween._elapsed = 0f;
            tween.Callback = callback;
            return tween;
        }

        void Update()
        {
            _elapsed += Time.deltaTime;
            // With a duration of 0.5 and frames of 0.2 s, t runs 0.4, 0.8, then 1.2, which is
            // clamped to 1, so the object lands exactly on _to. A zero or negative duration
            // finishes on the first frame.
            float t = _duration <= 0f ? 1f : Mathf.Clamp01(_elapsed / _duration);
            transform.localPosition = Vector3.Lerp(_from, _to, t);
            if (t >= 1f)
            {
                // Unity defers Destroy to the end of the frame, so the callback still runs in this
                // frame. It runs only once, because the removed component gets no further Update.
                Action callback = Callback;
                Destroy(this);
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
