/*
 * Caches the local player's mount state received from the server: the current mount info and an
 * ascending list of owned mount model ids. Server replies arrive through the OnRecvMessage
 * overloads, which update the cache and emit Game.Sig.Mount signals. The remaining methods read
 * the cache or configuration values.
 */
using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;
using Network;
using Common;

class MountDatas
{
    /// <summary>
    /// 单例
    /// </summary>
    static private MountDatas s_datas = new MountDatas();
    /// <summary>
    /// Lazy accessor; after release() nulls the instance, the next read creates a fresh, empty one.
    /// </summary>
    static public MountDatas datas 
    {
        get 
        {
            if (s_datas == null)
            {
                s_datas = new MountDatas();
            }
            return s_datas;
        }
    }

    static public void release()
    {
        s_datas = null;
    }

    #region 坐骑使用的相关信息
    // 基本信息
    protected Network.Messages.MountInfo m_info = new Network.Messages.MountInfo();

    // 已获得模型列表
    protected List<UInt16> m_modelList = new List<UInt16>();

    // 初始化可学习技能
    protected List<int> m_getedSkill = new List<int>();
    #endregion

    #region 属性读取
    public Network.Messages.MountInfo info { get { return m_info; } }
    public List<UInt16> modelList { get { return m_modelList; } }
    #endregion

    #region 外部接口
    /// <summary>
    /// Rank is the level divided by levels-per-rank, plus one. With 5 levels per rank, level 4 is
    /// rank 1, level 5 is rank 2 and level 12 is rank 3. Levels of zero or below give rank 1.
    /// </summary>
    public int GetRank(int lv)
    {
        if (lv > 0)
        {
            int levelsPerRank = GetLevelsPerRank();
            return lv / levelsPerRank + 1;
        }
        return 1;
    }

    public float GetMinDistanceForMountUp()
    {
        return Goods.GoodsValue.GetFloat("mount_up_distance", 60.0f);
    }

    public int GetMinLevelForMountUp()
    {
        return Goods.GoodsValue.GetInt("mountup_min_level", 8);
    }

    public int GetLevelsPerRank()
    {
        return Goods.GoodsValue.GetInt("mount_level_per_rank", 5);
    }

    /// <summary>
    /// 是否已获得 
    /// </summary>
    public bool IsGeted(int model)
    {
        for (int i = 0; i < m_modelList.Count; i++)
        {
            if (model == m_modelList[i])
            {
                return true;
            }
        }
        return false;
    }

    public bool IsGetedSkill(int id)
    {
        return m_getedSkill.Exists((int i) => { return i == id;});
    }


    /// <summary>
    /// 回应坐骑的信息
    /// </summary>
    public void OnRecvMessage(Network.Messages.GS2U_LookMountInfo msg)
    {
        // Replaces the cached info outright; a null reply leaves it null, emits nothing, and makes
        // later shape-shift replies skip their update.
        m_info = msg.m_mountInfo;

        if (m_info != null)
        {
            Game.Sig.Mount.emit_InfoChanged();
            AddModel(m_info.m_shape_id);

            // Emits the new-model signal with 0 rather than a shape id.
            Game.Sig.Mount.emit_GetNewModel(0);
        }
    }

    /// <summary>
    /// 回应坐骑的模型列表
    /// </summary>
    public void OnRecvMessage(Network.Messages.GS2U_MountShapeList msg)
    {
        // 成功回应，缓存模型列表
        m_modelList.Clear();
        for (int i = 0; i < msg.m_shape_list.Count; i++)
        {
            m_modelList.Add(msg.m_shape_list[i]);
        }

        // Unlike AddModel, this bulk replacement keeps any duplicate ids as sent; sorting restores
        // ascending order.
        SortModelByID();
    }

    /// <summary>
    /// 获得一个新的模型
    /// </summary>
    public void OnRecvMessage(Network.Messages.GS2U_NewMountShape msg)
    {
        // 缓存模型列表
        AddModel(msg.m_new_shape_id);
        // The cache and signal update even when the skin config is missing; only the sound and
        // prompt need it.
        Game.Sig.Mount.emit_GetNewModel(msg.m_new_shape_id);

        // 播放「获得新模型」提示
        Database.CfgMountSkin skinCfg = Database.CfgMountSkin.Get(msg.m_new_shape_id);
        if (skinCfg != null)
        {
            EventSound.play(EventSound.TEvent.GetNewMount);

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mount_get_new) + "[" + skinCfg.Name + "]",
                    null, null, 0, MsgPriority.Low, true, true);
        }
    }

    /// <summary>
    /// 变身结果
    /// </summary>
    public void OnRecvMessage(Network.Messages.MountShapeShift msg)
    {
        // 弹出变身成功提示
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mount_choose_succ), null, null, 0, MsgPriority.Low, true, true);
        if (m_info != null)
        {
            // 更新坐骑信息
            m_info.m_shape_id = msg.m_new_shape_id;
            Game.Sig.Mount.emit_ModelChanged(m_info.m_shape_id);
        }
    }
    #endregion

    #region 功能函数
    /// <summary>
    /// Skips an id already present, otherwise appends and re-sorts. With [3, 7], adding 5 gives [3,
    /// 5, 7] and adding 7 changes nothing.
    /// </summary>
    private void AddModel(UInt16 id)
    {
        for (int i = 0; i < m_modelList.Count; i++)
        {
            if (m_modelList[i] == id)
            {
                return;
            }
        }
        m_modelList.Add(id);
        SortModelByID();
    }

    private void SortModelByID()
    {
        m_modelList.Sort((UInt16 a, UInt16 b) => 
        {
            if (a < b)
            {
                return -1;
            }
            else if (a == b)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        });
    }
    #endregion
}
