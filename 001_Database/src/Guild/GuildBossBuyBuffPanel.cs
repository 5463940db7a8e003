/*
 * Shows the guild boss buff that can be bought, its current level, description and next price, and
 * sends the purchase request. On load it reads the buff row named by the "guildboss_buff" global
 * setup and asks for the rank list. The rank reply, handled in GuildBossManganer, sets the static
 * CurBuffIndex and calls Updateinfo. A purchase asks for the rank list again, so the new level
 * arrives the same way.
 */
using System;
using Database;
using UnityEngine;
using Locale;


namespace Guild
{
    /// <summary>
    /// 公会Boss购买Buff页面
    /// </summary>
    public class GuildBossBuyBuffPanel : MaximizeBasePanel
    {
        int[] globalseupinfo;//公会BOSS全局表数据
        Cfgbuff buffinfo;

        /// <summary>
        /// Server buff level plus one, the level the next purchase gives; Updateinfo uses it as
        /// both the price row and the label value.
        /// </summary>
        public static int CurBuffIndex = 0;//购买一级buff
        Transform buff;
        Transform buybtn;

        public static GuildBossBuyBuffPanel Open()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildBossBuyBuffPanel>(true);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<GuildBossBuyBuffPanel>("UI/Panel/GuildBoss/GuildBossBuyBuffPanel", false);
            }
            return panel;
        }


        protected override void OnUIResLoaded()
        {
            buff = rootTransform.FindChild("buff");
            buybtn = rootTransform.FindChild("buyBtn");
            // Element 1 is the buff id shown here; SendBuybuffMsg reads the same element when
            // buying.
            globalseupinfo = Cfgglobalsetup.GetIntArray("guildboss_buff");
            buffinfo = Cfgbuff.Get(globalseupinfo[1]);
            UIEventListener.Get(rootTransform.FindChild("Close").gameObject).onClick += this.Close;
            UIEventListener.Get(buybtn.gameObject).onClick += this.SendBuybuffMsg;
            InitStatic();
            rootTransform.FindChild("hint").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.guildboss_strings_4);
            rootTransform.FindChild("buff/Des/title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.guildboss_strings_3);
            Guild.GuildBossManganer.Instance.Requestranklist();
        }

        private void SendBuybuffMsg(GameObject go)
        {
            Network.Messages.U2GS_GuildBossBuyBuff buffmsg=new Network.Messages.U2GS_GuildBossBuyBuff();
            buffmsg.m_buffID=(uint)Cfgglobalsetup.GetIntArray("guildboss_buff")[1];
            Network.Networker.Instance.SendMessage(buffmsg);
            GuildBossManganer.Instance.Requestranklist();
        }

        /// <summary>
        /// 初始化静态数据 icon 名称 购买消耗
        /// </summary>
        void InitStatic() 
        {
            buff.Find("Name").GetComponent<UILabel>().text=buffinfo.BuffName;//Buff 名称
            buff.Find("Index/hint").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.guildboss_strings_2);//Buff 层级
            var iconSprite = buff.FindChild("icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, iconSprite, buffinfo.BuffICON.ToString());
        }


        public void Updateinfo() 
        {
            // The shown level is CurBuffIndex minus one, the server level; e.g. CurBuffIndex 4
            // shows 3 and, with BuffParam1 of 5, puts 15 in both description slots.
            buff.FindChild("Index/value").GetComponent<UILabel>().text=(CurBuffIndex-1).ToString();//Buff 层级值
            buff.FindChild("Des/value").GetComponent<UILabel>().text = string.Format(buffinfo.BuffDescribe, ((CurBuffIndex - 1) * buffinfo.BuffParam1), ((CurBuffIndex - 1) * buffinfo.BuffParam1));//Buff 描述
            // Without permission, or when CurBuffIndex is 11 (server level 10), the button is
            // disabled and greyed and CurBuffIndex is set to 10, so the Cfgprice row and label
            // below use 10 rather than 11.
            if ((!GuildBossManganer.Instance.GetJurisdiction())||CurBuffIndex==11)//判断是否有购买权限
            {
                buybtn.GetComponent<BoxCollider>().enabled = false;
                buybtn.FindChild("bg").GetComponent<UISprite>().color = Color.gray;
                CurBuffIndex = 10;
            }
            buybtn.FindChild("diamond").GetComponent<UILabel>().text = Cfgprice.Get(CurBuffIndex).guild_boss_buffprice.ToString();//购买价格
            buybtn.FindChild("label").GetComponent<UILabel>().text=string.Format(TextManager.GetText_S(TextDef.guildboss_strings_5),CurBuffIndex);
        }



        protected override void OnPreDestroy()
        {
            base.OnPreDestroy();

        }
        void Close(GameObject go)
        {
            GuildBossBuyBuffPanel close = Common.UIManager.Instance.FindUISceneByType<GuildBossBuyBuffPanel>(false);
            if (close != null)
            {
                Common.UIManager.Instance.CloseScene(close);
            }
        }




    }
}
