/*
 * Drives a cooldown overlay. SetCD loads the cooldown length and the next-use time for an item
 * type, then enables the component. Update shrinks the sprite fill until that time passes and then
 * disables itself, and this disabled state is what IsInCd reports.
 */
using System;
using UnityEngine;

public class ItemCD : MonoBehaviour
{
    public bool IsInCd
    {
        get { return this.enabled; }
    }

    void Awake()
    {
        m_cdSprite = Common.UnityUtils.RequireComponent<UISprite>(gameObject);
        m_cdSprite.fillAmount = 0;
    }

    void Update()
    {
        // Refreshes at most once per 0.15 s of game time.
        if (Time.time - m_curTime >= m_waitTime)
        {
            // DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds, the same
            // unit as m_nextUseTime.
            long curTime = DateTime.Now.Ticks / 10000;
            if (curTime < m_nextUseTime)
            {
                // The config value is scaled by 1000 to match: a cooldown of 10 with 4000 ms left
                // gives a fill of 0.4.
                m_cdSprite.fillAmount = (m_nextUseTime - curTime) / (float)(m_itemCD * 1000);
            }
            else
            {
                m_cdSprite.fillAmount = 0;

                this.enabled = false;
            }
            m_curTime = Time.time;
        }
    }

    public void SetCD(ushort type)
    {
        Database.CfgitemCDandCount cfg = Database.CfgitemCDandCount.Get(type);
        if (null != cfg)
        {
            m_itemCD = (uint)cfg.value;
        }
        m_nextUseTime = Goods.BackpackInfoManager.itemCd[type];
        this.enabled = true;
    }

    float m_waitTime = 0.15f;
    long m_nextUseTime;
    uint m_itemCD;

    float m_curTime;
    UISprite m_cdSprite;
}
