/*
 * Runs a marquee for one line of text inside a clipped panel. Text that fits stays still; text
 * wider than the panel scrolls left in an endless loop using two copies of the label. SetShowInfo
 * builds a coloured description from an equipment, item or rune entry, or takes a raw string,
 * flattens line breaks and passes it to SetTextLoop, which places both labels and arms the loop.
 * Update waits waitTime seconds, then StartLoop moves the labels at speed units per second,
 * handing over between them so a second copy follows the first. Two private helpers format signed
 * percentages in green or red.
 */
using Goods;
using Locale;
using System;
using UnityEngine;

// 跑马灯信息
public class RollMessage : MonoBehaviour
{
    // 显示信息板块
    public UIPanel m_panel;

    // 文本说明
    public UILabel m_descOne;
    public UILabel m_descTwo;

    // 滚动条宽度
    private float panelWidth = 0f;

    /// <summary>
    /// oneX and twoX hold the x positions that StartLoop writes to the two labels each frame.
    /// </summary>
    private float oneX = 0f;

    private float twoX = 0f;

    /// <summary>
    /// Set by SetTextLoop to panelWidth/2 - label width - 70. When a label's x falls below it, x +
    /// width + 70 is under panelWidth/2 and the other copy starts. For example, panel 400 and text
    /// 600 give -470.
    /// </summary>
    private float minX = 0f;

    private float speed = 100f;

    /// <summary>
    /// Seconds the text rests at its start position before scrolling begins.
    /// </summary>
    private float waitTime = 3f;

    private float loopTime = 0;

    private bool isLoop = false;

    /// <summary>
    /// Which labels are moving; both move at once during a hand-off.
    /// </summary>
    private bool playOne = false;

    private bool playTwo = false;

    void Update()
    {
        if (isLoop)
        {
            if (Time.time > loopTime)
            {
                StartLoop();
            }
        }
    }

    void StartLoop()
    {
        if (playOne)
        {
            oneX -= Time.deltaTime * speed;
            m_descOne.transform.localPosition = new Vector3(oneX, 0, 0);
            // Starts the second copy, which waits at panelWidth/2, so it enters from the right
            // while this one is still visible.
            if (oneX < minX)
            {
                playTwo = true;
            }

            // Below minX - panelWidth (-870 with the numbers above), the label parks at
            // panelWidth/2 and stops until the other copy crosses minX and restarts it.
            if (oneX < minX - panelWidth)
            {
                oneX = panelWidth / 2;
                m_descOne.transform.localPosition = new Vector3(oneX, 0, 0);
                playOne = false;
            }
        }

        if (playTwo)
        {
            twoX -= Time.deltaTime * speed;
            m_descTwo.transform.localPosition = new Vector3(twoX, 0, 0);
            if (twoX < minX)
            {
                playOne = true;
            }

            if (twoX < minX - panelWidth)
            {
                twoX = panelWidth / 2;
                m_descTwo.transform.localPosition = new Vector3(twoX, 0, 0);
                playTwo = false;
            }
        }
    }

