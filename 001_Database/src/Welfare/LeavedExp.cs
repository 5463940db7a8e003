/*
 * Shows the offline experience panel. On load it caches the prompt, progress label and slider,
 * fills in stored-versus-allowed progress, wires three claim buttons, fills their rate and cost
 * labels from the CfgindexFunction row for the player's level, and loads a background texture.
 * Each claim button sends U2GS_GetLeavedExp with its option index 0, 1 or 2, unless no experience
 * is stored.
 */
using System;
using UnityEngine;
using Res;
using Network;
using Network.Messages;
using PelnoTra;
using Database;
using Res;
using Common;
using Game;
using Locale;

namespace Welfare
{
    public class LeavedExp : UIScene
    {
        int maxHour = Goods.GoodsValue.GetInt("exp_max", 6);
        /// <summary>
        /// Format text read once when the panel object is constructed; RefrashInfo fills its
        /// placeholder with each option's rate.
        /// </summary>
        string strExpGot = Singleton<TextManager>.Instance.GetText(TextDef.offlineexp_text3);
        const string msr_BGTexturePath = "Textures/UI/image_fanli";

        /// <summary>
        /// Set true in OnUIResLoaded; UpdateLeavedInfo returns early until then because the widget
        /// references are not yet found.
        /// </summary>
        private bool isAwake = false;

        private UILabel m_leavedPromptLab;
        private UILabel m_leavedPrograssLab;

        private UISlider m_leavedPrograssBar;

        protected override void OnUIResLoaded()
        {
            isAwake = true;

            m_leavedPromptLab = rootTransform.FindChild("Prompt").GetComponent<UILabel>();
            m_leavedPrograssLab = rootTransform.FindChild("PrograssBar/Value").GetComponent<UILabel>();
            m_leavedPrograssBar = rootTransform.FindChild("PrograssBar").GetComponent<UISlider>();

            UpdateLeavedInfo();
            InitButtonEvent();
            RefrashInfo();
            InitBgPic();
        }

        public void UpdateLeavedInfo()
        {
            if (!isAwake)
                return;

            if (Singleton<WelfareManager>.Instance == null)
                return;

            int lvl = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
            int totalLeaveExp = GameUtil.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.PriProp_MeditationExp);
            int etAllowTime = Database.CfgindexFunction.Get(lvl).OffLineExpFreeAll;
            m_leavedPrograssLab.text = string.Format("{0}/{1}", totalLeaveExp, etAllowTime);
            // Fraction of the level's allowance already stored, e.g. 300 of 1200 gives 0.25; an
            // allowance of zero or less leaves the bar empty instead of dividing by it.
            float percent = etAllowTime > 0 ? totalLeaveExp * 1f / etAllowTime : 0;
            m_leavedPrograssBar.value = percent;

            // Costs depend on the stored amount, so the option labels are rebuilt on each progress
            // update.
            RefrashInfo();
        }

        private void InitButtonEvent()
        {
            Transform trans = rootTransform.FindChild("Buttons");

            // Option indices follow the label layout in RefrashInfo: One is free at 100%, Two is
            // priced in gold, Three in diamonds.
            UIEventListener.Get(trans.FindChild("ButtonOne").gameObject).onClick = delegate(GameObject _go)
            {
                GetExp(0);
            };

            UIEventListener.Get(trans.FindChild("ButtonTwo").gameObject).onClick = delegate(GameObject _go)
            {
                GetExp(1);
            };

            UIEventListener.Get(trans.FindChild("ButtonThree").gameObject).onClick = delegate(GameObject _go)
            {
                GetExp(2);
            };
        }

        private void RefrashInfo()
        {
            int totalLeaveExp = GameUtil.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.PriProp_MeditationExp);
            CfgindexFunction mCfgindexFunction = CfgindexFunction.Get(WorldState.activeScene.GetLocalPlayer().GetProp_Level());
            Transform trans = rootTransform.FindChild("Annotation");
            Transform one = trans.FindChild("ButtonOneLabel");
            if (one != null)
            {
                one.FindChild("Label1").GetComponent<UILabel>().text = string.Format(strExpGot, "100%");
                string str = Singleton<TextManager>.Instance.GetText(TextDef.lottery_Free);
                one.FindChild("Label2").GetComponent<UILabel>().text = str;
            }
            Transform two = trans.FindChild("ButtonTwoLabel");
            if (two != null)
            {
                // Rates are shown as a percentage of the stored experience, so a rate of 2
                // displays as "200%"; the gold cost is OffLineGoldCost times the stored amount,
                // passed through Mathf.CeilToInt.
                two.FindChild("Label1").GetComponent<UILabel>().text = string.Format(strExpGot, mCfgindexFunction.OffLineExpGold * 100 + "%");
                two.FindChild("Label2").GetComponent<UILabel>().text = Mathf.CeilToInt(mCfgindexFunction.OffLineGoldCost * totalLeaveExp).ToString();
            }
            Transform three = trans.FindChild("ButtonThreeLabel");
            if (three != null)
            {
                three.FindChild("Label1").GetComponent<UILabel>().text = string.Format(strExpGot, mCfgindexFunction.OffLineExpDiamond * 100 + "%");
                // The diamond cost also divides by 10000 before Mathf.CeilToInt, so
                // OffLineDiamondCost 4 with 25000 stored shows 10.
                three.FindChild("Label2").GetComponent<UILabel>().text = Mathf.CeilToInt(mCfgindexFunction.OffLineDiamondCost * totalLeaveExp / 10000 ).ToString();
            }
        }

        /// <summary>
        /// 领取经验
        /// </summary>
        /// <param name="type"></param>
        void GetExp(int type)
        {
            int totalLeaveExp = GameUtil.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.PriProp_MeditationExp);
            // With nothing stored, only a prompt is shown and no request is sent.
            if (totalLeaveExp == 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.leaved_noExpPrompt), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            Network.Messages.U2GS_GetLeavedExp mU2GS_GetLeavedExp = new Network.Messages.U2GS_GetLeavedExp();
            // The option index goes to the server as a byte in m_getType.
            mU2GS_GetLeavedExp.m_getType = (byte)type;
            Network.Networker.Instance.SendMessage(mU2GS_GetLeavedExp);
        }

        void ToSureSendMsg(string str, byte type)
        {
        }

        void SendGetMsg(byte type)
        {
            Network.Messages.U2GS_GetLeavedExp mU2GS_GetLeavedExp = new Network.Messages.U2GS_GetLeavedExp();
            mU2GS_GetLeavedExp.m_getType = type;
            Network.Networker.Instance.SendMessage(mU2GS_GetLeavedExp);
        }

        void InitBgPic()
        {
            LeavedExp tPanel = this;
            TextureLoader.AsyncLoadTexture(msr_BGTexturePath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    UITexture bgTexture = rootTransform.FindChild("LeftBg/BgTexture").GetComponent<UITexture>();
                    if ( bgTexture != null && tex != null)
                    {
                        bgTexture.mainTexture = tex;
                    }
                    // Kept in m_dynaUsedTextures; when the captured panel compares equal to null,
                    // the texture is unloaded at once instead.
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel = null;

            }, 0);
        }



    }
}
