/*
 * Edits the guild notice: the input starts with the manager's current notice, keeps its text
 * within a fixed height while typing and warns at the character limit. Confirming sends the
 * keyword-replaced text to the server and closes; cancelling closes without sending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelnoTra;
using Common;
using Locale;
using Network.Messages;
using Network;

namespace Guild
{
	//! 改变公告面板
	public class ChangeGuildNoticePanel : UIScene
	{
        public static ChangeGuildNoticePanel Open()
        {
            ChangeGuildNoticePanel panel = Common.UIManager.Instance.FindUISceneByType<ChangeGuildNoticePanel>();
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<ChangeGuildNoticePanel>("UI/Panel/Guild/ChangeGuildNoticePanel", true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        private UIInput lblDesc;

        protected override void OnUIResLoaded()
        {
            lblDesc = rootTransform.Find("LblDesc").GetComponent<UIInput>();
            lblDesc.needStartReplace = false;
			lblDesc.value = Singleton<GuildManager>.Instance.notice;
            lblDesc.onChange.Add(new EventDelegate(OnLblDescChange));

            UIEventListener.Get(rootTransform.Find("BtnOk").gameObject).onClick = (go) =>
            {
                U2GS_ChangeNotice message = new U2GS_ChangeNotice();
                // The text passes through ReplaceKeyWords before sending, and the panel closes
                // right after the send without waiting for a reply.
                message.m_guildNotice = Database.Cfgoffstringingame.ReplaceKeyWords(lblDesc.value);
                Networker.Instance.SendMessage(message);
                Common.UIManager.Instance.CloseScene(this);
            };
            UIEventListener.Get(rootTransform.Find("BtnNo").gameObject).onClick = (go) =>
            {
                Common.UIManager.Instance.CloseScene(this);
            };
        }

        private void OnLblDescChange()
        {
            // When the label grows taller than 90, the last '\r' and the last '\n' are removed,
            // which undoes a typed line break; text that overflows without line breaks is left
            // unchanged.
            if (lblDesc.label.height > 90)
            {
                string val = lblDesc.value;
                int index = val.LastIndexOf('\r');
                if (index != -1)
                    val = val.Remove(index, 1);
                index = val.LastIndexOf('\n');
                if (index != -1)
                    val = val.Remove(index, 1);
                lblDesc.value = val;
            }
            // Reaching the limit only shows a low-priority system prompt.
            if (lblDesc.value.Length >= lblDesc.characterLimit)
            {
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_string_1), null, null, 0, MsgPriority.Low, true, true);
            }
        }
	}
}
