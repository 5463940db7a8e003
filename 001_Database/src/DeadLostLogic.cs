/*
 * Reports the currency lost when the hero or a pet is killed, then drops the cached revive data.
 * DeadMoneyLost looks the killer up by code in the active scene and walks the configured loss
 * list. For each entry of money type 11 it shows the loss either as a message box with a confirm
 * button or as a lighter system prompt.
 */
using System.Collections.Generic;
using PelnoTra;
using Network.Messages;
using UnityEngine;
using Locale;
using Common;


/// <summary>
/// 死亡损失逻辑
/// </summary>
public class DeadLostLogic : Singleton<DeadLostLogic> {

    /// <summary>
    /// 主角或宠物死亡之后扣除金钱
    /// </summary>
    public void DeadMoneyLost(string killerName,uint killerCode)
    {
        bool senceHaveKiller = false; //当前场景有没有击杀者
        // A killer found in the active scene by its code selects the message box below; otherwise
        // the system prompt is used.
        if (WorldState.activeScene.Find<Player>(killerCode) != null)
        {
            senceHaveKiller = true;
        }

        // With no killer name nothing is shown, but the cached data is still cleared at the end.
        if (killerName != null)
        {
            List<MoneyInit> arrMoney = GameSettingData.Instance.playerReviveData.m_lostMoney;
            if (arrMoney != null)
            {
                for (int i = 0; i < arrMoney.Count; i++)
                {
                    MoneyInit _ukunit = arrMoney[i];
                    //魔晶丢失
                    if (_ukunit.m_moneyType == 11)
                    {
                        if (senceHaveKiller)
                        {
                            ButtonInformation yesBtn = new ButtonInformation();
                            yesBtn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                            yesBtn.buttonFunc = null;
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.beKillLostMagicCrystal), killerName, _ukunit.m_value), yesBtn, null, 0, MsgPriority.Low, true, true);
                            //使msgBox排序在界面前  上2depth
                            MessageBoxPanel messageBox = UIManager.Instance.FindUISceneByType<MessageBoxPanel>();
                            if (messageBox != null)
                            {
                                UIPanel _uiPanel = messageBox.GetComponent<UIPanel>();
                                if (_uiPanel != null)
                                {
                                    // Raising the box's depth by 2 keeps it drawn in front of
                                    // panels that were already open.
                                    _uiPanel.depth += 2;
                                }
                            }
                        }
                        else
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.beKillLostMagicCrystal), killerName, _ukunit.m_value));
                        }
                            
                    }
                }
            }
        }
        //扣除货币清除缓存数据
        GameSettingData.Instance.playerReviveData.ClearNeedFreshData();
    }

}
