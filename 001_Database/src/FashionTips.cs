using Common;
using Goods;
using UnityEngine;

/// <summary>
/// The tip of a fashion piece: its name in its quality's colour, where it comes from and its
/// battle power, placed beside the object clicked.
/// </summary>
public class FashionTips : UIScene
{
    private Transform m_offset;
    private UISprite m_background;
    private UILabel m_name;
    private UILabel m_desc;
    private UILabel m_battlePower;

    protected override void OnUIResLoaded()
    {
        m_offset = rootTransform.Find("Anchor/Offset");
        m_background = m_offset.Find("Background").GetComponent<UISprite>();
        m_name = m_offset.Find("Name").GetComponent<UILabel>();
        m_desc = m_offset.Find("Desc").GetComponent<UILabel>();
        m_battlePower = m_offset.Find("BattlePower").GetComponent<UILabel>();

        // A click outside the tip closes it.
        UIEventListener.Get(this.gameObject).onClick = OnClickClose;
    }

    /// <summary>
    /// career is the career the piece is looked at for (the pieces' data is the same for all).
    /// </summary>
    public void SetInfo(GameObject posObj, int career, Fashion.FashionData data)
    {
        if (data == null)
        {
            return;
        }
        m_name.text = data.fashionName;
        m_name.color = GoodsValue.GetTipsNameColor(data.Quality);
        m_desc.text = data.OriginDes;
        m_battlePower.text = data.battlePower.ToString();
        TipsSet.SetPos(posObj, m_offset, m_background);
    }

    private void OnClickClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }
}
