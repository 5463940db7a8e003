/*
 * Keeps the per-group exchange data that the server sends and refreshes open exchange panels when
 * that data changes. Initialize registers handlers for two server messages, and Uninitialize
 * disposes them. The list message lazily builds the group-name table from the shop config. It then
 * rebuilds m_exchangeResource by bucketing entries by group id and sorting each bucket by the
 * config's order number. The result message updates one entry's remaining count in place,
 * refreshes that entry on any open panel and forwards the message to FixedEquipExchangeLogic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Database;
using Common;

//装备分解全局数据管理器
public class EquipResolveManager : Singleton<EquipResolveManager>
{
    /// <summary>
    /// Maps group id to group name and is built from config on the first list message. It is null
    /// until then, so GetMaxGroup reports 0.
    /// </summary>
    private Dictionary<int, string> groups;
    /// <summary>
    /// Maps group id to that group's entries in config order. It is rebuilt on each list message
    /// and cleared on uninitialize.
    /// </summary>
    private Dictionary<int, List<Network.Messages.ExchangeResource>> m_exchangeResource = new Dictionary<int, List<Network.Messages.ExchangeResource>>();

    private Network.NetMessageReg m_msgReg;

    public Dictionary<int, List<Network.Messages.ExchangeResource>> GetExchangeResource
    {
        get
        {
            return m_exchangeResource;
        }
    }
    /// <summary>
    /// Number of distinct group ids in config, which also sizes the bucket array; group ids are
    /// therefore expected to run from 0 to this count minus one.
    /// </summary>
    public int GetMaxGroup
    {
        get
        {
            if (groups != null)
                return groups.Count;
            return 0;
        }
    }

    ResolvePanel resolvePanel
    {
        get { return Singleton<SinglePanelMgr>.Instance.GetResolvePanel(); }
    }


	/// <summary>
	/// Before the first list message the initial value is returned. Once groups exist, an unknown
	/// id yields null, because TryGetValue resets its out argument.
	/// </summary>
	public string GetGroupName( int id )
	{
		string name = "";
		if (groups != null)
			groups.TryGetValue( id, out name);
		return name;
	}


    public override void Initialize()
    {
        m_msgReg = new Network.NetMessageReg(new KeyValuePair<Network.Messages.MessageType, Network.NetMessageHandler>[] {
            Network.NetMessageReg.Bind<Network.Messages.GS2U_ResourceExchangeList>(this.OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_ExchangeResult>(this.OnNetMessage),
			});
    }

    /// <summary>
    /// Drops both the handlers and the data; UninitializeData clears only the data and leaves the
    /// handlers registered.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        m_exchangeResource.Clear();
    }

    public void UninitializeData()
    {
        m_exchangeResource.Clear();
    }

    /// <summary>
    /// The remaining count is the m_limit of the entry whose id matches the config row, looked up
    /// in that row's group. It is 0 when the config is null or the group or id is absent.
    /// </summary>
    public int GetRemainCount(Cfgsourceshop info)
    {
        int count = 0;
        if( info != null && m_exchangeResource.ContainsKey( info.groupid ))
        {
            List<Network.Messages.ExchangeResource> resources = m_exchangeResource[info.groupid];
            for (int i = 0; i < resources.Count; i++)
            {
                if ((long)resources[i].m_id == info.id)
                {
                    count = resources[i].m_limit;
                    break;
                }
            }
        }
        return count;
    }

    public bool IsGroupBelongType(uint id, ResExchangeType type)
    {
        bool isBelongType = false;
        // Only the config row's type is compared; a missing row counts as not belonging.
        Cfgsourceshop recofig = Cfgsourceshop.Get((int)id);
        if (recofig != null && recofig.type == (int)type)
        {
            isBelongType = true;
        }
        return isBelongType;
    }

    private void OnNetMessage(Network.Messages.GS2U_ResourceExchangeList msg)
    {
        if (groups == null)
        {
            groups = new Dictionary<int, string>();
            Cfgsourceshop[] confs = Cfgsourceshop.GetAll();

            foreach (Cfgsourceshop conf in confs)
            {
                // The first row seen for a group id supplies its name; later rows with the same id
                // are ignored.
                if (conf != null && false == groups.ContainsKey(conf.groupid))
                {
                    groups.Add(conf.groupid, conf.groupname);
                }
            }
        }
        if (msg != null)
        {
            m_exchangeResource.Clear();
            List<Network.Messages.ExchangeResource> msgs = msg.m_resources;
            // Entries are bucketed by indexing the array with m_groupID directly, so each group id
            // must be below GetMaxGroup; for example, 3 groups accept ids 0, 1 and 2.
            List<Network.Messages.ExchangeResource>[] tmpExchanges = new List<Network.Messages.ExchangeResource>[GetMaxGroup];
            for (int count = 0; count < GetMaxGroup; ++count)
            {
                tmpExchanges[count] = new List<Network.Messages.ExchangeResource>();
            }
            for (int i = 0; i < msgs.Count; ++i)
            {
                tmpExchanges[msgs[i].m_groupID].Add(msgs[i]);
            }
            // Every group gets a list, even an empty one, so after a list message any id below
            // GetMaxGroup finds a list.
            for (int i = 0; i < GetMaxGroup; ++i)
            {
                tmpExchanges[i].Sort(new ItemComparer());
                m_exchangeResource[i] = tmpExchanges[i];
            }

            // Each panel type is refreshed only if TryGetResExchangePanel returns an instance.
            ResExchangePanel exchangePanel1 = SinglePanelMgr.sharedInstance.TryGetResExchangePanel(ResExchangeType.Normal);
            if (exchangePanel1 != null)
                exchangePanel1.UpdateAll();

            ResExchangePanel exchangePanel2 = SinglePanelMgr.sharedInstance.TryGetResExchangePanel(ResExchangeType.MagicCrystal);
            if (exchangePanel2 != null)
                exchangePanel2.UpdateAll();
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_ExchangeResult msg)
    {
        if (msg != null)
        {
            List<Network.Messages.ExchangeResource> rm = null;
            // Searches every group for the id and updates each match found, so the same id in
            // several groups is updated in all of them.
            for (byte i = 0; i < GetMaxGroup; ++i)
            {
                m_exchangeResource.TryGetValue(i, out rm);

                if (rm != null)
                {
                    for (int j = 0; j < rm.Count; ++j)
                    {
                        if (rm[j].m_id == msg.m_id)
                        {
                            // The entry is changed in place, so the lists held in
                            // m_exchangeResource show the new count without a rebuild.
                            rm[j].m_limit = msg.m_itemCount;

                            ResExchangePanel exchangePanel1 = SinglePanelMgr.sharedInstance.TryGetResExchangePanel(ResExchangeType.Normal);
                            if (exchangePanel1 != null)
                                exchangePanel1.UpdateOne(i, rm[j]);

                            ResExchangePanel exchangePanel2 = SinglePanelMgr.sharedInstance.TryGetResExchangePanel(ResExchangeType.MagicCrystal);
                            if (exchangePanel2 != null)
                                exchangePanel2.UpdateOne(i, rm[j]);
                        }
                    }
                }
            }
            // Forwarded even when no stored entry matched.
            Singleton<FixedEquipExchangeLogic>.Instance.OnRecv_ExchangeResult(msg);
        }
    }

    /// <summary>
    /// Orders entries ascending by config ordernum, e.g. 5 before 8; a pair with a missing config
    /// row compares equal.
    /// </summary>
    private class ItemComparer : IComparer<Network.Messages.ExchangeResource>
    {
        public int Compare(Network.Messages.ExchangeResource x, Network.Messages.ExchangeResource y)
        {
            Cfgsourceshop shopx = Cfgsourceshop.Get((int)x.m_id);
            Cfgsourceshop shopy = Cfgsourceshop.Get((int)y.m_id);
            if (shopx != null && shopy != null)
            {
                return shopx.ordernum - shopy.ordernum;
            }
            return 0;
        }
    }
}
