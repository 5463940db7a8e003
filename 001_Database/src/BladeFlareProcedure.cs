/*
 * Draws a fading ribbon mesh behind a swing between a base and a tip transform. InitBladeFlare
 * creates a detached, unparented GameObject that holds the mesh and material, and Update relies on
 * that mesh when it clears or rebuilds it. Each frame, Update measures how far the tip has moved
 * since the last sample. It appends a point when the path bends or the tip travels far enough;
 * otherwise it drags the newest point to the current blade position. With interpolation on, a
 * Catmull-Rom curve through the last four raw points refills the tail of a second, denser list.
 * Points older than the lifetime are dropped, and the chosen list becomes a quad strip whose
 * colour and width follow the configured gradients by point age.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#region bladeFlare script

public class BladeFlareProcedure : MonoBehaviour
{

    /// <summary>
    /// Master switch, checked first in Update. It starts false, so nothing is sampled or drawn
    /// until Use is set true, and InitBladeFlare clears it when no material can be found.
    /// </summary>
    private bool m_use;
    public bool Use
    {
        set { m_use = value; }
    }

    [SerializeField]
    private float m_lifeTime = 1f;

    [SerializeField]
    private bool m_emit;
    public bool Emit
    {
        set
        {
            // Emitting again after the countdown ran out starts a new countdown.
            if (value && m_emitTime < 0)
            {
                m_emitTime = m_emitDuration;
            }
            m_emit = value;
        }
    }
    /// <summary>
    /// Remaining emit countdown in seconds. Update decrements it while emitting and turns emitting
    /// off once it drops below zero; a value of exactly zero is never counted down, so emitting
    /// then lasts until Emit is set false.
    /// </summary>
    [SerializeField]
    private float m_emitTime;

    /// <summary>
    /// Copy of the serialized emit time taken in Awake, so the Emit setter can restart the
    /// countdown after it has run out.
    /// </summary>
    private float m_emitDuration;

    [SerializeField]
    private float m_minVertexDistance = 0.1f;

    [SerializeField]
    private float m_maxVertexDistance = 6;

    [SerializeField]
    private float m_maxAngle = 2;

    /// <summary>
    /// Squared thresholds filled by InitBladeFlare so Update can compare against sqrMagnitude
    /// directly; they stay zero until that call.
    /// </summary>
    private float m_minVertexDistanceSqr;

    private float m_maxVertexDistanceSqr;

    [SerializeField]
    private Material m_material;

    [SerializeField]
    private Color[] m_colors;

    [SerializeField]
    private float[] m_sizes;

    [SerializeField]
    private bool m_useInterpolation = true;

    [SerializeField]
    private int m_subdivisions = 4;

    [SerializeField]
    public Transform m_baseTransform;

    [SerializeField]
    public Transform m_tipTransform;

    /// <summary>
    /// Raw samples of the blade, one per accepted tip movement.
    /// </summary>
    private List<Point> m_points = new List<Point>();

    /// <summary>
    /// Denser list used for drawing when interpolation is on; its trailing entries are overwritten
    /// by curve nodes.
    /// </summary>
    private List<Point> m_smoothedPoints = new List<Point>();

    private GameObject m_bladeFlareGo;

    private Mesh m_bladeFlareMesh;

    [Serializable]
    public class Point
    {
        /// <summary>
        /// Time.time when sampled, or an interpolated time for curve nodes; drives both expiry and
        /// fade.
        /// </summary>
        public float timeCreated;
        public Vector3 basePosition;
        public Vector3 tipPostion;
    }


    /// <summary>
    /// Tip position when the last point was added, or the slot position given to InitBladeFlare;
    /// movement is measured from here.
    /// </summary>
    private Vector3 m_lastPosition;

    private void Awake()
    {
        m_emitDuration = m_emitTime;
    }

    /// <summary>
    /// Creates the trail object only while none exists; later calls just move the reference
    /// position to the slot.
    /// </summary>
    public void InitBladeFlare(Transform slot)
    {
        if (!slot) return;
        if (m_bladeFlareGo == null)
        {
            m_bladeFlareGo = new GameObject("BladeFlare");
            m_bladeFlareGo.transform.position = Vector3.zero;
            m_bladeFlareGo.transform.rotation = Quaternion.identity;
            m_bladeFlareGo.transform.localScale = Vector3.one;
            // Kept at the origin with identity rotation, unit scale and no parent, so the world
            // positions of the points can be used directly as mesh vertices.
            m_bladeFlareGo.transform.parent = null;

            if (m_bladeFlareGo.GetComponent<MeshFilter>() == null) m_bladeFlareGo.AddComponent<MeshFilter>();
            if (m_bladeFlareGo.GetComponent<MeshRenderer>() == null) m_bladeFlareGo.AddComponent<MeshRenderer>();

            // Without an assigned material a Resources fallback is tried; if that also yields
            // nothing, Use is cleared so Update draws nothing.
            if (m_material == null)
            {
                m_material = Resources.Load("Prefab/role/monster/blade") as Material;
                if (m_material != null)
                {
                    m_bladeFlareGo.GetComponent<Renderer>().material = m_material;
                }
                else
                {
                    Use = false;
                }
            }
            else
            {
                m_bladeFlareGo.GetComponent<Renderer>().material = m_material;
            }

            if (m_bladeFlareMesh == null)
            {
                m_bladeFlareMesh = new Mesh();
                m_bladeFlareMesh.name = transform.name + "BladeFlareMesh";
            }
            m_bladeFlareGo.GetComponent<MeshFilter>().mesh = m_bladeFlareMesh;
            // Squared thresholds are computed only when the trail object is first created.
            m_minVertexDistanceSqr = m_minVertexDistance * m_minVertexDistance;
            m_maxVertexDistanceSqr = m_maxVertexDistance * m_maxVertexDistance;
        }
        m_lastPosition = slot.position;
    }

    private void OnDisable()
    {
        // The trail object has no parent, so it is destroyed here rather than along with this
        // component's GameObject.
        Destroy(m_bladeFlareGo);
    }

    private void Update()
    {
        if (!m_use || !m_tipTransform)
            return;

        if (m_emit && m_emitTime != 0)
        {
            m_emitTime -= Time.deltaTime;
            // An exact zero becomes -1 so the next check switches emitting off; a zero left in
            // place would be skipped by the outer test on every later frame.
            if (m_emitTime == 0)
            {
                m_emitTime = -1;
            }
            if (m_emitTime < 0)
            {
                m_emit = false;
            }
        }

        // Without a main camera the whole rest of the frame is skipped, including expiry and the
        // mesh rebuild.
        if (!Camera.main)
        {
            return;
        }

        float sqrMag = ((m_lastPosition) - m_tipTransform.position).sqrMagnitude;

        if (m_emit && sqrMag > m_minVertexDistanceSqr)
        {
            bool addNewPoint = false;


            // Fewer than three points give no two segments to measure an angle between, so any
            // sufficient movement adds a point.
            if (m_points.Count < 3)
            {
                addNewPoint = true;
            }
            else
            {
                // a and b are the last two segments of the tip path, and their angle is compared
                // against m_maxAngle.
                Vector3 a = m_points[m_points.Count - 2].tipPostion - m_points[m_points.Count - 3].tipPostion;
                Vector3 b = m_points[m_points.Count - 1].tipPostion - m_points[m_points.Count - 2].tipPostion;

                if (Vector3.Angle(a, b) > m_maxAngle || sqrMag > m_maxVertexDistanceSqr)
                {
                    addNewPoint = true;
                }
            }

            if (addNewPoint)
            {
                Point temPoint = new Point();
                temPoint.basePosition = m_baseTransform.position;
                temPoint.tipPostion = m_tipTransform.position;
                temPoint.timeCreated = Time.time;
                m_points.Add(temPoint);
                // Resetting the reference means the tip must again travel the minimum distance
                // before the next point.
                m_lastPosition = m_tipTransform.position;

                if (m_useInterpolation)
                {
                    // The first raw point gets one smoothed entry. Each later one reserves
                    // subdivisions+1 entries that start as the new point and are replaced by curve
                    // nodes once four raw points exist.
                    if (m_points.Count == 1)
                    {
                        m_smoothedPoints.Add(temPoint);
                    }
                    else if (m_points.Count > 1)
                    {
                        for (int i = 0; i < m_subdivisions + 1; i++)//column
                        {
                            m_smoothedPoints.Add(temPoint);
                        }
                    }

                    if (m_points.Count >= 4)//examiner the number of point which used to insert.
                    {
                        IEnumerable<Vector3> PSInterpolationTipNodes = Interpolate.NewCatmullRom(new Vector3[]{

													m_points[m_points.Count-4].tipPostion,
													m_points[m_points.Count-3].tipPostion,
													m_points[m_points.Count-2].tipPostion,
													m_points[m_points.Count-1].tipPostion
													}, m_subdivisions, false);

                        IEnumerable<Vector3> PSInterpolationBaseNodes = Interpolate.NewCatmullRom(new Vector3[]{

													m_points[m_points.Count-4].basePosition,
													m_points[m_points.Count-3].basePosition,
													m_points[m_points.Count-2].basePosition,
													m_points[m_points.Count-1].basePosition
													}, m_subdivisions, false);

                        List<Vector3> InterpolationTipListForindex = new List<Vector3>(PSInterpolationTipNodes);
                        List<Vector3> InterpolationBaseListForindex = new List<Vector3>(PSInterpolationBaseNodes);

                        float quadTime1 = m_points[m_points.Count - 4].timeCreated;
                        float quadTime2 = m_points[m_points.Count - 1].timeCreated;

                        for (int i = 0; i < InterpolationTipListForindex.Count; i++)
                        {
                            // Aligns the node list with the end of the smoothed list so the last
                            // node lands on the last entry. For example, 10 smoothed entries and 5
                            // nodes map i=0..4 to indexes 5..9; any index below 0 is skipped.
                            int index = m_smoothedPoints.Count - (InterpolationTipListForindex.Count - i);
                            if (index > -1 && index < m_smoothedPoints.Count)
                            {
                                Point pointTemp = new Point();
                                pointTemp.basePosition = InterpolationBaseListForindex[i];
                                pointTemp.tipPostion = InterpolationTipListForindex[i];
                                // Node times are spread linearly from the oldest to the newest of
                                // the four raw points, so fade follows position along the curve.
                                pointTemp.timeCreated = Mathf.Lerp(quadTime1, quadTime2, (float)i / (float)InterpolationTipListForindex.Count);
                                m_smoothedPoints[index] = pointTemp;
                            }
                        }
                    }
                    else
                    {
                        // Before four raw points exist no curve is built, so the newest raw and
                        // smoothed entries simply take the current base and tip.
                        m_points[m_points.Count - 1].basePosition = m_baseTransform.position;
                        m_points[m_points.Count - 1].tipPostion = m_tipTransform.position;

                        m_smoothedPoints[m_smoothedPoints.Count - 1].basePosition = m_baseTransform.position;
                        m_smoothedPoints[m_smoothedPoints.Count - 1].tipPostion = m_tipTransform.position;
                    }

                }
            }
            else
            {
                // No new point was needed, so the newest point follows the blade to keep the trail
                // end attached to it.
                if (m_points.Count > 0)
                {
                    m_points[m_points.Count - 1].basePosition = m_baseTransform.position;
                    m_points[m_points.Count - 1].tipPostion = m_tipTransform.position;
                }
                if (m_useInterpolation && m_smoothedPoints.Count > 0)
                {
                    m_smoothedPoints[m_smoothedPoints.Count - 1].basePosition = m_baseTransform.position;
                    m_smoothedPoints[m_smoothedPoints.Count - 1].tipPostion = m_tipTransform.position;
                }
            }
        }

        // remove the last line segment - when it gets too old (排除寿命过期的点)
        RemoveOldPoints(m_points);
        // Once every point has expired the mesh is emptied, because the drawing step below only
        // rebuilds it when at least two points remain.
        if (m_points.Count == 0)
        {
            m_bladeFlareMesh.Clear();
        }
        if (m_useInterpolation)
        {
            RemoveOldPoints(m_smoothedPoints);
            if (m_smoothedPoints.Count == 0) { m_bladeFlareMesh.Clear(); }
        }


        //select the list
        List<Point> currSelectedList = null;
        if (m_useInterpolation) { currSelectedList = m_smoothedPoints; }
        else { currSelectedList = m_points; }

        //line draw function
        if (currSelectedList.Count > 1)
        {
            // Two vertices per point and six indices per gap: 5 points give 10 vertices and 4*6 =
            // 24 triangle indices.
            int lineNum = currSelectedList.Count * 2;
            int trianglesNum = (currSelectedList.Count - 1) * 2 * 3;

            Vector3[] vertices = new Vector3[lineNum];
            Vector2[] uvs = new Vector2[lineNum];
            Color[] colors = new Color[lineNum];
            int[] triangles = new int[trianglesNum];

            for (int i = 0; i < currSelectedList.Count; i++)
            {
                Point temp = m_useInterpolation ? m_smoothedPoints[i] : m_points[i];

                // Age as a fraction of lifetime, 0 when new and 1 at expiry; a lifetime of 1 and
                // an age of 0.25 give 0.25.
                float time = (Time.time - temp.timeCreated) / m_lifeTime;
                Color color = Color.Lerp(Color.white, Color.clear, time);

                if (m_colors != null && m_colors.Length > 0)
                {
                    // Example with 3 colours and time 0.75: colorTime 1.5, min 1, max 2, lerp 0.5,
                    // which gives halfway between the second and third colour. The clamps keep
                    // both indexes in range; a single colour gives indexes 0 and 0.
                    float colorTime = time * (m_colors.Length - 1);
                    float min = Mathf.Floor(colorTime);
                    float max = Mathf.Clamp(Mathf.Ceil(colorTime), 1, m_colors.Length - 1);
                    float lerp = Mathf.InverseLerp(min, max, colorTime);

                    if (min >= m_colors.Length) min = m_colors.Length - 1;
                    if (min < 0) min = 0;
                    if (max >= m_colors.Length) max = m_colors.Length - 1;
                    if (max < 0) max = 0;

                    color = Color.Lerp(m_colors[(int)min], m_colors[(int)max], lerp);
                }

                float size = 0f;
                if (m_sizes != null && m_sizes.Length > 0)
                {
                    float sizeTime = time * (m_sizes.Length - 1);
                    float min = Mathf.Floor(sizeTime);
                    float max = Mathf.Clamp(Mathf.Ceil(sizeTime), 1, m_sizes.Length - 1);
                    float lerp = Mathf.InverseLerp(min, max, sizeTime);

                    if (min >= m_sizes.Length) min = m_sizes.Length - 1;
                    if (min < 0) min = 0;
                    if (max >= m_sizes.Length) max = m_sizes.Length - 1;
                    if (max < 0) max = 0;

                    size = Mathf.Lerp(m_sizes[(int)min], m_sizes[(int)max], lerp);
                }

                // upDir spans base to tip. Each end is pushed out by size/2 of that span, so size
                // 0 places the vertices exactly at base and tip, and size 1 extends each end by
                // half the blade length.
                Vector3 upDir = temp.tipPostion - temp.basePosition;
                vertices[i * 2] = temp.basePosition - upDir * (size * 0.5f);
                vertices[i * 2 + 1] = temp.tipPostion + upDir * (size * 0.5f);

                colors[i * 2] = color;
                colors[i * 2 + 1] = color;

                // U runs along the trail from 0 toward (Count-1)/Count; V is 0 at the base edge
                // and 1 at the tip edge.
                float uvFactor = (float)i / (float)currSelectedList.Count;

                uvs[i * 2].x = uvFactor;
                uvs[i * 2].y = 0f;
                uvs[i * 2 + 1].x = uvFactor;
                uvs[i * 2 + 1].y = 1.0f;

                if (i > 0)
                {
                    // The gap between points i-1 and i forms a quad from vertices 2i-2, 2i-1, 2i
                    // and 2i+1, split into two triangles.
                    triangles[(i - 1) * 6] = i * 2 - 2;
                    triangles[(i - 1) * 6 + 1] = i * 2 - 1;
                    triangles[(i - 1) * 6 + 2] = i * 2;

                    triangles[(i - 1) * 6 + 3] = i * 2 + 1;
                    triangles[(i - 1) * 6 + 4] = i * 2;
                    triangles[(i - 1) * 6 + 5] = i * 2 - 1;
                }
            }

            // Clearing first means the old triangle list never refers to vertices missing from a
            // shorter new vertex array.
            m_bladeFlareMesh.Clear();
            m_bladeFlareMesh.vertices = vertices;
            m_bladeFlareMesh.colors = colors;
            m_bladeFlareMesh.uv = uvs;
            m_bladeFlareMesh.triangles = triangles;

            // Time wrapped into 0..π, so the sine passed to the shader stays within 0..1.
            float lerpUV = (Time.time) % Mathf.PI;
            if(m_bladeFlareGo!=null)
                m_bladeFlareGo.GetComponent<Renderer>().material.SetFloat("_UVOffset", Mathf.Sin(lerpUV));
        }
    }

    /// <summary>
    /// Collects expired entries first and removes them afterwards, so the list is not changed while
    /// it is being scanned; an entry that appears several times is collected and removed once per
    /// occurrence.
    /// </summary>
    private void RemoveOldPoints(List<Point> pointList)
    {
        List<Point> removeTarget = new List<Point>();
        for (int i = 0; i < pointList.Count; i++)
        {
            if (Time.time - pointList[i].timeCreated > m_lifeTime)
            {
                removeTarget.Add(pointList[i]);
            }
        }

        for (int k = 0; k < removeTarget.Count; k++)
        {
            pointList.Remove(removeTarget[k]);
        }
    }

}

#endregion
