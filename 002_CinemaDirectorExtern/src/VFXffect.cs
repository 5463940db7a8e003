/*
 * Drives a visual effect built from an Animator, an Animation, Xffect components, particle systems
 * and trail renderers as one unit through the base class's Playing, Stoped and Finished states.
 * CacheComponents finds these parts under m_transform and records each Xffect layer's and each
 * particle system's original sizes, speeds and lod into the two info arrays. Play re-applies those
 * originals multiplied by the current scale and enables only the parts whose recorded lod is at
 * most levelOfDetail. Tick polls every part each frame and ends the effect once all of them are
 * done. OnUpdateScale rescales the particle systems from the same stored originals, so the info
 * arrays have to line up with the component arrays.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Xft;

public class VFXffect : VFXBase
{
    /// <summary>
    /// Original values of one particle system, with psIndex as its slot in m_particleSystems. Play
    /// and OnUpdateScale multiply these values rather than the live ones, so repeated scaling does
    /// not compound.
    /// </summary>
    [Serializable]
    public struct OriPSInfo
    {
        public int      psIndex;
        public int      lod;
        public float    startSpeed;
        public float    startSize;
        public float    gravityModifier;
        public float velocity_y;
    }

    /// <summary>
    /// One entry per EffectLayer. xffectIndex picks its XffectComponent in m_xffects, scaleSize
    /// packs OriScaleXMin, XMax, YMin and YMax as x, y, z and w, and only boxSize or radius is
    /// filled, depending on emitType.
    /// </summary>
    [Serializable]
    public struct OriXffectInfo
    {
        public int xffectIndex;
        public int lod;
        public EffectLayer effectLayer;
        public Vector4 scaleSize;
        public float originSpeed;
        public EMITTYPE emitType;
        public float radius;
        public Vector3 boxSize;
    }

    /// <summary>
    /// OnUpdateScale clears particle systems whose start lifetime multiplier is above this many
    /// seconds.
    /// </summary>
    private const float _MaxStartLifetimeToClear = 2.0f;
    
    public Animator                 m_animator;

    public Animation                m_animation;

    public Renderer[]               m_renderers;

    public XffectComponent[]        m_xffects;

    public ParticleSystem[]         m_particleSystems;

    public TrailRenderer[]          m_trailRenderers;

    [SerializeField]
    public OriXffectInfo[] m_xffectsInfo;
    
    [SerializeField]
    public OriPSInfo[] m_particleSystemsInfo;

    protected override bool OnCreate()
    {
        return true;
    }

    protected override void OnRelease()
    {
    }

    /// <summary>
    /// Stop acts only while Playing, so Finish also forces Finished from any other state that is
    /// not already Finished. With m_playOnce set, Stop has already changed to Finished and this
    /// makes the same change a second time.
    /// </summary>
    public override bool Finish(bool notify)
    {
        Stop(notify);
        return ChangeState(PelroTo.VFXState.Finished, notify);
    }

    /// <summary>
    /// The result is true when an Animator, an Xffect array or a particle system array is present;
    /// the Animation alone does not set it.
    /// </summary>
    public override bool Stop(bool notify)
    {
        if (state != PelroTo.VFXState.Playing)
        {
            return false;
        }

        bool info_change = false;
        if (m_animator != null)
        {
            m_animator.StopPlayback();
            // Sets the Animator speed back to 1, undoing the speedScale applied by Play.
            m_animator.speed = 1;
            info_change = true;
        }

        if (m_animation != null)
        {
            m_animation.Stop();
        }

        if (m_xffects != null)
        {
            for (int i = 0; i < m_xffects.Length; i++)
            {
                m_xffects[i].enabled = false;
                m_xffects[i].Reset();
                m_xffects[i].m_vfxScale = 1;
            }

            info_change = true;
        }
        if (m_particleSystems != null)
        {
            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                var particleSystem = m_particleSystems[i];
                if (particleSystem != null)
                {
                    // The false arguments leave child systems alone; each system in the array gets
                    // its own pass of this loop.
                    particleSystem.Stop(false);
                    particleSystem.Clear(false);
                    particleSystem.playbackSpeed = 1;
                    particleSystem.enableEmission = false;
                }
            }
            info_change = true;
        }
        // A one-shot effect goes to Finished. A repeating one goes to Stoped, which Play accepts,
        // whereas Play refuses Finished.
        if (m_playOnce)
        {
            ChangeState(PelroTo.VFXState.Finished, notify);
        }
        else
        {
            ChangeState(PelroTo.VFXState.Stoped, notify);
        }

        return info_change;
    }

    /// <summary>
    /// Calling this on a playing effect restarts it. A Finished effect cannot replay and returns
    /// false. The state becomes Playing only after every part has been restarted.
    /// </summary>
    public override bool Play(bool playOnce = true, bool notify = true, bool tickNow = true)
    {
        if (state == PelroTo.VFXState.Playing)
        {
            Stop(notify);
        }
        else if (state == PelroTo.VFXState.Finished)
        {
            return false;
        }

        m_playOnce = playOnce;
		// For example, a scaleSize of 2 gives a localScale of (2, 2, 2).
		m_transform.localScale = Vector3.one * scaleSize;
        bool info_change = false;
        if (m_animator != null)
        {
            m_animator.speed = speedScale;
            var currentState = m_animator.GetCurrentAnimatorStateInfo(0);
            // Restarts the current layer-0 state from normalized time 0.
            m_animator.Play(currentState.nameHash, 0, 0f);
            info_change = true;
        }

        if (m_animation != null && m_animation.GetClipCount() > 0) 
        {
            m_animation.Play();
            // The Animation counts as a change only if it actually started.
            info_change |= m_animation.isPlaying;
        }

        info_change |= Xffect_ResetInfo();
        info_change |= PS_ResetInfo();

        ChangeState(PelroTo.VFXState.Playing, notify);

        if (tickNow)
        {
            // Runs one Tick at once, so an effect with nothing left to play moves to Finished or
            // Stoped within this same call.
            Tick(Time.deltaTime);
        }

        return info_change;
    }

    /// <summary>
    /// Every component is first activated, then each recorded layer whose lod is above
    /// levelOfDetail deactivates its component's GameObject. Several layers can share one
    /// xffectIndex, and the last one listed for a component decides whether it stays active.
    /// Returns true whenever m_xffects is non-null, even if it is empty.
    /// </summary>
    protected bool Xffect_ResetInfo()
    {
        bool info_change = false;
        if (m_xffects != null)
        {
            for (int i = 0; i < m_xffects.Length; i++)
            {
                m_xffects[i].gameObject.SetActive(true);
                m_xffects[i].enabled = true;
                m_xffects[i].Reset();
                // Matches the Animator speed and the particle simulationSpeed; Stop puts it back
                // to 1.
                m_xffects[i].m_vfxScale = m_speedScale;
            }
            
            if (m_xffectsInfo != null)
            {
                for (int i = 0; i < m_xffectsInfo.Length; i++)
                {
                    var info = m_xffectsInfo[i];
                    EffectLayer effect_layer = info.effectLayer;

                    if (levelOfDetail >= info.lod)
                    {
                        m_xffects[info.xffectIndex].gameObject.SetActive(true);
                        // Always computed from the stored original: XMin 0.5 with scaleSize 2
                        // gives 1.0 on every play, not 1.0 and then 2.0.
                        effect_layer.OriScaleXMin = info.scaleSize.x * scaleSize;
                        effect_layer.OriScaleXMax = info.scaleSize.y * scaleSize;
                        effect_layer.OriScaleYMin = info.scaleSize.z * scaleSize;
                        effect_layer.OriScaleYMax = info.scaleSize.w * scaleSize;
                        effect_layer.OriSpeed = info.originSpeed * scaleSize;

                        // Only the emitter shape in use is resized; SPHERE and CIRCLE both use
                        // Radius.
                        if (info.emitType == EMITTYPE.BOX)
                        {
                            effect_layer.BoxSize = info.boxSize * scaleSize;
                        }
                        else if (info.emitType == EMITTYPE.SPHERE)
                        {
                            effect_layer.Radius = info.radius * scaleSize;
                        }
                        else if (info.emitType == EMITTYPE.CIRCLE)
                        {
                            effect_layer.Radius = info.radius * scaleSize;
                        }
                    }
                    else
                    {
                        m_xffects[info.xffectIndex].gameObject.SetActive(false);
                    }
                }
            }

            info_change = true;
        }

        return info_change;
    }

    /// <summary>
    /// The scale factor is the x component of m_transform's lossyScale, so a non-uniform scale uses
    /// x alone. Systems at or below levelOfDetail are rescaled, rewound, cleared and played. The
    /// others are deactivated with emission off, which Tick counts as finished.
    /// </summary>
    protected bool PS_ResetInfo()
    {
        bool info_change = false;
        if (m_particleSystems != null
            && m_particleSystems.Length > 0
            && transform != null)
        {
            var parent_scale = m_transform.lossyScale.x;

            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                var ps = m_particleSystems[i];
                // m_particleSystemsInfo is read by the same index i as m_particleSystems.
                if (ps != null
                    && levelOfDetail >= m_particleSystemsInfo[i].lod)
                {
                    ps.gameObject.SetActive(true);

                    var velocityOverLifetime = ps.velocityOverLifetime;
                    // For example, a velocity_y of 3 under a lossy x scale of 0.5 gives a
                    // yMultiplier of 1.5.
                    velocityOverLifetime.yMultiplier = m_particleSystemsInfo[i].velocity_y * parent_scale;

                    var main = ps.main;
                    main.startSpeedMultiplier = m_particleSystemsInfo[i].startSpeed * parent_scale;
                    main.startSizeMultiplier = m_particleSystemsInfo[i].startSize * parent_scale;
                    main.gravityModifierMultiplier = m_particleSystemsInfo[i].gravityModifier * parent_scale;

                    main.simulationSpeed = m_speedScale;

                    ps.time = 0;

                    var emission = ps.emission;
                    emission.enabled = true;
                    // Clearing before Play drops particles left over from an earlier run, so the
                    // restart begins empty.
                    ps.Clear(false);
                    ps.Play();
                    info_change = true;
                }
                else if (ps != null)
                {
                    ps.gameObject.SetActive(false);
                    var emission = ps.emission;
                    emission.enabled = false;
                }
            }
        }

        if (info_change)
        {
            // Turns this component on whenever at least one system was started.
            enabled = true;
        }

        return info_change;
    }
    
    /// <summary>
    /// Turns every non-null trail renderer on or off; a null array does nothing.
    /// </summary>
    protected void TR_PlayState(bool toPlay = true)
    {
        if (m_trailRenderers != null)
        {
            for (int i = 0; i < m_trailRenderers.Length; i++)
            {
                var trailRenderer = m_trailRenderers[i];
                if (trailRenderer != null)
                {
                    trailRenderer.enabled = toPlay;
                }
            }
        }
    }

    /// <summary>
    /// The lod for all layers of a component comes from its parent's name read as an integer and
    /// clamped to 1..3. A parent named "2" gives 2 and "5" gives 3. A name that is not a number
    /// makes TryParse write 0, which clamps to 1, and with no parent the value stays 1.
    /// </summary>
    private void Xffect_InitOriInfo()
    {
        if (m_xffects != null)
        {
            List<OriXffectInfo> infos= new List<OriXffectInfo>();
            for (int i = 0; i < m_xffects.Length; i++)
            {
                var curXffect = m_xffects[i].transform;
                int parentNumName = 1;
                if (curXffect.parent != null)
                {
                    string parentName = curXffect.parent.name.Trim();
                    int.TryParse(parentName, out parentNumName);
                }
                int childCount = curXffect.childCount;
                {
                    for (int j = 0; j < childCount; j++)
                    {
                        // Only direct children are scanned; EffectLayers deeper down get no entry,
                        // and Play does not rescale them.
                        EffectLayer childEffectLayer = curXffect.GetChild(j).GetComponent<EffectLayer>();
                        if(childEffectLayer != null)
                        {
                            OriXffectInfo info = new OriXffectInfo();
                            info.xffectIndex = i;
                            info.effectLayer = childEffectLayer;
                            info.lod =  Mathf.Clamp(parentNumName, 1, 3);
                            info.emitType = (EMITTYPE)childEffectLayer.EmitType;

                            info.originSpeed = childEffectLayer.OriSpeed;
                            info.scaleSize = new Vector4(childEffectLayer.OriScaleXMin,
                                                        childEffectLayer.OriScaleXMax,
                                                        childEffectLayer.OriScaleYMin,
                                                        childEffectLayer.OriScaleYMax);
                            if (info.emitType == EMITTYPE.BOX)
                            {
                                info.boxSize = childEffectLayer.BoxSize;
                            }
                            else if(info.emitType == EMITTYPE.SPHERE)
                            {
                                info.radius = childEffectLayer.Radius;
                            }
                            else if (info.emitType == EMITTYPE.CIRCLE)
                            {
                                info.radius = childEffectLayer.Radius;
                            }
                            infos.Add(info);
                        }
                    }

                    // Each pass of the outer loop rebuilds m_xffectsInfo from the layers gathered
                    // so far, so it ends holding the layers of every XffectComponent. Each
                    // xffectIndex points at its own component.
                    m_xffectsInfo = null;
                    if (infos.Count > 0)
                    {
                        m_xffectsInfo = infos.ToArray();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works in two passes. The first records each system's multipliers and a starting lod. The
    /// second finds, for each system, the first other listed system that is one of its ancestors
    /// below this transform, and raises the child's lod to that ancestor's.
    /// </summary>
    private void PS_InitOriInfo()
    {
        if (m_particleSystems != null && m_particleSystems.Length > 0)
        {
            var nameCount = 0;

            var parent = this.transform;
            m_particleSystemsInfo = new OriPSInfo[m_particleSystems.Length];
            OriPSInfo[] infos = m_particleSystemsInfo;

            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                var groupLod = m_particleSystems[i];
                // A null slot is skipped and keeps a default entry, with psIndex 0 and lod 0.
                if (groupLod == null)
                {
                    continue;
                }

                var groupLodRenderer = groupLod.GetComponent<ParticleSystemRenderer>();
                // Keeps maxParticleSize, a fraction of the viewport, within 0..1.
                if (groupLodRenderer != null)
                    groupLodRenderer.maxParticleSize = Mathf.Clamp01(groupLodRenderer.maxParticleSize);

                // nameCount is never changed, so Mathf.Clamp(0, 1, 3) gives every entry lod 1 in
                // this pass.
                var nameNum = nameCount;
                infos[i].psIndex = i;
                infos[i].lod = Mathf.Clamp(nameNum, 1, 3);

                infos[i].startSpeed = groupLod.main.startSpeedMultiplier;
                infos[i].startSize = groupLod.main.startSizeMultiplier;
                infos[i].gravityModifier = groupLod.main.gravityModifierMultiplier;

                infos[i].velocity_y = groupLod.velocityOverLifetime.yMultiplier;
            }

            for (int i = 0; i < infos.Length; i++)
            {
                var ps = m_particleSystems[infos[i].psIndex];
                int parentIndex = -1;

                for (int j = 0; j < m_particleSystems.Length && parentIndex == -1; j++)
                {
                    if (ps == m_particleSystems[j])
                        continue;

                    var psParent = m_particleSystems[j].transform;
                    var tempTransform = ps.transform;
                    // Walks up from the system's transform toward this effect's root; meeting
                    // m_particleSystems[j] on the way makes j the parent, and the outer loop then
                    // stops.
                    while (tempTransform != parent)
                    {
                        if (tempTransform == psParent)
                        {
                            parentIndex = j;
                            break;
                        }
                        tempTransform = tempTransform.parent;
                    }
                }

                if (parentIndex != -1)
                {
                    // For example, a parent with lod 2 and a child with lod 1 gives the child lod
                    // 2, so both switch on at the same levelOfDetail.
                    if (infos[i].lod < infos[parentIndex].lod)
                    {
                        var info = infos[i];
                        info.lod = infos[parentIndex].lod;
                        infos[i] = info;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works only while Playing. A part that is absent counts as finished, and the effect ends when
    /// every part has finished.
    /// </summary>
    public override void Tick(float deltaTime)
    {
        if (m_state == PelroTo.VFXState.Playing)
        {
            m_time += deltaTime;
            
            bool isanimationFinished = true;
            if(m_animation != null)
            {
                isanimationFinished = !m_animation.isPlaying;
            }

            bool isXffectFinished = true;
            bool isPSFinished = true;
            bool isAniatormFinished = true;
            if (m_animator != null)
            {
                var currentState = m_animator.GetCurrentAnimatorStateInfo(0);
                // The Animator is done when a non-looping state reaches normalized time 1; a
                // looping state keeps the effect running.
                if (!currentState.loop && currentState.normalizedTime >= 1)
                {
                    isAniatormFinished = true;
                }
                else
                {
                    isAniatormFinished = false;
                }
            }
            if(m_xffects != null)
            {
                int playCount = 0;
                for(int i = 0; i < m_xffects.Length; i++)
                {
                    var xff = m_xffects[i];
                    // Inactive components, such as those hidden by lod, do not count as playing.
                    if (xff.gameObject.activeSelf)
                    {
                        if (xff.IsPlaying)
                            ++playCount;
                    }
                }
                isXffectFinished = (playCount == 0);
            }
            else
            {
                isXffectFinished = true;
            }

            if (m_particleSystems != null)
            {
                // psNum starts at the array length and drops for each system that is null,
                // inactive, stopped or not emitting. With 3 systems, one inactive and one stopped,
                // 1 remains and the effect keeps playing. A system that still has live particles
                // but no emission already counts as done.
                var psNum = m_particleSystems.Length;
                for (int i = 0, count = psNum; i < count; i++)
                {
                    var ps = m_particleSystems[i];
                    if (ps != null && ps.gameObject.activeSelf)
                    {
                        if (ps.isStopped)
                        {
                            --psNum;
                        }
                        else if (!ps.enableEmission)
                        {
                            --psNum;
                        }
                    }
                    else
                    {
                        --psNum;
                    }
                }
                isPSFinished = (psNum <= 0);
            }
            else
            {
                isPSFinished = true;
            }

            // An inactive GameObject ends the effect whatever its parts are doing; otherwise all
            // four checks must pass.
            if (gameObject == null || !gameObject.activeSelf ||
                 ( isanimationFinished
                && isAniatormFinished
                && isXffectFinished 
                && isPSFinished))
            {
                if (m_playOnce)
                {
                    ChangeState(PelroTo.VFXState.Finished, true);
                }
                else
                {
                    ChangeState(PelroTo.VFXState.Stoped, true);
                }
            }
        }
    }

    /// <summary>
    /// After the base call, this takes the first Animation and the first Animator under
    /// m_transform, plus all renderers, Xffect components, particle systems and trail renderers.
    /// Fields stay null when nothing is found. It then rebuilds both info arrays from the
    /// components' current values. If it runs after Play has scaled those values, the scaled values
    /// become the new originals.
    /// </summary>
    public override void CacheComponents()
    {
        base.CacheComponents();

        if (m_transform != null)
        {
            var animations = Common.UnityUtils.GetComponentsInChildren<Animation>(m_transform);

            if (animations != null && animations.Length > 0)
                m_animation = animations[0];

            var animators = Common.UnityUtils.GetComponentsInChildren<Animator>(m_transform);
            if (animators != null && animators.Length > 0)
                m_animator = animators[0];

            m_renderers = null;
            var renderers = Common.UnityUtils.GetComponentsInChildren<Renderer>(m_transform);
            if(renderers != null && renderers.Length > 0)
                m_renderers = renderers;


            m_xffects = null;
            m_particleSystemsInfo = null;
            var xffects = Common.UnityUtils.GetComponentsInChildren<XffectComponent>(m_transform);
            if (xffects.Length > 0)
                m_xffects = xffects;

            m_particleSystems = null;
            m_particleSystemsInfo = null;
            var particleSystems = Common.UnityUtils.GetComponentsInChildren<ParticleSystem>(m_transform);
            if (particleSystems.Length > 0)
                m_particleSystems = particleSystems;
            
            m_trailRenderers = null;
            var trailRenderers = Common.UnityUtils.GetComponentsInChildren<TrailRenderer>(m_transform);
            if (trailRenderers != null && trailRenderers.Length > 0)
                m_trailRenderers = trailRenderers;
        }
        Xffect_InitOriInfo();
        PS_InitOriInfo();
    }

    /// <summary>
    /// Here lod comes only from comparing levelOfDetail with the recorded lods during Play.
    /// </summary>
    public override void SetLODAutomatically()
    {
        //nothing to do
    }

    /// <summary>
    /// Applies m_transformScale instead of the lossyScale.x used by PS_ResetInfo, touches only
    /// active systems, and leaves velocity_y as it is. Returns true whenever any particle systems
    /// exist.
    /// </summary>
    protected override bool OnUpdateScale()
    {
        if (m_particleSystems != null   && m_particleSystems.Length > 0)
        {
            float parentScale = m_transformScale;
            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                var ps = m_particleSystems[i];
                if (ps != null && ps.gameObject.activeSelf)
                {
                    var main = ps.main;
                    main.startSpeedMultiplier = m_particleSystemsInfo[i].startSpeed * parentScale;
	                main.startSizeMultiplier = m_particleSystemsInfo[i].startSize * parentScale;
	                main.gravityModifierMultiplier = m_particleSystemsInfo[i].gravityModifier * parentScale;

                    //严重影响性能
                    if (main.startLifetimeMultiplier > _MaxStartLifetimeToClear)
                    {
                        // A long-lived system that is emitting and not stopped loses its existing
                        // particles at once; shorter-lived systems keep theirs.
                        if (ps.emission.enabled && !ps.isStopped)
                        {
                            ps.Clear(false);
                        }
                    }
                }
            }

            return true;
        }

        return false;
    }
}
