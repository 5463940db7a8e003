/*
 * Shows the guild creation form: the creation cost, coloured by whether the player's diamonds
 * cover it, a logo that cycles among five, and name and description inputs that are checked before
 * a create request is sent. The name input strips spaces and line breaks as the player types, and
 * the description is held to a fixed height. InitBgPic loads a background texture asynchronously
 * into the two button textures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelnoTra;
using Common;
using Locale;

namespace Guild
{
	//! 公会创建界面
	public class CreateGuildPanel : UIScene
	{
        public static CreateGuildPanel Open()
        {
            CreateGuildPanel panel = Common.UIManager.Instance.FindUISceneByType<CreateGuildPanel>();
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<CreateGuildPanel>("UI/Panel/Guild/CreateGuildPanel", true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        private UISprite spIcon;
        private UIInput lblName;
        private UIInput lblDesc;

        private UITexture tex1;
        private UITexture tex2;

        /// <summary>
        /// Logo index, kept in 1..5 and sent as the denoter byte; it starts at 1.
        /// </summary>
        private int iconIndex = 1;

        private string texturePath = "Textures/UI/BaseFrame_Rank";
        private void InitBgPic()
        {
            // Local copy captured by the callback; Unity's null check on it becomes true once the
            // panel object is destroyed, so a late load unloads the texture instead of touching
            // destroyed widgets.
            CreateGuildPanel tPanel = this;
            TextureLoader.AsyncLoadTexture(texturePath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    if (tex != null)
                    {
                        tex1.mainTexture = tex;
                        tex2.mainTexture = tex;
                    }
                    // Tracked in m_dynaUsedTextures together with the panel's other dynamic
                    // textures.
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                // Clearing the captured variable drops the callback's reference to the panel.
                tPanel = null;
            }, 0);
        }

        protected override void OnUIResLoaded()
        {
            // The cost is the first entry of the guild_createCost array; for example, a cost of
            // 500 with 600 diamonds gives the first colour, and with 400 the second.
            int reqMoney = Database.Cfgglobalsetup.GetIntArray("guild_createCost")[0];
            // The colour codes are NGUI colour prefixes placed in front of the label text.
            string tPriceColor = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) >= reqMoney ? "[7C5224FF]" : "[FF4E4EFF]";
            rootTransform.Find("BtnCreate/cost/value").GetComponent<UILabel>().text = tPriceColor + reqMoney;

            tex1 = rootTransform.Find("BtnCreate/Texture1").GetComponent<UITexture>();
            tex2 = rootTransform.Find("BtnCreate/Texture2").GetComponent<UITexture>();

            spIcon = rootTransform.Find("Top/SpLogo").GetComponent<UISprite>();
            lblName = rootTransform.Find("Top/LblName").GetComponent<UIInput>();
            lblDesc = rootTransform.Find("Top/LblDesc").GetComponent<UIInput>();

            spIcon.spriteName = "ArmySign_" + iconIndex;
            lblName.onChange.Add(new EventDelegate(OnLblNameChange));
            lblDesc.onChange.Add(new EventDelegate(OnLblDescChange));

            UIEventListener.Get(rootTransform.Find("BtnNext").gameObject).onClick = (go) =>
            {
                iconIndex++;
                // Next wraps 5 around to 1, and Last wraps 1 around to 5.
                if (iconIndex > 5)
                {
                    iconIndex = 1;
                }
                spIcon.spriteName = "ArmySign_" + iconIndex;
            };

            UIEventListener.Get(rootTransform.Find("BtnLast").gameObject).onClick = (go) =>
            {
                iconIndex--;
                if (iconIndex < 1)
                {
                    iconIndex = 5;
                }
                spIcon.spriteName = "ArmySign_" + iconIndex;
            };

            UIEventListener.Get(rootTransform.Find("BtnCreate").gameObject).onClick = (go) =>
            {
                // An empty name stops creation with a prompt before any other check.
                if (string.IsNullOrEmpty(lblName.value))
                {
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_entername), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                // The description is checked only when it is non-empty; a sensitive word in either
                // field blocks creation.
                if (Database.Cfgoffstringingame.IsContainsSensitiveWord(lblName.value) || (!string.IsNullOrEmpty(lblDesc.value) 
                        && Database.Cfgoffstringingame.IsContainsSensitiveWord(lblDesc.value)))
                {
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_illegalname), null, null, 0, MsgPriority.Low, true, true);
					return;
				}
                Network.Messages.U2GS_CreateGuild message = new Network.Messages.U2GS_CreateGuild();
                // The byte cast fits because the index stays within 1..5.
                message.m_denoter = (byte)iconIndex;
                message.m_guildName = lblName.value;
                message.m_guildNotice = lblDesc.value;
                Network.Networker.Instance.SendMessage(message);
            };

            UIEventListener.Get(rootTransform.Find("Static/ButtonClose").gameObject).onClick = (go) =>
            {
                Common.UIManager.Instance.CloseScene(this);
            };
        }

        protected override void OnPreDestroy()
        {
            // Only the name input's change handlers are cleared here.
            lblName.onChange.Clear();
        }

        private void OnLblNameChange()
        {
            // Runs on each change and strips all spaces and line breaks, so a pasted "a b" becomes
            // "ab".
            lblName.value = lblName.value.Replace(" ", "");
            lblName.value = lblName.value.Replace("\r", "");
            lblName.value = lblName.value.Replace("\n", "");
        }

        private void OnLblDescChange()
        {
            // Same height guard as the notice editor: above 90, the last '\r' and the last '\n'
            // are removed.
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
		}
	}
}
