/*
 * Shows a small rift challenge tip panel: Open looks up the challenge config by id and, if it
 * exists, fetches the panel from GlobalUI and fills it. Close shuts the panel only if one is
 * already open. SetInfo writes the challenge name and three reward lines: experience, gold and
 * gift item, produced by GetDescByReward.
 */
using UnityEngine;
using Game;
using Common;
using Database;

/// <summary>
/// 裂谷小提示界面
/// </summary>
public class RiftPromptPanel : UIScene
{
    public static void Open(int riftId)
    {
        // An id with no config opens nothing.
        Cfgdungeonschallenge cfg = Cfgdungeonschallenge.Get(riftId);
        if (cfg != null)
        {
            RiftPromptPanel panel = GlobalUI.sharedInstance.Get<RiftPromptPanel>(GlobalUI.GroupId.Default, 0);
            panel.SetInfo(cfg);
        }
    }

    public static void Close()
    {
        RiftPromptPanel panel = GlobalUI.sharedInstance.TryGet<RiftPromptPanel>(GlobalUI.GroupId.Default, 0);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    /// <summary>
    /// 显示奖励信息
    /// </summary>
    public void SetInfo(Cfgdungeonschallenge copyReward)
    {
        Transform offset = rootTransform.FindChild("Anchor/Offset");

        // 活动名称
        offset.FindChild("Target/Info").GetComponent<UILabel>().text = copyReward.name;

        // 显示奖励
        int showNum = 3;
        GameObject rewardInfos = offset.FindChild("Reward/Infos").gameObject;
        GameObject rewardInfo = offset.FindChild("Reward/Infos/0").gameObject;
        UILabel templateLabel = rewardInfo.GetComponent<UILabel>();

        for (int i = 0; i < showNum; i++)
        {
            // The template's text is set before each clone, so every copy carries its own line of
            // text.
            templateLabel.text = GetDescByReward(i, copyReward);
            GameObject reward = NGUITools.AddChild(rewardInfos, rewardInfo);
            // Lines are stacked 30 units apart: y = 0, -30 and -60.
            reward.transform.localPosition = new Vector3(0, -i * 30, 0);
        }

        // Only the template's label is disabled, so the clones remain the only visible reward
        // lines.
        templateLabel.enabled = false;
    }

    /// <summary>
    /// 按类型得到奖励描述
    /// </summary>
    private string GetDescByReward(int index, Cfgdungeonschallenge copyReward)
    {
        string descStr = string.Empty;

        switch (index)
        {
            case 0:
                descStr = Locale.TextManager.GetText_S(Locale.TextDef.role_exp) + " " + copyReward.exp_reward;
                break;
            case 1:
                descStr = Locale.TextManager.GetText_S(Locale.TextDef.role_gold) + " " + copyReward.gold_reward;
                break;
            case 2:
                Cfgitem item = Cfgitem.GetFromDict(copyReward.giftid);
                if (item != null)
                {
                    // The item name is wrapped in an NGUI color tag taken from the item quality;
                    // an unknown gift id leaves the line empty.
                    descStr = string.Format("[{0}]{1}[-]", Goods.GoodsValue.GetRGBColor(item.quality), item.name);
                }
                break;
            default:
                break;
        }

        return descStr;
    }
}
