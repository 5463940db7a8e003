/*
 * Reacts to the server's crafting result and to bag changes by refreshing whichever crafting panel
 * is open. It also reports whether recipes can be crafted from the player's current items and
 * equipment. Initialize subscribes to the goods signal and registers the network handler, and
 * Uninitialize undoes both, so the two calls must be paired. GetNoEnoughMaterialId counts
 * materials for a single recipe. GetNoEnoughMaterialList and UpdateEquipRedPoint build on it to
 * drive the equipment tab's red point.
 */
using Database;
using static Common.Global;
using Network;
using Network.Messages;
using PelroTo;
using UnityEngine;
using System.Collections.Generic;
using Common;
using Goods;

public class ResourceMakeManager : Singleton<ResourceMakeManager>
{
    /// <summary>
    /// Id of the last success effect played; 0 means there is nothing to unload.
    /// </summary>
    private uint vfxID;

    public override void Initialize()
    {
        Game.Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;

        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_EqupmentCombinAck>(this.OnNetMessage)
        );
    }

    public override void Uninitialize()
    {
        if (null != m_msgReg)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        UninitializeData();

        Game.Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
    }

    public void UninitializeData()
    {
        ClearInfo();
    }

    /// <summary>
    /// 网络消息分发
    /// </summary>
    #region 网络协议
    private void OnNetMessage(GS2U_EqupmentCombinAck msg)
    {
        // An unknown recipe id ends handling before any panel or red-point update.
        CfgItemTinker cfgTinker = CfgItemTinker.Get((int)msg.m_combinID);
        if (null == cfgTinker)
        {
            return;
        }
        // Recipe type 1 is equipment. Every other type, including type 2, takes the items-panel
        // branch below.
        bool isEquip = cfgTinker.sourceType == 1;

        // Looked up without creating it. The code below only uses it when the panel exists.
        ResourceMakePanel resMakePanel = UIManager.Instance.FindUISceneByType<ResourceMakePanel>(false);
        // 服务器合类装备成功	
        if (msg != null && msg.m_success)
        {
            if (null != resMakePanel && !isEquip)
            {
                resMakePanel.m_makeItemsPanel.ItemMessagePanel();

                // Unloads the previous effect before playing the new one, so that effect is not
                // left running when another success arrives.
                if (vfxID != 0)
                {
                    VFXManager.Instance.Unload(vfxID);
                }
                vfxID = VFXManager.Instance.PlayAt("ui/vfx_25_69", resMakePanel.m_makeItemsPanel.targetPos, LayerUtils.UITop, null);
            }
            else if (null != resMakePanel)
            {
                resMakePanel.m_makeEquipsPanel.OpenMask();
            }
            EventSound.play("ui_diput");
            if (null != resMakePanel)
            {
                resMakePanel.UpdatePrompt((int)msg.m_combinID);
            }
        }

        // Red points are refreshed after a failure as well.
        if (null != resMakePanel)
        {
            resMakePanel.UpdateRedPoint();
        }
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ResourceMake);
    }
    #endregion
    private void ClearInfo()
    {
    }

    /// <summary>
    /// 检查装备需求材料是否足够
    /// </summary>
    /// <param name="cost">材料</param>
    /// <param name="noEnoughId">缺少的材料ID</param>
    /// <returns>装备需求材料足够</returns>
    public static bool GetNoEnoughMaterialId(Materialcost[] cost, out List<int> noEnoughId)
    {
        // Starts true and turns false at the first shortfall. With a null cost it stays true and
        // noEnoughId stays empty.
        bool ret = true;
        long ownedCount = 0;
        noEnoughId = new List<int>();
        var needEquipCostList = new List<Materialcost>();
        if (cost != null)
        {
            for (int i = 0; i < cost.Length; ++i)
            {
                if (null != cost[i])
                {
                    //item
                    if (cost[i].id < 0)
                    {
                        // Negative ids are counted by their negated id, with 1 as GetItemNum's
                        // first argument. The negative id itself is what goes into noEnoughId.
                        ownedCount = Goods.BackpackInfoManager.GetItemNum(1, -cost[i].id, true);
                    }
                    else if (cost[i].id < 30000)
                    {
                        ownedCount = Goods.BackpackInfoManager.GetItemNum(0, cost[i].id, false);
                    }
                    else
                    {
                        //equip
                        var equipInfo = needEquipCostList.Find(t =>  t.id == cost[i].id);
                        // Ids of 30000 and above take the equipment path. Each occurrence adds one
                        // to the required count and its needNum is ignored, so the comparison
                        // waits until all entries are tallied. Example: two entries of 30500
                        // require two owned pieces with id 30500.
                        if (equipInfo == null)
                        {
                            equipInfo = new Materialcost();
                            equipInfo.id = cost[i].id;
                            equipInfo.needNum = 1;
                            needEquipCostList.Add(equipInfo);
                        }
                        else
                        {
                            equipInfo.needNum++;
                        }
                        continue;
                    }

                    // ownedCount comes from the branch just taken; the equipment branch skips this
                    // test with continue.
                    if (ownedCount < cost[i].needNum)
                    {
                        noEnoughId.Add(cost[i].id);
                        ret = false;
                    }
                }
            }
        }

        //需要装备的计算
        for (int i = 0; i < needEquipCostList.Count; ++i)
        {
            // The owned count is the number of equipment entries with this id in the backpack.
            ownedCount = Singleton<BackpackInfoManager>.Instance.GetEquipListById(needEquipCostList[i].id).Count;
            if (ownedCount < needEquipCostList[i].needNum)
            {
                noEnoughId.Add(needEquipCostList[i].id);
                ret = false;
            }
        }

        return ret;
    }

    /// <summary>
    /// 检查可合成装备符集合中是否有装备可合成
    /// </summary>
    /// <param name="Listcost">装备集合</param> 
    /// <returns></returns>
    public static bool GetNoEnoughMaterialList(List<CfgItemTinker> Listcost)
    {
        bool ret = false;
        List<int> noEnoughId = new List<int>();

        // The player level falls back to 0 when the persistent props are missing.
        int playerLevel = PelnoTra.LPersistentData.props == null ? 0 : PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        if (Listcost != null)
        {
            for (int i = 0; i < Listcost.Count; ++i)
            {
                // A recipe counts only when the player's level lies within a window running from
                // the recipe's level to level + 19. A player at level 45 considers recipe levels
                // 26 through 45.
                if (ItemCheck.CheckEquipCareer(Listcost[i].Occupation) &&
                    (Listcost[i].level <= playerLevel && Listcost[i].level + 19 >= playerLevel))
                {
                    // Returns true at the first recipe with every material in hand; otherwise the
                    // method ends with false.
                    ret = GetNoEnoughMaterialId(Listcost[i].NeedItem, out noEnoughId);
                    if (ret)
                    {
                        return true;
                    }
                }
            }
        }
        return ret;
    }

    //检测装备红点
    public bool UpdateRedPointHandler()
    {
        return false;
    }

    public bool UpdateEquipRedPoint()
    {
        // Fills the dataGroup field with the type 1 equipment make lists. Each entry's m_index
        // selects a suit list, whose recipes then go through the level-window check.
        CfgItemTinker.GetMakeEquimentList(1, out dataGroup);
        foreach (var VARIABLE in dataGroup)
        {
            var valueList = VARIABLE.Value;
            if (valueList != null)
            {
                for (int j = 0; j < valueList.Count; ++j)
                {
                    if (ResourceMakeManager.GetNoEnoughMaterialList(CfgItemTinker.GetSuitList(valueList[j].m_index)))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    private void OnGoodsUpdateOne(byte bagType, byte sortId)
    {
        // Refreshes only the items sub-panel, and only when the crafting panel already exists.
        ResourceMakePanel resMakePanel = UIManager.Instance.FindUISceneByType<ResourceMakePanel>(false);
        if (resMakePanel != null && resMakePanel.m_makeItemsPanel != null)
        {
            resMakePanel.m_makeItemsPanel.GoodsChangedUpdate();
        }
    }
    private Dictionary<int, List<CfgItemTinker.MakeEquimentInfo>> dataGroup;
    private NetMessageReg m_msgReg;
}