    public void SetShowInfo(Goods.GoodsInfoBase good)
    {
        string goodsInfo = null;
        EquipInfo equip = good as EquipInfo;
        ItemInfo item = good as ItemInfo;
        if (equip != null)
        {
            // A missing config leaves goodsInfo null.
            Database.Cfgequipment curEquip = Database.Cfgequipment.GetFromDict((int)equip.m_id);
            if (curEquip != null)
            {
                goodsInfo = string.Format("Lv.{0}  [{1}]{2}[-]  {3}:{4}", curEquip.EquipLevel, GoodsValue.GetRGBColor(equip.m_quality), curEquip.Name, TextManager.GetText_S(TextDef.common_FightingForce), equip.equipForce);

                // Compares this equipment's force with the value stored for its type in
                // BackpackInfoManager.equipForce. For example, 1200 against 1000 appends a green
                // (+200), 900 appends a red -100, and equal values append nothing.
                int earAddNum = equip.equipForce - BackpackInfoManager.equipForce[curEquip.Type];
                if (earAddNum != 0)
                {
                    goodsInfo = string.Format("{0}([{1}]{2}[-])", goodsInfo, NGUIText.EncodeColor(earAddNum > 0 ? Color.green : Color.red), earAddNum > 0 ? "+" + earAddNum : earAddNum.ToString());
                }
            }
        }
        else if (item != null)
        {
            Database.Cfgitem cfg = Database.Cfgitem.GetFromDict((int)item.m_id);
            if (cfg != null)
            {
                goodsInfo = string.Format("[{0}]{1}[-]   {2}", GoodsValue.GetRGBColor(cfg.quality), cfg.name, cfg.desc);
            }
        }
        else if (good is Rune.RuneInfoX)
        {
            Database.Cfgrune cfg = Database.Cfgrune.Get((int)good.m_id);
            if (cfg != null)
            {
                goodsInfo = string.Format("[{0}]{1}[-]   {2}", GoodsValue.GetRGBColor(cfg.quality), cfg.Name, cfg.Description);
            }
        }

        // If the entry is none of the three kinds, or its config is missing, null is passed on.
        this.SetShowInfo(goodsInfo);
    }

    // 设置滚动显示信息
    public void SetShowInfo(string str = null)
    {
        if (this.m_panel == null || this.m_descOne == null || this.m_descTwo == null)
        {
            Common.ULogFile.sharedInstance.LogError("Roll Message Set Error");
            return;
        }

        if (!string.IsNullOrEmpty(str))
        {
            // Line breaks become spaces so the marquee stays on a single line.
            str = str.Replace("\n", " ");
        }

        // Read again on every call, since SetTextLoop and StartLoop measure against it.
        this.panelWidth = this.m_panel.width;
        this.m_descOne.text = str;
        SetTextLoop();
    }

    // 设置显示文本及循环
    private void SetTextLoop()
    {
        // The first label starts 5 units right of -panelWidth/2.
        oneX = -panelWidth / 2 + 5;
        m_descOne.transform.localPosition = new Vector3(oneX, 0, 0);
        // Only text wider than panelWidth - 5 scrolls: with a 400 panel, 380 wide text stays still
        // and 420 scrolls. The copy gets the same text and waits at panelWidth/2.
        if (m_descOne.width > panelWidth - 5)
        {
            this.m_descTwo.text = this.m_descOne.text;
            twoX = panelWidth / 2;
            m_descTwo.transform.localPosition = new Vector3(twoX, 0, 0);
            m_descTwo.enabled = true;

            minX = panelWidth / 2 - this.m_descOne.width - 70f;
            this.loopTime = Time.time + this.waitTime;
            this.isLoop = true;
            this.playOne = true;
            this.playTwo = false;
        }
        else
        {
            // Text that fits stops any running loop and hides the copy.
            this.isLoop = false;
            this.m_descTwo.enabled = false;
        }
    }

    // 获取伤害吸收
    private string GetDamSur(float value)
    {
        // Values within 0.0001 of zero show plain 0%. Positive values get a plus sign in green and
        // negative values show in red. value > float.MaxValue holds only for positive infinity,
        // shown as 100%, and value < float.MinValue only for negative infinity, shown as -100%.
        if (value >= 0.0001)
        {
            if (value > float.MaxValue)
            {
                return this.SetDamSurColor("100%", ColorName.Green);
            }
            else
            {
                // 显示正数
                return this.SetDamSurColor("+" + UIData.GetAttributrInfo(2, value, false), ColorName.Green);
            }
        }
        else if (value <= -0.0001)
        {
            if (value < float.MinValue)
            {
                return this.SetDamSurColor("-100%", ColorName.Red);
            }
            else
            {
                // 显示负数
                return this.SetDamSurColor(UIData.GetAttributrInfo(2, value, false), ColorName.Red);
            }
        }
        else
        {
            return "0%";
        }
    }

    // 设置颜色
    private string SetDamSurColor(string str, ColorName color)
    {
        // Wraps str in NGUI's [colour]text[-] markup, using the colour from UIColor.GetRGBColor.
        return string.Format("[{0}]{1}[-]", UIColor.GetRGBColor(color), str);
    }
}
