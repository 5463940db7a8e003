/*
 * Shows the rewards of the guild boss config row chosen by an index, in three sections (first,
 * kill, join), each with a guild row and a player row of two items. Open stores the index in a
 * static field before it opens the scene, because OnUIResLoaded and InitAward read it through
 * Cfgguild_boss.Get(m_index). The join section's player items come from GetPlayerJionNum, which
 * picks one array from row 50 of the touch reward config by the same index. All other items come
 * from the fields of the boss row. The close button looks the scene up by type and closes it.
 */
using Common;
using Database;
using UnityEngine;

/// <summary>
/// 跨服协战奖励界面
/// </summary>
public class GuildBossAwardPanel : MaximizeBasePanel
{
    /// <summary>
    /// Static so that Open can set it before the scene exists. It is read when the panel builds its
    /// items.
    /// </summary>
    public static int m_index;

    private Transform first;
    private Transform kill;
    private Transform jion;

    /// <summary>
    /// Two values from the touch reward config. They serve as the second argument of SetTipsItem
    /// for the two player items in the join section, where the other rows use fields of the boss
    /// row.
    /// </summary>
    private int[] playerjionnum;
    
    /// <summary>
    /// 打开跨服协战奖励界面
    /// </summary>
    public static GuildBossAwardPanel Open(int index)
    {
        m_index = index;
        GuildBossAwardPanel ui = UIManager.Instance.FindUISceneByType<GuildBossAwardPanel>(true);
        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<GuildBossAwardPanel>("UI/Panel/GuildBoss/GuildBossAwardPanel", false, true);
        }

        return ui;
    }

    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.FindChild("Close").gameObject).onClick += Close;
        // Child names such as "frist" and "jion" must match the prefab exactly.
        first = rootTransform.FindChild("frist");
        kill = rootTransform.FindChild("kill");
        jion = rootTransform.FindChild("jion");
        // Must run before InitAward, which reads playerjionnum[0] and playerjionnum[1].
        playerjionnum = GetPlayerJionNum();
        InitAward();

        rootTransform.FindChild("hint").transform.GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.guildboss_strings_1);
    }

    void InitAward()
    {
        // Each of the six blocks below places two items in one list. The guild rows pass 11 and 15
        // as the first SetTipsItem argument and the player rows pass 2 and 13. A config value
        // outside the uint range, for example a negative one, makes uint.Parse throw and stops the
        // rest of the build.
        Transform grid = first.FindChild("guild/list");
        for (int i = 0; i < 2; i++)
        {
            //获取配置表中每项公会排名奖励道具
            GameObject obj = ItemSet.SetTipsItem(grid.gameObject, i == 0 ? 11 : 15,
                i == 0 ? uint.Parse(Cfgguild_boss.Get(m_index).G_Fristreward_1.ToString()) : uint.Parse(Cfgguild_boss.Get(m_index).G_Fristreward_2.ToString()), false);
            if (obj != null)
            {
                // Items sit 90 units apart: the first at x 0, the second at x 90. A null result
                // leaves that slot empty.
                obj.transform.localPosition = new Vector3(i * 90, 0, 0);
            }
        }
        grid = first.FindChild("player/list");
        for (int i = 0; i < 2; i++)
        {
            //获取配置表中每项个人排名奖励道具
            GameObject obj = ItemSet.SetTipsItem(grid.gameObject, i == 0 ? 2 : 13,
                i == 0 ? uint.Parse(Cfgguild_boss.Get(m_index).P_Fristreward_1.ToString()) : uint.Parse(Cfgguild_boss.Get(m_index).P_Fristreward_2.ToString()), false);
            if (obj != null)
            {
                obj.transform.localPosition = new Vector3(i * 90, 0, 0);
            }
        }
        grid = kill.FindChild("guild/list");
        for (int i = 0; i < 2; i++)
        {
            GameObject obj = ItemSet.SetTipsItem(grid.gameObject, i == 0 ? 11 : 15,
                i == 0 ? uint.Parse(Cfgguild_boss.Get(m_index).G_killreward_1.ToString()) : uint.Parse(Cfgguild_boss.Get(m_index).G_killreward_2.ToString()), false);
            if (obj != null)
            {
                obj.transform.localPosition = new Vector3(i * 90, 0, 0);
            }
        }
        grid = kill.FindChild("player/list");
        for (int i = 0; i < 2; i++)
        {
            GameObject obj = ItemSet.SetTipsItem(grid.gameObject, i == 0 ? 2 : 13,
                i == 0 ? uint.Parse(Cfgguild_boss.Get(m_index).P_killreward_1.ToString()) : uint.Parse(Cfgguild_boss.Get(m_index).P_killreward_2.ToString()), false);
            if (obj != null)
            {
                obj.transform.localPosition = new Vector3(i * 90, 0, 0);
            }
        }
        grid = jion.FindChild("guild/list");
        for (int i = 0; i < 2; i++)
        {
            GameObject obj = ItemSet.SetTipsItem(grid.gameObject, i == 0 ? 11 : 15,
                i == 0 ? uint.Parse(Cfgguild_boss.Get(m_index).G_touchreward_1.ToString()) : uint.Parse(Cfgguild_boss.Get(m_index).G_touchreward_2.ToString()), false);
            if (obj != null)
            {
                obj.transform.localPosition = new Vector3(i * 90, 0, 0);
            }
        }

        grid = jion.FindChild("player/list");
        for (int i = 0; i < 2; i++)
        {
            // Needs an array of at least two elements. A shorter touch_N array makes the index
            // throw.
            GameObject obj = ItemSet.SetTipsItem(grid.gameObject, i == 0 ? 2 : 13,
                i == 0 ? uint.Parse(playerjionnum[0].ToString()) : uint.Parse(playerjionnum[1].ToString()), false);
            if (obj != null)
            {
                obj.transform.localPosition = new Vector3(i * 90, 0, 0);
            }
        }
    }

    int[] GetPlayerJionNum()
    {
        // Returned unchanged for any index outside 1 to 10.
        int[] jionint = new int[2] { 1, 1 };
        // Example: m_index 3 selects touch_3 of touch reward row 50.
        switch (m_index)
        {
            case 1:
                jionint = Cfgguildboss_touchreward.Get(50).touch_1;
                break;
            case 2:
                jionint = Cfgguildboss_touchreward.Get(50).touch_2;
                break;
            case 3:
                jionint = Cfgguildboss_touchreward.Get(50).touch_3;
                break;
            case 4:
                jionint = Cfgguildboss_touchreward.Get(50).touch_4;
                break;
            case 5:
                jionint = Cfgguildboss_touchreward.Get(50).touch_5;
                break;
            case 6:
                jionint = Cfgguildboss_touchreward.Get(50).touch_6;
                break;
            case 7:
                jionint = Cfgguildboss_touchreward.Get(50).touch_7;
                break;
            case 8:
                jionint = Cfgguildboss_touchreward.Get(50).touch_8;
                break;
            case 9:
                jionint = Cfgguildboss_touchreward.Get(50).touch_9;
                break;
            case 10:
                jionint = Cfgguildboss_touchreward.Get(50).touch_10;
                break;
        }

        return jionint;
    }

    protected override void OnPreDestroy()
    {

        base.OnPreDestroy();
    }

    private void Close(GameObject go)
    {
        // Finds the panel by type and closes it only if one is open.
        GuildBossAwardPanel ui = UIManager.Instance.FindUISceneByType<GuildBossAwardPanel>();
        if (ui != null)
        {
            UIManager.Instance.CloseScene(ui);
        }
    }
}
