/*
 * Animates one force value on a label when that value changes. Callers set the post-change value
 * with Init or SetForce and report deltas through OnForceChanged. Deltas add up in m_forceChange.
 * Update starts the ShowForceChange coroutine whenever a delta is pending and no run is active.
 * The coroutine takes the whole pending total and counts the displayed value digit by digit from
 * the old value to the new one. It then holds the result and fades it out. A new delta arriving
 * during a run, or a run lasting past 12 seconds, hides everything and ends that run.
 */
using System;
using System.Collections;
using UnityEngine;
using Common;
using Database;
using PelroTo;
using MountAndPet;
using Goods;
using static Common.Global;
using PelnoTra;

class ForceChange : MonoBehaviour
{
    string      m_head = "";
    UILabel     m_changed;
    UILabel     m_changedEx;
    UISprite    m_flag;
    /// <summary>
    /// The force value after the pending change; the animation starts at this value minus the
    /// change and counts toward it.
    /// </summary>
    long        m_force;
    /// <summary>
    /// Signed sum of changes not yet shown. A nonzero value seen by a running animation makes it
    /// hide and stop, and Update then starts a fresh run for it.
    /// </summary>
    int         m_forceChange;
    /// <summary>
    /// Time the current run began, checked by Update against its 12-second limit.
    /// </summary>
    float       m_effTime;
    bool        m_effecting;
    /// <summary>
    /// Set by the fade tween's finish callback so the coroutine's polling loop can end.
    /// </summary>
    bool        m_tweenOver;
    bool        m_break;

    void Awake()
    {
        m_changed = transform.FindChild("Change/Val").GetComponent<UILabel>();
        m_changedEx = transform.FindChild("Change/ValEx").GetComponent<UILabel>();
        m_flag = transform.FindChild("Change/Flag").GetComponent<UISprite>();
        // Everything stays hidden until the first change is animated.
        SetVisible(false);
    }

    public void Init(long force, string head)
    {
        m_force = force;
        m_head = head;
    }

    public void SetForce(long force)
    {
        m_force = force;
    }

    void SetVisible(bool visible)
    {
        if (m_changed)
            m_changed.gameObject.SetActive(visible);
        if (m_changedEx)
            m_changedEx.gameObject.SetActive(visible);
        if (m_flag)
            m_flag.gameObject.SetActive(visible);
    }

    void Update()
    {
        // A run starts only when none is active and a change is pending; a run still active 12
        // seconds after it began is cut off and hidden.
        if (m_effecting == false && m_forceChange != 0)
        {
            m_effecting = true;
            StartCoroutine(ShowForceChange());
        }
        else if (m_effecting && Time.time - m_effTime > 12f)
        {
            m_effecting = false;
            SetVisible(false);
            StopAllCoroutines();
        }
    }

    public void OnForceChanged(long val)
    {
        // Zero is ignored so it cannot trigger a run; several calls before a run takes the total
        // are shown as one combined change.
        if (val != 0)
            m_forceChange += (int)val;
    }

    IEnumerator ShowForceChange()
    {
        m_effTime = Time.time;
        // The one-second delay batches nearby changes; if they cancel out, e.g. +50 then -50,
        // nothing is shown.
        yield return new WaitForSeconds(1f);
        if (m_forceChange == 0)
        {
            m_effecting = false;
            SetVisible(false);
            yield break;
        }
        long force = m_force;
        // Takes the pending total and clears it, so any later call counts as a new change that
        // aborts this run.
        int off = m_forceChange;
        m_forceChange = 0;
        m_tweenOver = false;
        if (m_changed)
        {
            m_changed.gameObject.SetActive(true);
            // Resets the opacity that a previous fade may have left at zero.
            m_changed.alpha = 1f;
            if (m_changedEx)
            {
                m_changedEx.gameObject.SetActive(true);
                m_changedEx.color = off > 0 ? Color.green : Color.red;
            }
            if (m_flag)
            {
                m_flag.gameObject.SetActive(true);
                // The arrow is rotated 90 degrees one way for a gain and the other way for a loss,
                // and tinted to match.
                m_flag.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, off > 0 ? 90 : -90));
                m_flag.color = off > 0 ? Color.green : Color.red;
            }
            string desc = ": ";
            char ch = off > 0 ? '+' : '-';
            string repr = Math.Abs(off).ToString();
            char[] numbers = repr.ToCharArray();
            int wait = 0;
            int factor;
            int c;
            int count = 0;

