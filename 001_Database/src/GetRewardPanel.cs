/*
 * Shows a popup after a task ends: on success it lists reward icons and counts taken from
 * daily-task config, and on failure it shows a give-up message with its own texture. Callers get
 * the panel from Open and then pass the task data through SetData. SetData and OnUIResLoaded both
 * call UpdatePanel, which returns early until the UI resources are loaded, so whichever of the two
 * runs last fills the panel. On success, OnReset rebuilds the reward widgets from the config
 * entry. The panel closes when the background mask is clicked or when OnUpdate finds the wait time
 * has passed since loading.
 */
using System;
using System.Collections.Generic;
using Common;
using Locale;
using Database;

/// <summary>
/// 成功或失败界面
/// </summary>
public class GetRewardPanel : UIScene
{
    /// <summary>
    /// Reuses and reactivates an instance that already exists, or opens the prefab otherwise;
    /// either way the caller must still call SetData to fill it.
    /// </summary>
    public static GetRewardPanel Open()
    {
        GetRewardPanel panel = UIManager.Instance.FindUISceneByType<GetRewardPanel>(false);
        if (panel != null)
        {
            panel.gameObject.SetActive(true);
            return panel;
        }

        return UIManager.Instance.OpenScene<GetRewardPanel>("UI/Panel/NpcDialogue/GetRewardPanel", false, true);
    }

    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.PopUp;
        }
    }

    protected override void OnUIResLoaded()
    {
        // All later lookups are relative to Anchor/Offset, so the Reward and NoReward halves and
        // their textures must sit under that node in the prefab.
        UnityEngine.Transform offsetTran = rootGameObject.transform.FindChild("Anchor/Offset").transform;

        m_Reward = offsetTran.FindChild("Reward");
        m_NoReward = offsetTran.FindChild("NoReward");

        /* 任务成功或者失败的贴图 */
        faildTex = offsetTran.FindChild("NoReward/Texture");
        successTex = offsetTran.FindChild("Reward/Texture");

        m_ItemRewards = m_Reward.FindChild("itemRewards");
        m_tf_Rewards = m_Reward.FindChild("tfRewards");
        m_tf_RewardClone = m_tf_Rewards.FindChild("Item_0");

        // Starts the auto-close timer that OnUpdate checks; it is reset only here, when the
        // resources finish loading.
        m_fLastTime = UnityEngine.Time.time;
        // OnReset does nothing until this flag is set.
        m_bIsLoaded = true;

        // Covers the case where SetData ran before the resources were loaded and UpdatePanel
        // returned early then.
        UpdatePanel();

        //下层点击取消
        UIEventListener.Get(offsetTran.FindChild("SpMask").gameObject).onClick += delegate(UnityEngine.GameObject _go)
        {
            // Clicking the mask layer behind the content closes the popup at once, whatever time
            // is left.
            UIManager.Instance.CloseScene(this, true);
        };
    }

    /// <summary>
    /// 销毁GetRewardPanel界面之前必须先清除缓存的数据
    /// </summary>
    protected override void OnPreDestroy()
    {
        // Clearing the flag and replacing the lists stops a reused instance from drawing data left
        // over from the previous task.
        m_bIsLoaded = false;

        m_listTaskID = new List<int>();
        m_listLevel = new List<int>();

        m_bIsNormal = true;
    }

    /// <summary>
    /// Measured in seconds against Time.time.
    /// </summary>
    float m_fWaitTime = 6f; //界面的等待时间
    float m_fLastTime;
    bool m_bIsLoaded;

    /// <summary>
    /// 控制界面的显示的时间(6s)
    /// </summary>
    public override void OnUpdate()
    {
        // For example, if loading finished at Time.time 10, the panel closes on the first update
        // at or after 16.
        if (UnityEngine.Time.time - m_fLastTime >= m_fWaitTime)
        {
            UIManager.Instance.CloseScene(this, true);
        }
    }

    /// <summary>
    /// 成功时刷新界面
    /// </summary>
    public void OnReset()
    {
        // Exits silently if resources are not loaded or SetData has not supplied both lists.
        if (m_bIsLoaded && m_listTaskID != null && m_listLevel != null)
        {
            gameObject.SetActive(true);
            // An empty level list hides the whole panel. SetData passes an empty list on failure,
            // but the failure path returns before OnReset is reached.
            if (m_listLevel.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            PelnoTra.Scene activeScene = WorldState.activeScene;
            if (activeScene != null)
            {

                // Each entry is a CfgDailytask key, and every hit overwrites both reward fields,
                // so only the last key found is used. For levels [3, 5] where both exist, only
                // task 5's rewards are shown.
                for (int i = 0; i < m_listLevel.Count; i++)
                {
                    CfgDailytask task = CfgDailytask.Get(m_listLevel[i]);
                    if (task != null)
                    {
                        dictRewards = task.ItemDic;
                        ItemRewards = task.reward_item1;
                    }
                }

                // Walks from the last child down, so removing a child cannot shift indices still
                // to be visited. The Item_0 template is kept for cloning.
                for (int c = m_tf_Rewards.childCount - 1; c >= 0; c--)
                {
                    UnityEngine.Transform child = m_tf_Rewards.GetChild(c);
                    if (child != m_tf_RewardClone)
                    {
                        NGUITools.Destroy(child.gameObject);
                    }
                }
                for (int c = m_ItemRewards.childCount - 1; c >= 0; c--)
                {
                    NGUITools.Destroy(m_ItemRewards.GetChild(c).gameObject);
                }

                PelnoTra.LocalPlayer player = activeScene.GetLocalPlayer();
                // Keys are item ids and values are the counts shown in the Num label.
                foreach (var itemPair in dictRewards)
                {
                    UnityEngine.GameObject rewardItem = null;
                    Cfgitem cfg_item = null;
                    // Keys of 30000 and above are never shown here.
                    if (itemPair.Key >= 30000)
                    {
                        continue;
                    }

                    // Keys 11 and 15 get a config entry only when the local player's GuildID
                    // property is nonzero; otherwise nothing is added for them.
                    if (11 == itemPair.Key
                        || 15 == itemPair.Key)
                    {
                        ulong guildId = player.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
                        if (guildId != 0)
                        {
                            cfg_item = Cfgitem.GetFromDict(itemPair.Key);
                        }
                    }
                    else
                    {
                        cfg_item = Cfgitem.GetFromDict(itemPair.Key);
                    }

                    if (cfg_item != null)
                    {
                        // Clones the template Item_0 under tfRewards for each shown reward;
                        // earlier clones are removed before this loop.
                        rewardItem = NGUITools.AddChild(m_tf_Rewards.gameObject, m_tf_RewardClone.gameObject);
                        rewardItem.gameObject.SetActive(true);
                    }

                    // rewardItem is only set when cfg_item was found, so cfg_item is not null
                    // inside this block.
                    if (rewardItem != null)
                    {
                        UISprite icon = rewardItem.transform.Find("Icon").GetComponent<UISprite>();
                        UIResourPath.SetAllIcon(ResourceType.Item, icon, cfg_item.iconPath.ToString());
                        rewardItem.transform.Find("Num").GetComponent<UILabel>().text = itemPair.Value.ToString();
                    }
                }
                // Resets the grid to the origin and re-lays it out; it moves down 40 units below
                // only when item tips are added.
                m_tf_Rewards.localPosition = UnityEngine.Vector3.zero;
                m_tf_Rewards.GetComponent<UIGrid>().Reposition();

                // reward_item1 is read as rows of [item id, count], and only the first row's
                // length is checked. For example, [[1001, 2]] adds a tip for item 1001 with count
                // 2, provided item 1001 exists in Cfgitem.
                if (ItemRewards != null && ItemRewards.Length != 0 && ItemRewards[0].Length >= 2)
                {
                    for (int i = 0; i < ItemRewards.Length; i++)
                    {
                        Cfgitem cfg_item = Cfgitem.GetFromDict(ItemRewards[i][0]);
                        if (cfg_item != null)
                        {
                            ItemSet.SetTipsItem(m_ItemRewards.gameObject, cfg_item.id, (uint)ItemRewards[i][1], false, true, false);
                        }
                    }
                    m_ItemRewards.GetComponent<UIGrid>().Reposition();
                    m_tf_Rewards.localPosition = new UnityEngine.Vector3(0, -40, 0);
                }
            }
        }
    }

    /// <summary>
    /// 属性赋值
    /// </summary>
    public void SetData(List<int> listTaskID, List<int> listLevel, bool bIsNormal, bool isSuccess)
    {
        // On failure the level list is replaced with an empty one, so stale reward levels are
        // never kept.
        m_listTaskID = listTaskID;
        m_listLevel = isSuccess ? listLevel : new List<int>();

        m_bIsNormal = bIsNormal;
        m_isSuccess = isSuccess;
        // If this runs before the resources load, UpdatePanel returns, and OnUIResLoaded fills the
        // panel later from these stored fields.
        UpdatePanel();
    }

    ///更新当前面板，由于可能执行到面板的OnUIResLoaded之前，所以单独制作UpdatePanel
    public void UpdatePanel()
    {
        // Before loading, the transforms are null; after closing, the scene must not be reshown.
        if (!hasLoaded || hasClosed)
        {
            return;
        }
        UILabel noRewardLabel = rootTransform.FindChild("Anchor/Offset/NoReward/NoReward").GetComponent<UILabel>();

        noRewardLabel.gameObject.SetActive(false);
        rootGameObject.SetActive(true);

        // Failure path: shows only the NoReward half with the give-up text and the failure
        // texture.
        if (!m_isSuccess)
        {
            m_NoReward.gameObject.SetActive(true);
            m_Reward.gameObject.SetActive(false);
            noRewardLabel.gameObject.SetActive(true);
            noRewardLabel.text = Locale.TextManager.GetText_S(TextDef.guildtask_giveuptasktxt);
            AddTextrue("Textures/UI/Base_Bg_70", faildTex);
            return;
        }

        // Success path: shows the Reward half, rebuilds its contents through OnReset, then loads
        // the success texture. OnReset may still hide everything if the level list is empty.
        m_Reward.gameObject.SetActive(true);
        m_NoReward.gameObject.SetActive(false);

        //重置界面
        OnReset();
        AddTextrue("Textures/UI/Base_Bg_69", successTex);
    }

    /// <summary>
    /// Loads asynchronously. When the load returns, the checks on the texture list, the panel and
    /// its root decide whether the panel still exists. If it does, the texture is tracked in
    /// m_dynaUsedTextures and applied; if not, it is unloaded at once.
    /// </summary>
    private void AddTextrue(string path, UnityEngine.Transform trans)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            UnityEngine.Texture2D tex = retObject as UnityEngine.Texture2D;
            if (tex != null)
            {
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(tex);
                    if (trans != null)
                    {
                        UITexture uiTexture = trans.GetComponent<UITexture>();
                        if (uiTexture != null)
                        {
                            uiTexture.mainTexture = tex;
                        }
                    }
                }
                else
                {
                    // 加载返回之前贴图已被卸载
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        }, 0);
    }

    /// <summary>
    /// Item id to count for the current task. OnReset replaces it, so it is never merged across
    /// tasks.
    /// </summary>
    Dictionary<int, int> dictRewards = new Dictionary<int, int>();

    UnityEngine.Transform m_Reward;
    UnityEngine.Transform m_NoReward;

    UnityEngine.Transform m_ItemRewards;
    UnityEngine.Transform m_tf_Rewards;
    UnityEngine.Transform m_tf_RewardClone;

    //成功和失败的贴图
    UnityEngine.Transform faildTex;
    UnityEngine.Transform successTex;
    /// <summary>
    /// Rows of [item id, count] from the last task found in OnReset; null when no task matched.
    /// </summary>
    int[][] ItemRewards;

    /// <summary>
    /// 该成功失败面板所有的需要显示的任务ID和任务对象
    /// </summary>
    List<int> m_listTaskID;
    /// <summary>
    /// The values are CfgDailytask keys. m_listTaskID is only checked for null before drawing.
    /// </summary>
    List<int> m_listLevel;

    /// <summary>
    /// 对话任务是否成功
    /// </summary>
    bool m_isSuccess = false;

    bool m_bIsNormal = true;	//正常结算（走流程）还是特殊结算(赞助费)
}
