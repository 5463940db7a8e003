/*
 * Shows a small text tip whose backing sprite grows to fit the label. SetText writes the text and
 * sets the box height to the label height plus 55, so a 40-high label gives a 95-high box. A click
 * on the background sprite closes the scene.
 */
using UnityEngine;
using Common;

/// <summary>
/// 高层只用Set方法传值,不能更改代码
/// </summary>
public class DescribeTips : UIScene 
{
	UISprite m_bg;
	UISprite m_describleBg;
	UILabel m_Label;
	
	const int m_bgHeighter = 55;	//背景到文字的高度的差值

    protected override void OnUIResLoaded()
    {
		m_describleBg = base.rootTransform.Find("Offset/MiniTips").GetComponent<UISprite>();
		m_Label = base.rootTransform.Find("Offset/MiniTips/Label").GetComponent<UILabel>();
		m_bg = base.rootTransform.Find("Offset/MiniTips/Bg").GetComponent<UISprite>();
		
		UIEventListener.Get(m_bg.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_Close);
    }
	
	/// <summary>
	/// 设置背景框的高度
	/// </summary>
	void SetHeight()
	{
		//根据文字的高度来定背景的高度，最后所的背景高度要比文字高度大一些55
		m_describleBg.height = m_Label.height + m_bgHeighter;
	}

    /// <summary>
    /// 设置文字
    /// </summary>
    /// <param name="content"></param>
    public void SetText(string content)
    {
        // Null or empty input is ignored, so the previous text and box height stay as they were.
        if (string.IsNullOrEmpty(content))
            return;
        m_Label.text = content;
        SetHeight();
    }
	
	void OnClick_Close(GameObject go)
	{
		UIManager.Instance.CloseScene(this);
	}
}
