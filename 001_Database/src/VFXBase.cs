using System;
using UnityEngine;
using PelroTo;

/// <summary>
/// 特效基类：an effect's id, state, scale, speed, detail level and lifetime. Derived effects
/// drive their own components; the base draws nothing.
/// </summary>
public class VFXBase : MonoBehaviour
{
    private static uint s_nextId = 0;

    protected uint m_id;
    protected VFXState m_state = VFXState.None;
    protected float m_time = 0f;
    protected bool m_playOnce = true;
    protected float m_speedScale = 1f;
    protected float m_scaleSize = 1f;
    protected float m_transformScale = 1f;
    protected Transform m_transform;
    protected int m_levelOfDetail = (int)VFXLODLevel.Default;

    public IVFXStateListener listener;
    // Runs once when the effect has finished.
    public Action<VFXBase> onFinish;

    public uint id
    {
        get { return m_id; }
    }

    public VFXState state
    {
        get { return m_state; }
    }

    public float speedScale
    {
        get { return m_speedScale; }
    }

    public float scaleSize
    {
        get { return m_scaleSize; }
    }

    public int levelOfDetail
    {
        get { return m_levelOfDetail; }
        set { m_levelOfDetail = value; }
    }

    public void ReGenInstId()
    {
        m_id = ++s_nextId;
    }

    /// <summary>
    /// A new or pooled instance starts over with a new id.
    /// </summary>
    public void OnSpawned()
    {
        ReGenInstId();
        m_state = VFXState.None;
        m_time = 0f;
        listener = null;
        onFinish = null;
        OnCreate();
    }

    public virtual void CacheComponents()
    {
        m_transform = transform;
        if (m_transform != null)
            m_transformScale = m_transform.lossyScale.x;
    }

    protected virtual bool OnCreate()
    {
        return true;
    }

    protected virtual void OnRelease()
    {
    }

    /// <summary>
    /// Put away (the manager deactivates what it unloads): the effect is released.
    /// </summary>
    void OnDisable()
    {
        OnRelease();
        ChangeState(VFXState.Release, false);
    }

    protected bool ChangeState(VFXState newState, bool notify)
    {
        if (m_state == newState)
            return false;
        m_state = newState;
        if (newState == VFXState.Playing)
            m_time = 0f;
        if (notify && listener != null)
            listener.OnVFXStateChanged(this, newState);
        if (newState == VFXState.Finished && onFinish != null) {
            Action<VFXBase> finish = onFinish;
            onFinish = null;
            finish(this);
        }
        return true;
    }

    public virtual bool Play(bool playOnce = true, bool notify = true, bool tickNow = true)
    {
        if (m_state == VFXState.Finished)
            return false;
        m_playOnce = playOnce;
        ChangeState(VFXState.Playing, notify);
        if (tickNow)
            Tick(Time.deltaTime);
        return true;
    }

    public virtual bool Stop(bool notify)
    {
        if (m_state != VFXState.Playing)
            return false;
        return ChangeState(m_playOnce ? VFXState.Finished : VFXState.Stoped, notify);
    }

    public virtual bool Finish(bool notify)
    {
        return ChangeState(VFXState.Finished, notify);
    }

    /// <summary>
    /// The base effect has nothing running of its own, so a playing one ends on its first
    /// tick.
    /// </summary>
    public virtual void Tick(float deltaTime)
    {
        if (m_state == VFXState.Playing) {
            m_time += deltaTime;
            ChangeState(m_playOnce ? VFXState.Finished : VFXState.Stoped, true);
        }
    }

    public void SetSpeedScale(float speed)
    {
        m_speedScale = speed;
    }

    public void SetScaleSize(float size)
    {
        m_scaleSize = size;
    }

    /// <summary>
    /// Picks up the transform's world scale again.
    /// </summary>
    public void ResetScale()
    {
        if (m_transform == null)
            m_transform = transform;
        m_transformScale = m_transform.lossyScale.x;
        OnUpdateScale();
    }

    protected virtual bool OnUpdateScale()
    {
        return false;
    }

    public virtual void SetLODAutomatically()
    {
    }

    public void SetLookAt(Vector3 position)
    {
        if (m_transform == null)
            m_transform = transform;
        m_transform.LookAt(position);
    }
}
