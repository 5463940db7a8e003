/*
 * Drives a traction line that stretches from one transform toward another. SetTractionType must
 * come before SetTarget, because SetTarget picks the endpoints by type, then sets the direction
 * and aims the object along it. Each Update, while both endpoints are set and the type is not
 * None, CalculateLength grows m_length by speed units per second. That length is written into the
 * line's z scale and the capture object's z offset. Penetrate grows to the configured maximum,
 * Unpenetrate stops at the target distance, and Capture reaches the target and plays its
 * animations, then follows the live distance after SetCapture. ReleaseTarget stops the updates.
 */
using UnityEngine;

public class VFXEffectTraction : VFXffect
{
    /// <summary>
    /// Current extent of the line along local z; callers can reset it through Length.
    /// </summary>
    private float m_length;
    /// <summary>
    /// From-to vector. CalculateDirection fixes it at SetTarget time, flattened to XZ for Capture,
    /// and SetDirection can replace it. Unpenetrate and Capture read its magnitude as the target
    /// distance each frame, so target movement after SetTarget does not change that limit.
    /// </summary>
    private Vector3 m_dir;

    private Transform m_fromTarget;
    private Transform m_ToTarget;

    private TractionType m_type;

    /// <summary>
    /// Upper bound that only the Penetrate type checks.
    /// </summary>
    private float m_maxLineLength;

    public enum TractionType
    {
        None = 0,
        Penetrate = 1,
        Unpenetrate = 2,
        Capture = 3,
        /// <summary>
        /// Flexible takes the implicit value 4, and CalculateLength has no case for it or for None,
        /// so the length stays put for these types.
        /// </summary>
        Flexible,
    }

    public GameObject m_tractionLine;

    public GameObject m_capture;

    /// <summary>
    /// False while a Capture line is still extending; SetCapture switches it to following the live
    /// distance, and SetTractionType turns it back off.
    /// </summary>
    private bool m_moveDir = false;   

    /// <summary>
    /// Growth rate in units per second: at 60 frames per second that is about 0.83 per frame.
    /// </summary>
    float speed = 50f; 

    public TractionType tractionType
    {
        get
        {
            return m_type;
        }
    }

    public void SetCapture()
    {
        m_moveDir = true;
    }

    public float Length
    {
        get
        {
            return m_length;
        }
        set
        {
            m_length = value;
        }
    }

    public void SetMaxLineLength(float length)
    {
        m_maxLineLength = length;
    }

    public void SetTractionType(TractionType type)
    {
        m_type = type;
        m_moveDir = false;
    }

    public void SetTarget(Transform from,Transform to)
    {
        // Penetrate uses the given transforms directly, while Unpenetrate and Capture use their
        // "slot_hit" children. Other types keep whatever endpoints were set before.
        if(m_type == TractionType.Penetrate)
        {
            m_fromTarget = from;
            m_ToTarget = to;
        }
        else if(m_type == TractionType.Unpenetrate || m_type == TractionType.Capture)
        {
            m_fromTarget = PelroTo.SlotTool.GetSlotTransform(from, "slot_hit");
            m_ToTarget = PelroTo.SlotTool.GetSlotTransform(to, "slot_hit");            
        }

        // The direction must be computed before Rotate; if either endpoint is null, m_dir keeps
        // its previous value.
        CalculateDirection();
        Rotate();
    }

    public void ReleaseTarget()
    {
        m_fromTarget = null;
        m_ToTarget = null;
    }

    private void CalculateDirection()
    {
        if (m_ToTarget != null && m_fromTarget != null)
        {
            m_dir = m_ToTarget.position - m_fromTarget.position;

            if (m_type == TractionType.Capture)
            {
                // Capture drops the vertical part, so its line stays level and its distance is the
                // horizontal one.
                m_dir = new Vector3(m_dir.x, 0, m_dir.z);
            }
        }
    }

    public void ReSetTractionLength()
    {
        if (m_tractionLine != null)
        {
            // A zero z scale collapses the line. m_length is left unchanged, so the next Update
            // rescales from its current value unless Length is reset.
            m_tractionLine.transform.localScale = new Vector3(1, 1, 0);
        }

        if (m_capture != null)
        {
            m_capture.transform.localPosition = Vector3.zero;
        }
    }

    private void CalculateLength()
    {
        switch (m_type)
        {
            case TractionType.Penetrate:
                {
                    // The check happens before growing, so the line can overshoot by one step:
                    // with a maximum of 10, a length of 9.5 and a step of 0.83, it ends at 10.33
                    // and then stops.
                    if(m_length <= m_maxLineLength)
                    {
                        m_length += speed*Time.deltaTime;
                        SetLineScale();
                    }
                }
                break;
            case TractionType.Unpenetrate:
                {
                    float distance = m_dir.magnitude;
                    if(distance - m_length > 0)
                    {
                        m_length += speed*Time.deltaTime;
                        // Example: with a distance of 5 and a length of 4.5, one step reaches
                        // 5.33, which is clamped to 5.
                        m_length = m_length>distance?distance:m_length;
                    }
                    else
                    {
                        m_length = distance;
                    }
                    SetLineScale();
                }
                break;
            case TractionType.Capture:
                {
                    float distance = m_dir.magnitude;
                    if (distance - m_length > 0 && !m_moveDir)
                    {
                        m_length += speed * Time.deltaTime;

                        // On the frame the length first passes the flat distance, it snaps to the
                        // live 3D distance and every Animation under m_capture plays.
                        if (m_length > distance)
                        {
                            m_length = (m_fromTarget.position - m_ToTarget.position).magnitude;
                            if(m_capture != null)
                            {
                                Animation[] anims = m_capture.GetComponentsInChildren<Animation>();
                                for(int i = 0;i<anims.Length;i++)
                                {                                   
                                    anims[i].Play();
                                }
                            }                           
                        }
                        
                    }
                    else if(m_moveDir)
                    {
                        // After SetCapture, the length tracks the live distance between the
                        // endpoints every frame instead of growing.
                        m_length = (m_fromTarget.position - m_ToTarget.position).magnitude;

                        if(m_length < 0.0f)
                        {
                            m_length = 0.0f;
                        }                       
                    }
                    SetLineScale();
                }
                break;

        }
    }

    private void SetLineScale()
    {
        if (m_tractionLine != null)
        {
            // The z scale equals m_length, so a mesh one unit long along z spans the current
            // length and the capture object sits at its tip.
            m_tractionLine.transform.localScale = new Vector3(1, 1, m_length);
        }

        if (m_capture != null)
        {
            m_capture.transform.localPosition = new Vector3(0, 0, m_length);
        }
    }

    private void Rotate()
    {
        // Turns the effect so that its local z, along which the line scales and the capture object
        // moves, points along m_dir.
        transform.rotation = Quaternion.LookRotation(m_dir);
    }

    public void SetDirection(Vector3 dir)
    {
        // Only replaces m_dir; the rotation stays as SetTarget left it, but Unpenetrate and
        // Capture distances use the new magnitude.
        m_dir = dir;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_fromTarget != null && m_ToTarget != null)
        {
            if (m_type != TractionType.None)
            {
                CalculateLength();
            }
        }
    }

    
}
