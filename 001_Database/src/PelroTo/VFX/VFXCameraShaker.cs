/*
 * Shakes the transform it sits on by adding offsets to its local position in LateUpdate. AddTask
 * and AddSimple queue ShakeTask objects; each frame the offsets of all unfinished tasks are summed
 * and applied in place of last frame's sum, and finished tasks are dropped. The first task added
 * triggers OnStart, and an emptied list triggers Reset, which recomputes the local up and right
 * axes the tasks move along.
 */
using Common;
namespace PelroTo.VFX {
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class VFXCameraShaker : MonoBehaviour {

    private const float DefaultShakeTime = 0.2f;
    private const float DefaultShakePower = 1f;

    public enum Type {
        Default,
        /// <summary>
        /// Vertical has the same value as Default, so both move along local up; Punch gets no
        /// offset in ShakeTask.Update.
        /// </summary>
        Vertical = 0,
        Horizontal = 1,
        Random = 2,
        Punch = 3,
    };
    public static bool Enabled = true;

    private Transform m_transform;
    public Type m_defaultShakeType = Type.Default;
    public AnimationCurve m_defaultShakeCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.25f, 1), new Keyframe (0.5f, 0), new Keyframe (0.75f, -1), new Keyframe (1f, 0));
    AnimationCurve defaultShakeCurve {
        get { return m_defaultShakeCurve; }
    }

    float defaultCurveTime {
        // Time of the last curve key, or defaultShakeTime for an empty curve; the default curve
        // ends at 1.
        get { return m_defaultShakeCurve.length <= 0 ? defaultShakeTime : m_defaultShakeCurve.keys[m_defaultShakeCurve.length - 1].time; }
    }
    public float m_defaultShakeTime = DefaultShakeTime;
    /// <summary>
    /// A negative value is replaced by 0.2 seconds and written back; power below is reset to 1 the
    /// same way.
    /// </summary>
    float defaultShakeTime {
        get {
            if (m_defaultShakeTime < 0) {
                m_defaultShakeTime = DefaultShakeTime;
            }
            return m_defaultShakeTime;
        }
    }
    public float m_power = DefaultShakePower;
    float defaultShakePower {
        get {
            if (m_power < 0) {
                m_power = DefaultShakePower;
            }
            return m_power;
        }
    }
    private Vector3 m_worldToLocalDirUp = Vector3.up;
    private Vector3 m_worldToLocalDirRight = Vector3.right;
    public Vector3 localUp { get { return m_worldToLocalDirUp; } }
    public Vector3 localRight { get { return m_worldToLocalDirRight; } }
    Vector3 m_oriLocalPosition = Vector3.zero;
    Vector3 m_oriLocalScale = Vector3.one;
    Quaternion m_oriLocalRotation = Quaternion.identity;
    /// <summary>
    /// Offset applied last frame and the position it produced, used to undo that offset next frame.
    /// </summary>
    Vector3 m_shakeOffset = Vector3.zero;
    Vector3 m_shakenLocalPosition = Vector3.zero;

    public class ShakeTask {
        protected VFXCameraShaker parent;
        public ShakeTask (VFXCameraShaker t) {
            parent = t;
        }
        internal Type type;
        internal AnimationCurve curve;
        internal float curveTime;
        internal float totalTime;
        internal float time;
        internal float power = 1f;
        internal int instId;
        private static int _instIdGen = 0;
        /// <summary>
        /// Ids come from a shared counter starting at 1 and are assigned only once, so adding a
        /// task again keeps its id.
        /// </summary>
        public int GenId () {
            if (instId == 0) {
                instId = ++_instIdGen;
            }
            return instId;
        }

        /// <summary>
        /// Samples the curve at the elapsed fraction stretched to curveTime, scales by power, then
        /// advances time, so the first call samples time 0. Example: totalTime 0.2, time 0.05 and
        /// curveTime 1 give 0.25, where the default curve is 1.
        /// </summary>
        public void Update (float dt, out Vector3 pos) {
            float timePercent = Mathf.Clamp (time / totalTime, 0, 1);
            float curveTimePercent = timePercent * curveTime;
            float curveValue = curve.Evaluate (curveTimePercent) * power;
            switch (type) {
            case Type.Horizontal:
                pos = curveValue * parent.localRight;
                break;
            case Type.Default:
                pos = curveValue * parent.localUp;
                break;
            case Type.Random:
                pos = curveValue * UnityEngine.Random.onUnitSphere;
                break;
            default:
                pos = Vector3.zero;
                break;
            }
            time += dt;
        }

        public bool HasFinished () {
            return time >= totalTime;
        }

    }

    List<ShakeTask> m_shakeTaskList = null;
    private List<ShakeTask> shakeTaskList {
        get {
            if (m_shakeTaskList == null) {
                m_shakeTaskList = new List<ShakeTask> ();
            }
            return m_shakeTaskList;
        }
    }

    private void Awake () {
        m_transform = this.transform;
    }

    private void Reset () {
        Matrix4x4 worldToLocalMatrix = m_transform.worldToLocalMatrix;
        m_worldToLocalDirUp = worldToLocalMatrix.MultiplyVector (Vector3.up);
        m_worldToLocalDirRight = worldToLocalMatrix.MultiplyVector (Vector3.right);
    }

    void OnStart () {
        m_oriLocalPosition = m_transform.localPosition;
        m_oriLocalRotation = m_transform.localRotation;
        m_oriLocalScale = m_transform.localScale;
    }

    void OnFinish () {
        Reset ();
    }

    int AddSimple (Type type) {
        var config = UGameConfig.Instance;
        ShakeTask task = new ShakeTask (this);
        // The configured shake time below replaces this value.
        task.totalTime = m_defaultShakeTime;
        task.type = type;
        task.time = 0;
        task.totalTime = config.m_cameraShakeTime;
        task.curve = config.m_cameraShakeCurve;
        task.curveTime = config.m_cameraShakeCurveTime;
        task.power = config.m_cameraShakePower;
        return AddTask (task);
    }
    /// <summary>
    /// Jumping time to totalTime makes LateUpdate drop the task without adding its offset; returns
    /// false for unknown or already finished ids.
    /// </summary>
    public bool Finish (int id) {
        for (int i = 0; i < shakeTaskList.Count; i++) {
            ShakeTask t = shakeTaskList[i];
            if (id == t.instId && !t.HasFinished ()) {
                t.time = t.totalTime;
                return true;
            }
        }
        return false;
    }
    public int AddTask (ShakeTask task) {
        int id = task.GenId ();
        shakeTaskList.Add (task);
        if (shakeTaskList.Count == 1) {
            OnStart ();
        }
        return id;
    }

    void LateUpdate () {
        // Tasks advance by a smoothed frame time rather than the raw one.
        float deltaTime = Time.smoothDeltaTime;
        if (m_shakeTaskList != null && m_shakeTaskList.Count > 0) {
            int newCount = m_shakeTaskList.Count;
            Vector3 totalV = Vector3.zero;
            // A finished task is overwritten by the entry at the shrinking end, and only [0,
            // newCount) survives. Example: with three tasks and task 0 finished, slot 0 takes task
            // 2, newCount becomes 2, then RemoveRange(2, 1).
            for (int i = 0; i < newCount; i++) {
                ShakeTask t = m_shakeTaskList[i];
                if (t.HasFinished ()) {
                    int last = newCount - 1;
                    if (i != last) {
                        m_shakeTaskList[i] = m_shakeTaskList[last];
                    }
                    newCount--;
                } else {
                    Vector3 pos;
                    t.Update (deltaTime, out pos);
                    totalV += pos;
                }
            }
            // The last frame's offset is taken back off unless the camera was moved since (the
            // follow camera sets its position every frame), so offsets do not pile up.
            Vector3 basePos = m_transform.localPosition;
            if (basePos == m_shakenLocalPosition) {
                basePos -= m_shakeOffset;
            }
            m_shakeOffset = totalV;
            m_shakenLocalPosition = basePos + totalV;
            m_transform.localPosition = m_shakenLocalPosition;
            int cur = m_shakeTaskList.Count - newCount;
            if (cur > 0) {
                m_shakeTaskList.RemoveRange (newCount, cur);
            }
            // When the last task ends its offset is already zero, so the base position is restored
            // before the axes are recomputed.
            if (m_shakeTaskList.Count == 0) {
                OnFinish ();
            }
        }
    }

}
}
