// Stand-in for the Xffect effect library: one emitter of an effect. It emits EffectNodes at
// EmitRate a second for EmitDuration seconds (negative: for ever), at most MaxENodes alive at a
// time; each node lives between NodeLifeMin and NodeLifeMax seconds (negative: for ever). The
// emitter shape and scale settings and the per-node settings the project's affectors read are
// kept as set; nothing is drawn.
using UnityEngine;

namespace Xft
{
    public class EffectLayer : MonoBehaviour
    {
        public Transform ClientTransform;

        public int MaxENodes = 1;
        public float EmitRate = 1.0f;
        public float EmitDuration = -1.0f;
        public float NodeLifeMin = 1.0f;
        public float NodeLifeMax = 1.0f;

        public int EmitType;
        public Vector3 BoxSize;
        public float Radius;
        public float OriSpeed;
        public float OriScaleXMin = 1.0f;
        public float OriScaleXMax = 1.0f;
        public float OriScaleYMin = 1.0f;
        public float OriScaleYMax = 1.0f;

        public float DeltaRot;
        public float RotateSpeedMin;
        public float RotateSpeedMax;
        public AnimationCurve RotateCurve;
        public AnimationCurve RotateCurve01;
        public float RotateCurveTime = -1.0f;
        public WRAP_TYPE RotateCurveWrap;
        public float RotateCurveMaxValue;
        public float UVScaleXSpeed;
        public float UVScaleYSpeed;
        public bool RandomStartFrame;
        public Vector2 UVRotStartOffset;

        /// <summary>Live nodes; null until the effect starts.</summary>
        public EffectNode[] ActiveENodes;
        /// <summary>Nodes free to emit; null until the effect starts.</summary>
        public EffectNode[] AvailableENodes;

        float m_elapsedTime;
        float m_emitDebt;

        /// <summary>Sets the transform the emitted nodes follow.</summary>
        public void SetClient(Transform client)
        {
            ClientTransform = client;
            for (int i = 0; i < ActiveENodes.Length; i++)
            {
                if (ActiveENodes[i] != null)
                    ActiveENodes[i].ClientTransform = client;
            }
        }

        /// <summary>Clears every node and restarts emission.</summary>
        internal void Init()
        {
            if (ClientTransform == null)
                ClientTransform = transform;
            ActiveENodes = new EffectNode[MaxENodes];
            AvailableENodes = new EffectNode[MaxENodes];
            for (int i = 0; i < MaxENodes; i++)
                AvailableENodes[i] = new EffectNode(this);
            m_elapsedTime = 0.0f;
            m_emitDebt = 0.0f;
        }

        /// <summary>Ages the nodes and emits new ones; false once it neither emits nor has live nodes.</summary>
        internal bool Advance(float deltaTime)
        {
            m_elapsedTime += deltaTime;
            bool alive = false;
            for (int i = 0; i < ActiveENodes.Length; i++)
            {
                EffectNode node = ActiveENodes[i];
                if (node == null)
                    continue;
                if (node.Age(deltaTime))
                {
                    alive = true;
                }
                else
                {
                    ActiveENodes[i] = null;
                    AvailableENodes[i] = node;
                }
            }
            bool emitting = EmitDuration < 0.0f || m_elapsedTime < EmitDuration;
            if (emitting)
            {
                m_emitDebt += EmitRate * deltaTime;
                for (int i = 0; i < AvailableENodes.Length && m_emitDebt >= 1.0f; i++)
                {
                    EffectNode node = AvailableENodes[i];
                    if (node == null)
                        continue;
                    AvailableENodes[i] = null;
                    ActiveENodes[i] = node;
                    node.Emit(ClientTransform, Random.Range(NodeLifeMin, NodeLifeMax));
                    m_emitDebt -= 1.0f;
                    alive = true;
                }
                if (m_emitDebt > 1.0f)
                    m_emitDebt = 1.0f;
            }
            return alive || emitting;
        }
    }
}
