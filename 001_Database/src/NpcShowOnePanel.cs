using Common;
using UnityEngine;

/// <summary>
/// Plays a single-speaker show: each line's speaker name and text, the text typed out, then the
/// line's wait in seconds before the next. A tap finishes the typing, or skips the wait. After
/// the last line the panel closes and the other UI shows again.
/// </summary>
public class NpcShowOnePanel : UIScene
{
    private UILabel m_nameLab;
    private UILabel m_contentLab;

    private ShowOneModel m_model;
    private int m_contentIndex;
    private TypeWriterState m_typeWriterState;
    private float m_delayTime;

    /// <summary>
    /// Assigning a model starts it from its first line once the view is loaded.
    /// </summary>
    public ShowOneModel Model
    {
        get { return m_model; }
        set
        {
            m_model = value;
            m_contentIndex = 0;
            if (hasLoaded)
            {
                Draw();
            }
        }
    }

    protected override void OnUIResLoaded()
    {
        Transform content = rootTransform.Find("Anchor/Offset/Content");
        m_nameLab = content.Find("Name").GetComponent<UILabel>();
        m_contentLab = content.Find("ContentLabel").GetComponent<UILabel>();
        UIEventListener.Get(rootTransform.Find("Anchor/Offset/Bg").gameObject).onClick += OnClickMask;
        if (m_model != null)
        {
            Draw();
        }
    }

    public override void OnUpdate()
    {
        switch (m_typeWriterState)
        {
            case TypeWriterState.Typing:
                // Typing is done once the label has no UITypeWriter left.
                if (m_contentLab.GetComponent<UITypeWriter>() == null)
                {
                    m_typeWriterState = TypeWriterState.Delaying;
                }
                break;
            case TypeWriterState.Delaying:
                m_delayTime -= Time.deltaTime;
                if (m_delayTime <= 0f)
                {
                    m_typeWriterState = TypeWriterState.DelayDone;
                }
                break;
            case TypeWriterState.DelayDone:
                m_contentIndex++;
                Draw();
                break;
        }
    }

    private void Draw()
    {
        if (m_model == null || m_model.m_lstData == null || m_contentIndex >= m_model.m_lstData.Count)
        {
            CloseShowOnePanel();
            return;
        }
        ShowOneData data = m_model.m_lstData[m_contentIndex];
        m_nameLab.text = data.m_name + ":";
        WordwrapUtil.WrappedUILabel(m_contentLab, data.m_content);
        if (m_contentLab.GetComponent<UITypeWriter>() == null)
        {
            m_contentLab.gameObject.AddComponent<UITypeWriter>().Update();
        }
        m_delayTime = data.m_waitTime;
        m_typeWriterState = TypeWriterState.Typing;
    }

    private void OnClickMask(GameObject go)
    {
        switch (m_typeWriterState)
        {
            case TypeWriterState.Typing:
                UITypeWriter typeWriter = m_contentLab.GetComponent<UITypeWriter>();
                if (typeWriter != null)
                {
                    Destroy(typeWriter);
                    m_contentLab.text = m_model.m_lstData[m_contentIndex].m_content;
                }
                m_typeWriterState = TypeWriterState.Delaying;
                break;
            case TypeWriterState.Delaying:
                m_typeWriterState = TypeWriterState.DelayDone;
                break;
        }
    }

    public void CloseShowOnePanel()
    {
        m_model = null;
        m_typeWriterState = TypeWriterState.None;
        UIManager.Instance.ShowAll();
        UIManager.Instance.CloseScene(this);
    }
}
