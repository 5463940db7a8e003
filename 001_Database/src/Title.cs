/*
 * Displays one title entry from a title config row, masking it and, when the row's hide flag is
 * set, showing a placeholder until the title is obtained. Awake caches the child widgets, Setup
 * rebuilds the entry, and Select marks the one chosen entry with a larger font and the Sel sprite.
 */
using UnityEngine;
using Common;

class Title : MonoBehaviour
{
    private Database.Cfgtitlesystem m_config;
    private UILabel m_val;
    private UISprite m_bg;
    private UISprite m_sel;
    private GameObject mMask;
    private bool m_enable = false;

    void Awake()
    {
        Transform _val = this.transform.FindChild("Val");
        // Val and Sel may be missing; BG and Mask must exist or Awake throws.
        m_val = _val == null ? null : _val.GetComponent<UILabel>();
        Transform _sel = this.transform.FindChild("Sel");
        m_sel = _sel == null ? null : _sel.GetComponent<UISprite>();

        if(m_sel)
            m_sel.enabled = false;
        m_bg = transform.Find("BG").GetComponent<UISprite>();
        mMask = this.transform.FindChild("Mask").gameObject;
    }
    /// <summary>
    /// Setting this reruns Setup with the stored config row, rebuilding the whole entry.
    /// </summary>
    public bool enable
    {
        get { return m_enable; }
        set { Setup(m_config,value); }
    }
    public void Setup(Database.Cfgtitlesystem data ,bool geted)
    {
        // All children start hidden; Setup turns on only the parts this config needs.
        for (int i = 0; i < transform.childCount; i++) 
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        m_config = data;
        m_enable = geted;
        // If the config, label or background is missing, every child stays hidden.
        if (m_config != null && m_val != null && m_bg != null)
        {
            m_val.overflowMethod = UILabel.Overflow.ResizeFreely;
            // A title not yet obtained whose hide flag is nonzero shows ???? instead of its text.
            m_val.text = !m_enable && m_config.hide != 0 ? "????" : m_config.title;
            m_val.gameObject.SetActive(true);
            if (!enable && m_config.type1 == 2 && m_config.type2 == 1)
            {
                m_val.text = m_val.text ?? "";
            }

            m_bg.gameObject.SetActive(true);
            m_sel.gameObject.SetActive(true);
            if (m_config.type1 == 2)
            {
                // Type1 2 adds an effect sized from the label and layered at the background's
                // depth.
                TitleSystemPanel.SetupEffect(m_config, this.gameObject, m_val.text, m_bg.depth, m_val.width, m_val.height, Color.white);
                
            }
            if (m_config.type1 == 2)
            {
                if (m_config.type2 == 1)
                {
                    // Type2 1 tints the background with the colour parsed from the hex string in
                    // param.
                    GameUtil.GetComponent<UISprite>(this.gameObject, "BG").color = GameUtil.HexToColor(m_config.param);
                }
    else if (m_config.type2 == 3)
                {
                    // Type2 3 hides the background and text and shows the edge centred at 1.7
                    // times scale.
                    this.gameObject.transform.FindChild("BG").gameObject.SetActive(false);
                    Transform _edge = this.gameObject.transform.FindChild("edge").transform;
                    _edge.localPosition = Vector3.zero;
                    _edge.localScale = 1.7f*Vector3.one;
                    this.gameObject.transform.FindChild("Val").gameObject.SetActive(false);
                }
            }
            // The mask covers titles the player has not obtained.
            mMask.gameObject.SetActive(!geted);
            // Every rebuilt entry starts unselected.
            Select(null);
        }
    }

    /// <summary>
    /// Called on each entry with the chosen one, so only that entry gets font 24 and the Sel sprite
    /// while the rest use 20.
    /// </summary>
    public void Select(Title sel)
    {
        if (m_val != null)
            m_val.fontSize = (sel == this) ? 24 : 20;
        if(m_sel)
            m_sel.enabled = (sel == this);
    }

}
