/*
 * Shows a popup comparing a rune's old and new property after a cast and sends the player's choice
 * to the server. OpenWith reuses or loads the scene, then stores a flag ID and formats both
 * properties from the battle-property config. Either button sends U2GS_RuneCastAffirm carrying
 * that flag ID and a true or false affirm value, then closes the popup. Cancel also asks an open
 * RunePanel to show its property effect.
 */
using Common;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

namespace Rune
{
    /// <summary>
    /// 符文洗练结果保留或放弃面板
    /// </summary>
    public class RuneCastEndPanel : UIScene
    {
        /// <summary>
        /// This is set only by OpenWith and is sent back with both the accept and the cancel
        /// message. If the popup is opened through Open alone, it keeps whatever value it held
        /// before.
        /// </summary>
        private ulong flagID;
        private UILabel lblAtt1;
        private UILabel lblAtt2;        
        private UILabel lblCost;

        protected override void OnUIResLoaded()
        {
            lblAtt1 = rootTransform.FindChild("lblAtt1").GetComponent<UILabel>();
            lblAtt2 = rootTransform.FindChild("lblAtt2").GetComponent<UILabel>();            
            lblCost = rootTransform.FindChild("LblCost").GetComponent<UILabel>();
            // The global setup string for "rune_regain" is inserted into the localized
            // cast_ok_tips template.
            lblCost.text = string.Format(TextManager.GetText_S(TextDef.cast_ok_tips), Database.Cfgglobalsetup.GetString("rune_regain"));
            // The close button uses the OK handler, so closing the popup sends m_isAffirm true,
            // the same as confirming.
            UIEventListener.Get(rootTransform.FindChild("BtnClose").gameObject).onClick += BtnOkHandler;            
            UIEventListener.Get(rootTransform.FindChild("BtnOk").gameObject).onClick += BtnOkHandler;
            UIEventListener.Get(rootTransform.FindChild("BtnCancel").gameObject).onClick += BtnCancelHandler;
            rootTransform.Find("TxtTitle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.cast_ok);
            rootTransform.Find("LblInfo1").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.old_prop);
            rootTransform.Find("LblInfo2").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.new_prop);
            rootTransform.Find("BtnOk/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.D_4);
            rootTransform.Find("BtnCancel/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.attribute_totelRecover_show);
        }

        public static RuneCastEndPanel Open()
        {
            // An existing instance is reactivated instead of being loaded a second time.
            RuneCastEndPanel panel = UIManager.Instance.FindUISceneByType<RuneCastEndPanel>(false);
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<RuneCastEndPanel>("UI/Panel/Rune/RuneCastEndPanel", true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static RuneCastEndPanel OpenWith(ulong _flagID, RuneBaseProp _oldprop, RuneBaseProp _newprop)
        {            
            RuneCastEndPanel panel = Open();
            panel.flagID = _flagID;
            Database.CfgbattlePropInfo cfgOld = Database.CfgbattlePropInfo.Get(_oldprop.m_prop);
            // A m_calcType of exactly 1 is passed to the formatter as true; any other value is
            // passed as false.
            string oldValue = UIData.GetAttributrInfo(cfgOld.display, _oldprop.m_value, _oldprop.m_calcType == 1);
            Database.CfgbattlePropInfo cfgNew = Database.CfgbattlePropInfo.Get(_newprop.m_prop);
            string newValue = UIData.GetAttributrInfo(cfgNew.display, _newprop.m_value, _newprop.m_calcType == 1);
            // Each label shows the config's desc, a space, and then the formatted value.
            panel.lblAtt1.text = cfgOld.desc + " " + oldValue;
            panel.lblAtt2.text = cfgNew.desc + " " + newValue;            
            return panel;
        }

        void BtnOkHandler(GameObject go)
        {
            U2GS_RuneCastAffirm rcaMsg = new U2GS_RuneCastAffirm();
            rcaMsg.m_flagID = flagID;
            rcaMsg.m_isAffirm = true;
            // The message is sent before the scene closes, so the choice goes out even though the
            // popup disappears right after.
            Networker.Instance.SendMessage(rcaMsg);

            UIManager.Instance.CloseScene(this, true);
        }

        void BtnCancelHandler(GameObject go)
        {            
            U2GS_RuneCastAffirm rcaMsg = new U2GS_RuneCastAffirm();
            rcaMsg.m_flagID = flagID;        
            rcaMsg.m_isAffirm = false;
            Networker.Instance.SendMessage(rcaMsg);

            UIManager.Instance.CloseScene(this, true);
            // The effect is shown only if a RunePanel is open; otherwise cancelling just sends the
            // message and closes the popup.
            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if(panel != null)
            {
                panel.ShowPropEffect();
            }            
        }        
    }
}