            // Display starts at the value before the change: m_force 1000 with off -25 gives 1025.
            force -= (int) off;
			for (int i = 0; i < numbers.Length; ++i)
				count += (numbers[i] - '0');
            // Frames per counting step come from the digit sum of the amount: off 25 has sum 7,
            // 60/7 is 8, capped to 3 and doubled to 6 frames; a digit sum above 60 gives 0 frames.
            wait = 60 / count;
            if (wait > 3)
                wait = 3;
            wait *= 2;
            // A loss shows the full amount and counts it down, most significant digit first.
            if (off < 0)
            {
                if (m_changedEx)
                {
                    // With the separate label present the amount goes there in its own colour;
                    // otherwise the sign and amount are appended to the main text.
                    m_changed.text = m_head + desc + force + "    ";
                    m_changedEx.text = "  " + new string(numbers);
                }
                else
                {
                    m_changed.text = m_head + desc + force + "    " + ch + "  " + new string(numbers);
                }
                yield return new WaitForSeconds(0.5f);
                if (m_forceChange != 0)
                {
                    m_effecting = false;
                    SetVisible(false);
                    yield break;
                }
                // Each digit steps the value by minus ten to the power of its place. For 1025 and
                // off -25 the tens digit takes two -10 steps to 1005 (amount "15", "05"), then
                // five -1 steps reach 1000 and "00".
                for (int i = 0; i < numbers.Length; ++i)
                {
                    factor = off > 0 ? 1 : -1;
                    c = numbers.Length - i - 1;
                    while (c-- > 0)
                        factor *= 10;
                    count = (numbers[i] - '0');
                    while (count-- > 0)
                    {
                        numbers[i] = (char)(count + '0');
                        force += factor;
                        if (m_changedEx)
                        {
                            m_changed.text = m_head + desc + force + "    ";
                            m_changedEx.text = "  " + new string(numbers);
                        }
                        else
                        {
                            m_changed.text = m_head + desc + force + "    " + ch + "  " + new string(numbers);
                        }
                        for (int j = 0; j < wait; ++j)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        // A new change arriving mid-count ends this run; Update restarts with the
                        // new total.
                        if (m_forceChange != 0)
                        {
                            m_effecting = false;
                            SetVisible(false);
                            yield break;
                        }
                    }
                }
            }
            else
            {
                // A gain starts the amount at all zeros and counts each digit up, least
                // significant first.
                char[] dispNum = new char[numbers.Length];
				for (int i = 0; i < numbers.Length; ++i)
                    dispNum[i] = '0';
                if (m_changedEx)
                {
                    m_changed.text = m_head + desc + force + "    ";
                    m_changedEx.text = "  " + new string(dispNum);
                }
                else
                {
                    m_changed.text = m_head + desc + force + "    " + ch + "  " + new string(dispNum);
                }
                yield return new WaitForSeconds(0.5f);
                if (m_forceChange != 0)
                {
                    m_effecting = false;
                    SetVisible(false);
                    yield break;
                }
                // Trace for m_force 1000, off +25: start 975, five +1 steps to 980 (amount "05"),
                // then two +10 steps to 1000 (amount "25").
                for (int i = numbers.Length - 1; i >= 0; --i)
                {
                    factor = off > 0 ? 1 : -1;
                    c = numbers.Length - i - 1;
                    while (c-- > 0)
                        factor *= 10;
                    count = (numbers[i] - '0');
                    for (int num = 1; num <= count; ++num)
                    {
                        dispNum[i] = (char)(num + '0');
                        force += factor;
                        if (m_changedEx)
                        {
                            m_changed.text = m_head + desc + force + "    ";
                            m_changedEx.text = "  " + new string(dispNum);
                        }    
                        else
                        {
                            m_changed.text = m_head + desc + force + "    " + ch + "  " + new string(dispNum);
                        }
                        for (int j = 0; j < wait; ++j)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        if (m_forceChange != 0)
                        {
                            m_effecting = false;
                            SetVisible(false);
                            yield break;
                        }
                    }
                }
            }
            // The counted value is now the final one; the amount and arrow are cleared.
            m_changed.text = m_head + desc + force;
            if (m_changedEx)
                m_changedEx.text = "";
            if (m_flag)
				m_flag.gameObject.SetActive(false);
			
            // Holds the result for two seconds, checking once per second for a new change.
            for (int i = 0; i < 2; ++i)
            {
                yield return new WaitForSeconds(1f);
                if (m_forceChange != 0)
                {
                    m_effecting = false;
                    SetVisible(false);
                    yield break;
                }
            }
            // Fades the main label out over one second; the loop below polls until the tween's
            // callback fires, or stops the tween and hides if a new change arrives.
            TweenAlpha ta = TweenAlpha.Begin(m_changed.gameObject, 1f, 0f);
            ta.onFinished.Add(new EventDelegate(() =>
                {
                    m_tweenOver = true;
                }));
            while (m_tweenOver == false)
            {
                if (m_forceChange != 0)
                {
                    m_tweenOver = true;
                    ta.enabled = false;
                    SetVisible(false);
                }
                yield return new WaitForEndOfFrame();
            }
        }
        // Reached after a full run and also when the main label is absent; marks the run as
        // finished so Update can start another.
        m_effecting = false;
        SetVisible(false);
    }
}
