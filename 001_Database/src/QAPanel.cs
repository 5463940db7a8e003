/*
 * Drives a quiz panel that follows the quiz phase reported by DailyManager, switching between
 * prepare, answering and last-result views. Update polls the phase every frame and calls ChangeTo,
 * which rebuilds a view only when the phase differs from m_state. That makes resetting m_state to
 * None the way to force a rebuild. Network signals feed answer results and reward totals into the
 * labels. A clicked answer is sent once per question and followed by a 3-2-1 countdown coroutine
 * that blocks further clicks. When it ends, the state is reset so the next question is built.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class QAPanel : MonoBehaviour
{
    /// <summary>
    /// Resource path of the particle effect that PlayEffect loads once and reuses on every answered
    /// slot.
    /// </summary>
    private const string KEffectPrefab = "VFX/ui/vfx_25_47";
    private UILabel m_rate;
    private UILabel m_remainTime;
    private UILabel m_remainTimeDesc;
    private UILabel m_rewardExp;
    private UILabel m_rewardGold;
    private UILabel m_rightAnswer;
    private UISprite m_tick;
    private Transform m_title;
    private Transform m_result;
    private Transform m_prepare;
    private Transform m_finish;

    /// <summary>
    /// Child paths of the four answer slots; slot index i here is also the 1-based answer number
    /// i+1 sent to the server.
    /// </summary>
    private string[] m_answerPath;
    private TState m_state;

    private Transform m_selectAnswer;
    private uint m_curQuestion;
    /// <summary>
    /// Static so the countdown coroutine, which runs on Root.coro rather than this object, can tell
    /// that the panel has been destroyed.
    /// </summary>
    private static bool s_isExist;

    private enum TState { None, ShowResult, QAPrepare, QATime, }

    private ulong m_startTime;
    /// <summary>
    /// Seconds left until the remaining-time label is next recomputed; Update refreshes it about
    /// once a second.
    /// </summary>
    private float m_timer;

    void Awake()
    {
        s_isExist = true;

        m_answerPath = new string[] { "Answer/A", "Answer/B", "Answer/C", "Answer/D", };

        // find
        m_rate = transform.FindChild("Rate/Val").GetComponent<UILabel>();
        m_remainTime = transform.FindChild("Time/Val").GetComponent<UILabel>();
        m_remainTimeDesc = transform.FindChild("Time/Desc").GetComponent<UILabel>();
        m_rewardExp = transform.FindChild("Reward/Exp").GetComponent<UILabel>();
        m_rewardGold = transform.FindChild("Reward/Money").GetComponent<UILabel>();
        m_tick = transform.FindChild("Tick").GetComponent<UISprite>();
        m_rightAnswer = transform.FindChild("Title/Answer/right").GetComponent<UILabel>();
        transform.FindChild("Desc").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.qa_description);

        m_title = transform.FindChild("Title");
        m_result = transform.FindChild("LastResult");
        m_prepare = transform.FindChild("Prepare");
        m_finish = transform.FindChild("Finish");


        // listen
        Game.Sig.QA.slot_OnRecvAnswerResult += this.OnAnswerResult;
        Game.Sig.QA.slot_OnRecvAnswerInfo += this.OnAnswerInfo;
        // A new question or last result only resets m_state, so the next Update rebuilds the view
        // for the current phase.
        Game.Sig.QA.slot_OnRecvQuestion += this.RefresState;
        Game.Sig.QA.slot_OnRecvLastResult += this.RefresState;

        // init
        var question = Daily.DailyManager.Instance.m_questions;
        // Reopening during answering, after at least one question but not all of them has been
        // answered, runs the countdown first.
        if (question != null && question.m_answerNum > 0 && question.m_answerNum < question.m_questionList.Count
            && Daily.DailyManager.Instance.isInQA())
        {
            ChangeTo(TState.QAPrepare);
            // In an active object, OnEnable runs after Awake and sets the state back to None, so
            // the next Update still re-applies the current phase.
            m_state = TState.QATime;
            Root.coro.StartCoroutine(this.ShowTick());
        }
    }

    void OnDestroy()
    {
        s_isExist = false;
        Game.Sig.QA.slot_OnRecvAnswerResult -= this.OnAnswerResult;
        Game.Sig.QA.slot_OnRecvAnswerInfo -= this.OnAnswerInfo;
        Game.Sig.QA.slot_OnRecvQuestion -= this.RefresState;
        Game.Sig.QA.slot_OnRecvLastResult -= this.RefresState;
    }

    void OnEnable()
    {
        // None never equals a real phase, so the first Update after enabling always builds a view.
        m_state = TState.None;
    }

    void Update()
    {

        if (Daily.DailyManager.Instance.isInQAPrepare())
        {
            ChangeTo(TState.QAPrepare);
        }
        else if (Daily.DailyManager.Instance.isInQA())
        {
            ChangeTo(TState.QATime);
        }
        else if (m_state != TState.ShowResult)
        {
            ChangeTo(TState.ShowResult);
        }

        if (m_state == TState.QAPrepare || m_state == TState.QATime)
        {
            m_timer -= Time.deltaTime;

            if (m_timer < 0)
            {
                m_timer = 1.0f;
                // Seconds left in the phase: prepare ends at start+prepare, answering at
                // start+prepare+qa. E.g. start 1000, prepare 60, qa 300, now 1100 gives 260.
                ulong startCnt = (ulong)(m_state == TState.QAPrepare ? Daily.DailyManager.Instance.m_questions.m_startTime + (ulong)Daily.DailyManager.Instance.m_qaPrepareTime - GameTime.GetCurTime : Daily.DailyManager.Instance.m_questions.m_startTime + (ulong)Daily.DailyManager.Instance.m_qaTime + (ulong)Daily.DailyManager.Instance.m_qaPrepareTime - GameTime.GetCurTime);
                ulong min = startCnt / 60;
                ulong sec = startCnt % 60;
                // E.g. 260 seconds gives min 4 and sec 20, shown as "04:20".
                m_remainTime.text = string.Format("{0}:{1}", min.ToString("00"), sec.ToString("00"));
            }
        }
    }

    void ChangeTo(TState st)
    {
        // A repeated phase is a no-op; callers force a rebuild by setting m_state to None first.
        if (m_state == st)
            return;

        m_state = st;

        // set active
        if (m_result)
            m_result.gameObject.SetActive(st == TState.ShowResult);
        if (m_title)
            m_title.gameObject.SetActive(st == TState.QATime);
        if (m_prepare)
            m_prepare.gameObject.SetActive(st == TState.QAPrepare);
        if (m_finish)
            m_finish.gameObject.SetActive(st == TState.QATime);

        switch (m_state)
        {
            case TState.QATime:
                SetupQuestion();
                break;
            case TState.QAPrepare:
                SetupPrepare();
                break;
            case TState.ShowResult:
                SetupResult();
                break;
        }
    }

    void SetupResult()
    {
        if (m_remainTimeDesc)
            m_remainTimeDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.qa_none);
        if (m_remainTime)
            m_remainTime.text = "";
        // Passing null shows zero rewards and an empty rate.
        OnAnswerInfo(null);

        var last = Daily.DailyManager.Instance.m_lastQAResult;

        if (m_result)
        {
            // first
            m_result.FindChild("Top/Name").GetComponent<UILabel>().text = (last != null && last.m_playerName.Count > 0 ? last.m_playerName[0] : Locale.TextManager.GetText_S(Locale.TextDef.A_4));

            // lucky
            var listRoot = m_result.FindChild("Lucky/List/Grid");
            // The grid's first child is both the template for new rows and the first row to be
            // reused.
            var tmpl = listRoot == null ? null : listRoot.GetChild(0);
            if (tmpl)
            {
                int chdIdx = 0;

                // first add
                for (int i = 1; last != null && i < last.m_playerName.Count; ++chdIdx, ++i) // i = 0 first
                {
                    GameObject item = null;
                    if (chdIdx < listRoot.childCount)
                    {
                        item = listRoot.GetChild(chdIdx).gameObject;
                    }
                    else
                    {
                        item = NGUITools.AddChild(listRoot.gameObject, tmpl.gameObject);
                    }
                    item.SetActive(true);
                    item.name = i.ToString();

                    var lbl = item.transform.FindChild("Name").GetComponent<UILabel>();
                    lbl.text = last.m_playerName[i];
                }

                // hide unused item
                for (; chdIdx < listRoot.childCount; ++chdIdx)
                {
                    listRoot.GetChild(chdIdx).gameObject.SetActive(false);
                }

                // The grid is repositioned and the scroll view reset so that rows shown or hidden
                // are laid out from the top.
                listRoot.GetComponent<UIGrid>().repositionNow = true;
                listRoot.parent.GetComponent<UIScrollView>().ResetPosition();
            }
        }
    }

    /// <summary>
    /// Questions already sent, so each question is answered at most once; cleared whenever the
    /// question view is rebuilt.
    /// </summary>
    List<uint> m_answered = new List<uint>();
    void SetupQuestion()
    {
        m_answered.Clear();
        OnAnswerInfo(Daily.DailyManager.Instance.m_answerInfo);
        if (m_remainTimeDesc)
            m_remainTimeDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.qa_end);
        if (m_rightAnswer)
            m_rightAnswer.gameObject.SetActive(false);
        m_selectAnswer = null;
        // Zero until a question is shown; clicks in the meantime send 0 as the question id.
        m_curQuestion = 0;

        var question = Daily.DailyManager.Instance.m_questions;
        if (m_title != null && question != null)
        {
            if (m_finish)
                m_finish.gameObject.SetActive(question.m_answerNum >= question.m_questionList.Count);
            m_title.gameObject.SetActive(question.m_answerNum < question.m_questionList.Count);
            if (question.m_answerNum < question.m_questionList.Count)
            {
                // m_answerNum counts the questions answered, so it is also the index of the next
                // question.
                var cur = question.m_questionList[(int)question.m_answerNum];
                var cfg = Database.Cfgquestion.Get((int)cur.m_questionID);
                m_curQuestion = cur.m_questionID;

                // A question id missing from config shows a "no config" text with the id instead
                // of the question.
                m_title.FindChild("Question").GetComponent<UILabel>().text = cfg != null ? cfg.question : "no config " + cur.m_questionID;

                for (int i = 0; i < m_answerPath.Length && i < cur.m_answers.Count; ++i)
                {
                    UILabel lbl = m_title.FindChild(m_answerPath[i] + "/Val").GetComponent<UILabel>();
                    // cur.m_answers[i] picks which config answer goes into slot i, so the order
                    // shown comes from the server message.
                    lbl.text = this.GetAnswer(cfg, cur.m_answers[i]);
                    lbl.transform.parent.FindChild("Result").gameObject.SetActive(false);
                    var parameter = UIEventListener.Get(lbl.transform.parent.gameObject);
                    // Clicks report the 1-based slot number, not the config answer number.
                    parameter.parameter = i + 1;
                    parameter.onClick = OnClickAnswer;
                    // Selection and result marks from the previous question are cleared on every
                    // rebuild.
                    lbl.transform.parent.FindChild("Sel").gameObject.SetActive(false);
                }
            }
        }
    }

    void SetupPrepare()
    {
        if (m_remainTimeDesc)
            m_remainTimeDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.qa_start);
        OnAnswerInfo(null);
        if (m_prepare)
        {
            m_prepare.FindChild("Val").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.qa_prepare_tips);
        }
    }

    /// <summary>
    /// Maps a config answer number 1 to 4 to its text; any other number, or a missing config, gives
    /// an empty string.
    /// </summary>
    string GetAnswer(Database.Cfgquestion q, byte idx)
    {
        if (q == null)
            return "";

        string t = "";
        switch (idx)
        {
            case 1: t = q.answer1; break;
            case 2: t = q.answer2; break;
            case 3: t = q.answer3; break;
            case 4: t = q.answer4; break;
        }
        return t;
    }

    void OnClickAnswer(GameObject go)
    {
        // The slot is stored even when the answer is not sent, so OnAnswerResult marks the last
        // slot clicked.
        m_selectAnswer = go.transform;
        var idx = (int)go.GetComponent<UIEventListener>().parameter;

        // Clicks during the countdown, or on a question already answered, are ignored.
        if (!m_isInTick && !m_answered.Exists(o => o == m_curQuestion))
        {
            // send
            Daily.DailyManager.Instance.SendAnswer(m_curQuestion, idx);
            m_answered.Add(m_curQuestion);
        }
    }

    private void RefresState()
    {
        m_state = TState.None;
    }

    private void OnAnswerInfo(Network.Messages.GS2U_PlayerAnswerInfo msg)
    {
        var question = Daily.DailyManager.Instance.m_questions;
        // Without a question list, the rate denominator falls back to 3.
        int questionMax = question == null ? 3 : question.m_questionList.Count;

        // reward
        if (m_rewardExp)
            m_rewardExp.text = msg == null ? "0" : msg.m_totalExp.ToString();
        if (m_rewardGold)
            m_rewardGold.text = msg == null ? "0" : msg.m_totalCoin.ToString();
        // rate
        if (m_rate)
            m_rate.text = msg == null ? "" : msg.m_trueNum + "/" + questionMax;
    }

    void OnAnswerResult(Network.Messages.GS2U_PlayerAnswerResult msg)
    {
        if (msg != null)
        {
            if (m_selectAnswer)
            {
                UISprite img = m_selectAnswer.FindChild("Result").GetComponent<UISprite>();
                img.gameObject.SetActive(true);
                // Any non-zero m_result counts as correct and picks the correct sprite; zero picks
                // the wrong one.
                UIResourPath.SetAllSprite(ResourceType.Public, img, msg.m_result != 0 ? "Choose_c1" : "Choose_c3");
				PlayEffect(m_selectAnswer);
            }

            if (m_rightAnswer)
            {
                m_rightAnswer.gameObject.SetActive(true);
                // m_trueAnswer is 1-based: 1 gives 'A' and 3 gives 'C'.
                char ch = (char)((int)'A' + (msg.m_trueAnswer - 1));
                m_rightAnswer.text = Locale.TextManager.GetText_S(Locale.TextDef.qa_right_answer) + ": " + ch.ToString();
            }

            // The countdown blocks further clicks and then resets the state, which moves the view
            // on to the next question.
            Root.coro.StartCoroutine(this.ShowTick());

            string result = "";
            if (msg.m_result != 0)
            {
                result = Locale.TextManager.GetText_S(Locale.TextDef.qa_answer_right);
            }
            else
            {
                result = Locale.TextManager.GetText_S(Locale.TextDef.qa_answer_wrong);
            }
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, result, null, null, 0, MsgPriority.Low, true, true);
        }
    }

    bool m_isInTick = false;
    /// <summary>
    /// Shows 3, 2 and 1 in turn. Each digit starts at 8x scale, holds for 0.2 s, then tweens to
    /// zero over 0.7 s, with 1 s per digit after a 1 s lead-in: about 4.6 s in all.
    /// </summary>
    System.Collections.IEnumerator ShowTick()
    {
        m_isInTick = true;

        yield return new WaitForSeconds(1.0f);

        // The coroutine outlives the panel, so it stops before touching m_tick once the panel is
        // destroyed.
        if (!s_isExist)
            yield break;

        m_tick.spriteName = "3";
        m_tick.transform.localScale = new Vector3(8.0f, 8.0f, 8.0f);
        yield return new WaitForSeconds(0.2f);

        if (!s_isExist)
            yield break;

        TweenScale.Begin(m_tick.gameObject, 0.7f, Vector3.zero);
        yield return new WaitForSeconds(1.0f);

        if (!s_isExist)
            yield break;

        m_tick.spriteName = "2";
        m_tick.transform.localScale = new Vector3(8.0f, 8.0f, 8.0f);
        yield return new WaitForSeconds(0.2f);

        if (!s_isExist)
            yield break;

        TweenScale.Begin(m_tick.gameObject, 0.7f, Vector3.zero);
        yield return new WaitForSeconds(1.0f);

        if (!s_isExist)
            yield break;

        m_tick.spriteName = "1";
        m_tick.transform.localScale = new Vector3(8.0f, 8.0f, 8.0f);
        yield return new WaitForSeconds(0.2f);

        if (!s_isExist)
            yield break;

        TweenScale.Begin(m_tick.gameObject, 0.7f, Vector3.zero);
        yield return new WaitForSeconds(1.0f);

        // After the last wait only fields are written, so no existence check is made. Resetting to
        // None makes the next Update rebuild the current phase.
        m_state = TState.None;
        m_isInTick = false;
    }

    private Transform m_effect;
    private void PlayEffect(Transform parent)
    {
        // The effect is loaded from the pool only once; if loading fails, no effect plays and the
        // next call tries again.
        if (m_effect == null)
        {
			Object obj = Res.ResManager.Instance.LoadAssetsFromPool (KEffectPrefab, GameObjectPool.vfxPool);
            if (obj)
            {
                m_effect = (obj as GameObject).transform;
                m_effect.name = "effect";
                Common.UnityUtils.SetLayerRecursively(m_effect, gameObject.layer);
            }
        }

        if (m_effect != null)
        {
            // The single effect instance moves under the newly selected slot, leaving whichever
            // slot it was under before.
            m_effect.parent = parent;
            m_effect.localPosition = Vector3.zero;
            m_effect.localScale = Vector3.one;
            m_effect.gameObject.SetActive(true);

            ParticleSystem[] partSyses = m_effect.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem ps in partSyses)
            {
                ps.Play();
            }
        }
    }
}
