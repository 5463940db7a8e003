/*
 * Shows a timed progress bar that fills, or drains, at a constant rate and closes itself when the
 * bar reaches its end. SetInfo, or later ChangeTime, turns a duration in seconds into a per-second
 * fill rate. Once the UI resources are loaded, Update moves the sprite fill by that rate each
 * frame. When the bar completes, Update closes the scene and then calls the optional callback.
 */
using Goods;
using UnityEngine;

public class ProgressBarPanel : UIScene
{
    private float m_rate;

    private UILabel m_info;

    private UISprite m_bar;

    private OnTimeout m_fun;

    private float m_time;

    private float m_totleTime;

    private bool m_change = true;

    private string m_wordsInfo = string.Empty;

    public ulong m_code;

    protected override void OnUIResLoaded()
    {
        // SetInfo, ChangeTime and Update all use m_bar, and SetInfo also uses m_info, so they
        // depend on this having run. The bar starts empty.
        this.m_bar = base.rootGameObject.transform.FindChild("Anchor/Offset/process").GetComponent<UISprite>();
        this.m_info = base.rootGameObject.transform.FindChild("Anchor/Offset/Label").GetComponent<UILabel>();
        this.m_bar.fillAmount = 0f;
    }

    private void Update()
    {
        if (!base.hasLoaded)
        {
            return;
        }

        // m_rate is fill per second: SetInfo with time 2 gives 0.5, so a forward bar goes from 0
        // to 1 in 2 seconds.
        this.m_bar.fillAmount += Time.deltaTime * this.m_rate;

        // m_time counts down the seconds left and is floored at 0. Completion is decided by the
        // fill, not by this value.
        this.m_time -= Time.deltaTime;
        if (m_time < 0f)
        {
            m_time = 0f;
        }

        // Completion needs fillAmount to land exactly on 1, or on 0 for a reverse fill; NGUI clamps
        // fillAmount to 0..1, so a forward fill stops at 1 and a reverse fill stops at 0. m_change
        // makes the close and callback run once.
        bool isFinished = this.m_rate < 0f ? this.m_bar.fillAmount == 0f : this.m_bar.fillAmount == 1f;
        if (isFinished && this.m_change)
        {
            this.m_change = false;
            // The scene is closed before the callback runs.
            Close();
            if (m_fun != null)
            {
                m_fun();
            }
        }
    }

    // 设置进度条参数
    public void SetInfo(string info, float time, bool isLeftDirction = true, OnTimeout fun = null)
    {
        if (isLeftDirction)
        {
            this.m_rate = 1f / time;
        }
        else
        {
            // A reverse fill starts full and drains at the negated rate, e.g. time 4 gives -0.25
            // per second.
            this.m_bar.fillAmount = 1f;
            this.m_rate = -(1f / time);
        }
        this.m_wordsInfo = info;
        this.m_time = time;
        this.m_info.text = info;
        this.m_totleTime = time;
        this.m_fun = fun;
    }

    // 更改倒计时
    public void ChangeTime(float time, bool isLeftDirction = true)
    {
        if (isLeftDirction)
        {
            // Recomputes the rate from the current fill so the rest of the bar finishes in time
            // seconds: fill 0.4 and time 3 give (1 - 0.4) / 3 = 0.2 per second. In the reverse
            // branch, fill 0.4 and time 2 give -0.2.
            m_rate = (1 - m_bar.fillAmount) / time;
        }
        else
        {
            m_rate = -m_bar.fillAmount / time;
        }

        this.m_totleTime = time;
        this.m_time = time;
    }



    public void Close()
    {
        Common.UIManager.Instance.CloseScene(this, true);

        // 清空
        this.m_code = 0;
    }
}
