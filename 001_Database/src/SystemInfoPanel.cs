/*
 * Shows short system messages as pooled, tweened labels. OnUIResLoaded finds the Describe template
 * under Anchor/Offset. SetInfo stores a message and shows it at once, or when the resources finish
 * loading. GetInfo hands out up to six cloned labels in a ring, creating each on first use and
 * then reusing them in turn, so no more than six are built.
 */
using UnityEngine;

// 系统信息面板
public class SystemInfoPanel : UIScene
{
    private class Info
    {
        public UILabel lab;
        public SystemInfoTween labTween;
        public SystemInfoTween bgsprTween;

        /// <summary>
        /// Expects a UILabel and a SystemInfoTween on the node and another SystemInfoTween on its
        /// BackGround child.
        /// </summary>
        public Info(Transform trs)
        {
            this.lab = trs.GetComponent<UILabel>();
            this.labTween = trs.GetComponent<SystemInfoTween>();
            this.bgsprTween = trs.FindChild("BackGround").GetComponent<SystemInfoTween>();
        }
        // 显示信息
        public void SetInfo(string str)
        {
            this.lab.text = str;
            this.labTween.Play();
            this.bgsprTween.Play();
        }
    }

    // 偏移位置
    private UnityEngine.Transform m_offset;

    private UnityEngine.Transform cloneTrs = null;

    private const int maxCount = 6;

    private SystemInfoPanel.Info[] infos = new SystemInfoPanel.Info[6];

    private int index = 0;

    // 获取下一个
    private SystemInfoPanel.Info GetInfo()
    {
        // The index wraps after 6: the seventh call reuses slot 0 and restarts its tweens with the
        // new text.
        this.index = (this.index >= 6) ? 0 : this.index;
        var info = this.infos[this.index];
        if (info == null)
        {
            var goClone = NGUITools.AddChild(this.m_offset.gameObject, this.cloneTrs.gameObject);
            info = new SystemInfoPanel.Info(goClone.transform);
            this.infos[this.index] = info;
        }
        this.index++;
        return info;
    }

    private Vector3 endPos = new Vector3(0f, 150f, 0f);
    protected override void OnUIResLoaded()
    {
        this.m_offset = base.rootGameObject.transform.FindChild("Anchor/Offset");
        this.cloneTrs = m_offset.FindChild("Describe");
        ApplyInfo();
    }

    /// <summary>
    /// Pending message; only the latest one set before loading is kept.
    /// </summary>
    private string _info = null;

    public void SetInfo(string s)
    {
        _info = s;
        ApplyInfo();
    }

    private void ApplyInfo()
    {
        // Returns without change for empty text, after close or before load. OnUIResLoaded calls
        // this again so a pending message still appears.
        if (hasClosed || !base.hasLoaded || (string.IsNullOrEmpty(_info)))
        {
            return;
        }

        base.rootGameObject.SetActive(true);
        var info = GetInfo();
        if (info != null)
        {
            // A green prefix in NGUI colour markup. The pending text is cleared once shown.
            info.SetInfo("[00ff00]" + _info);
            _info = null;
        }
    }
}
