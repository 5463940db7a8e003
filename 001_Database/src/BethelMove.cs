/*
 * Moves a GameObject along a cubic Bézier curve through four points over m_time seconds, working
 * out each physics step's position with repeated lerps. Once time runs out, it calls the end
 * callback a single time, until PlayAgain restarts the clock and re-arms the callback.
 */
using UnityEngine;

public class BethelMove : MonoBehaviour {

    public delegate void MoveEndAction();

    public GameObject m_go;
    public Vector3 m_startPos;
    public Vector3 m_MovePosOne;
    public Vector3 m_MovePosTwo;
    public Vector3 m_endPos;
    public float m_time;
    public MoveEndAction m_EndAction;
    /// <summary>
    /// Set after m_EndAction runs so it fires once per run; PlayAgain clears it.
    /// </summary>
    private bool m_isaction;
    public float m_addspeedmode = 1.0f;
    public bool m_isNeedCloseWhenArrive = false;

    public void InitBethelMove(GameObject go,Vector3 startPos,Vector3 MovePosOne,Vector3 MovePosTwo,Vector3 endPos,float time,MoveEndAction EndAction = null,float addspeedmode = 1.0f, bool IsNeedCloseWhenArrive = false)
    {
        m_go = go;
        m_startPos = startPos;
        m_MovePosOne = MovePosOne;
        m_MovePosTwo = MovePosTwo;
        m_endPos = endPos;
        m_time = time;
        m_EndAction = EndAction;
        m_addspeedmode = addspeedmode;
        m_isNeedCloseWhenArrive = IsNeedCloseWhenArrive;
    }

    /// <summary>
    /// Time.time when the run began, set in Start and again by PlayAgain; elapsed time is measured
    /// from it.
    /// </summary>
    private float curttime;
    void Start()
    {
        curttime = Time.time;
    }
	
	void FixedUpdate ()
    {
        if (Time.time - curttime < m_time)
        {
            m_go.transform.position = GetPos(Time.time - curttime);
        }
        else
        {
            if (!m_isaction && m_EndAction != null)
            {
                m_EndAction();
                m_isaction = true;
            }
             
        }
	}
    private Vector3 GetPos(float time)
    {
        // The elapsed fraction is capped at 1.
        float t = time / m_time > 1.0f && time > 0.0f ? 1.0f : time / m_time;
        // Squaring eases the motion in: with m_addspeedmode 1 and half the time gone, t = 0.25; a
        // larger mode reaches 1 early, and Unity's Lerp clamps t to 1.
        t = m_addspeedmode * t * t;
        // Three levels of lerps between the four points produce the cubic curve point for t.
        Vector3 one = Vector3.Lerp(m_startPos, m_MovePosOne, t);
        Vector3 two = Vector3.Lerp(m_MovePosOne, m_MovePosTwo, t);
        Vector3 three = Vector3.Lerp(m_MovePosTwo, m_endPos, t);
        Vector3 oneone = Vector3.Lerp(one, two, t);
        Vector3 twotwo = Vector3.Lerp(two, three, t);
        Vector3 pos = Vector3.Lerp(oneone, twotwo, t);
        if (m_isNeedCloseWhenArrive && t >= 1.0f)
        {
            // Shrinking m_time to the elapsed time makes the next FixedUpdate take the else
            // branch, so the callback fires on arrival, not after the full duration.
            m_time = Time.time - curttime;
        }           
        return pos;
    }
    public void PlayAgain()
    {
        curttime = Time.time;
        m_isaction = false;
    }

}
