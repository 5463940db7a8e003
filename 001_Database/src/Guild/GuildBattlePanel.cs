/*
 * Shows the guild battle sign-up list and, once the player's own guild is on it, a face-off view
 * of that guild against its target. Open stores the server's apply message in a static field
 * before any instance exists, and OnUIResLoaded finds the UI nodes, wires the buttons and ends by
 * calling Init to build from that message. Init asks InitSignUpList to clone one row per entry and
 * report whether the own guild is listed, and that result picks between the sign-up and battle
 * views. Both buttons send the same enter message, and SignUpCallBack clears the rows and rebuilds
 * when a fresh apply message arrives.
 */
using UnityEngine;
using Locale;
using Common;
using Database;
using System.Collections.Generic;
using Network.Messages;

namespace Guild
{
    public class GuildBattlePanel : UIScene
    {
        public static int NpcID = 5433;
        GuildManager mgr;
        GameObject item;
        UIScrollView scroll;
        GameObject signUpObj;
        GameObject battleObj;
        GameObject signUpBtn;
        GameObject battleBtn;
        UISprite myGuildIcon;
        UILabel myGuildName;
        UILabel myGuildFight;
        UISprite enemyGuildIcon;
        UILabel enemyGuildName;
        UILabel enemyGuildFight;
        UILabel signUpTips;
        Vector3 panelPos = new Vector3(-87, 153, 0);
        Vector2 panelOffset = new Vector2(0, -146);
        /// <summary>
        /// Shared by all instances and set before the scene loads; Init returns early while it is
        /// null, leaving both views untouched.
        /// </summary>
        static GS2U_GuildBattleApply info;
        
        public static GuildBattlePanel Open(GS2U_GuildBattleApply msg)
        {
            // Stored before the feature check, so the message is kept even when the panel is
            // refused and null is returned.
            info = msg;
            // When this server setting reads false the panel is not opened: the prompt is shown
            // and callers get null, so they must check the return value.
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673652))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.personality_noPicFunc), null, null, 0, MsgPriority.Low, true, true);
                return null;
            }
            // An existing instance is reactivated instead of opening a second copy.
            GuildBattlePanel scene = UIManager.Instance.FindUISceneByType<GuildBattlePanel>();
            if (scene == null)
            {
                scene = UIManager.Instance.OpenScene<GuildBattlePanel>("UI/Panel/Guild/GuildBattlePanel", true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
            return scene;
        }

        public override UISceneType sceneType
        {
            get { return UISceneType.Normal; }
        }

        protected override void OnUIResLoaded()
        {
            EventSound.play(5);
            mgr = Singleton<GuildManager>.Instance;
            UIEventListener.Get(rootTransform.Find("Static/ButtonClose").gameObject).onClick = (GameObject _go) =>
            {
                UIManager.Instance.CloseScene(this);
            };
            // The template row lives under the scroll view itself, which is why SignUpCallBack
            // skips it when clearing rows.
            item = rootTransform.Find("List/List/Item").gameObject;
            scroll = rootTransform.Find("List/List").GetComponent<UIScrollView>();
            signUpObj = rootTransform.Find("signUp").gameObject;
            signUpBtn = rootTransform.Find("signUp/signUpBtn").gameObject;
            if (signUpBtn)
            {
                UIEventListener.Get(signUpBtn).onClick = ClickSignUp;
            }
            battleObj = rootTransform.Find("battle").gameObject;
            battleBtn = rootTransform.Find("battle/battleBtn").gameObject;
            if (battleBtn)
            {
                UIEventListener.Get(battleBtn).onClick = ClickBattle;
            }
            myGuildIcon = rootTransform.Find("battle/myself/SpLogo").GetComponent<UISprite>();
            myGuildName = rootTransform.Find("battle/myself/name").GetComponent<UILabel>();
            myGuildFight = rootTransform.Find("battle/myself/fight").GetComponent<UILabel>();
            enemyGuildIcon = rootTransform.Find("battle/enemy/SpLogo").GetComponent<UISprite>();
            // Cleared up front so no enemy crest shows until Init finds a target.
            enemyGuildIcon.spriteName = "";
            enemyGuildName = rootTransform.Find("battle/enemy/name").GetComponent<UILabel>();
            enemyGuildFight = rootTransform.Find("battle/enemy/fight").GetComponent<UILabel>();
            signUpTips = rootTransform.Find("signUp/signUpBtn/tips").GetComponent<UILabel>();
            if (signUpTips)
            {
                // The label reads the guild-money text followed by the apply cost from the global
                // setup; it turns red when the guild's resource is below that cost, e.g. resource
                // 400 against cost 500.
                signUpTips.text = TextManager.GetText_S(TextDef.guild_guildmoney) + Cfgglobalsetup.GetInt("guildbattleapplyres");
                signUpTips.color = mgr.resource < Cfgglobalsetup.GetInt("guildbattleapplyres") ? Color.red : new Color(0.3137F, 1F, 1F, 1F);
            }
            Init();
        }

        void Init()
        {
            // Nothing to show until Open or SignUpCallBack has supplied a message.
            if (info == null) { return; }
            GuildBattleInfo enemyInfo = null;
            // True only when the own guild ID appears in the list; enemyInfo is filled as a side
            // effect when the target ID is also listed.
            if (InitSignUpList(ref enemyInfo))
            {
                InitMySelf();
                if (enemyInfo != null)
                {
                    InitEnemy(enemyInfo);
                }
                else
                {
                    // With no listed target the enemy crest stays blank, while the enemy name and
                    // force labels keep whatever text they already had.
                    enemyGuildIcon.spriteName = "";
                }
                signUpObj.SetActive(false);
                battleObj.SetActive(true);
            }
            else
            {
                // Not signed up, so the manager's match-over flag is cleared before showing the
                // sign-up view; ClickBattle reads this flag.
                Singleton<GuildManager>.Instance.isBattleMatchOver = false;
                signUpObj.SetActive(true);
                battleObj.SetActive(false);
            }
        }
         
        bool InitSignUpList(ref GuildBattleInfo enemyInfo)
        {
            // A null list builds no rows and counts as not signed up.
            if (info.m_list == null) { return false; }
            List<GuildBattleInfo> list = info.m_list;
            GuildBattleInfo one;
            bool hasMe = false;
            // Row height is taken from the template's background sprite, so rows stack without
            // gaps.
            UISprite bg = item.transform.Find("bg").GetComponent<UISprite>();
            for (int i = 0; i < list.Count; i++)
            {
                one = list[i];
                if (one.m_guildID == info.m_selfGuildID)
                {
                    hasMe = true;
                }
                if (info.m_targetGuildID == one.m_guildID)
                {
                    enemyInfo = one;
                }
                // Each entry gets a fresh clone of the template; rows already present are not
                // removed here, so old clones must be cleared first, as SignUpCallBack does.
                Transform t = NGUITools.AddChild(scroll.gameObject, item).transform;
                t.gameObject.SetActive(true);
                // Rows step down by one background height: with a height of 40, row 0 sits at 0
                // and row 2 at -80.
                t.localPosition = new Vector3(0, (-bg.height) * i, 0);
                t.name = one.m_guildID.ToString();
                t.Find("Lbl1").GetComponent<UILabel>().text = one.m_guildName;
                t.Find("Lbl2").GetComponent<UILabel>().text = one.m_leaderName;
                t.Find("Lbl3").GetComponent<UILabel>().text = one.m_fightForce.ToString();
                t.Find("Lbl4").GetComponent<UILabel>().text = one.m_guildLevel.ToString();
                // The background shows only on odd rows, giving alternate striping.
                t.Find("bg").gameObject.SetActive((i % 2) == 0 ? false : true);
            }
            return hasMe;
        }

        void InitMySelf()
        {
            // The crest sprite name is the fixed prefix plus the manager's denoter value;
            // InitEnemy uses the same scheme with the denoter from the list entry.
            myGuildIcon.spriteName = "ArmySign_" + mgr.denoter;
            myGuildName.text = mgr.guildName;
            myGuildFight.text = mgr.fightForce.ToString();
        }

        void InitEnemy(GuildBattleInfo eInfo)
        {
            enemyGuildIcon.spriteName = "ArmySign_" + eInfo.m_denoter;
            enemyGuildName.text = eInfo.m_guildName;
            enemyGuildFight.text = eInfo.m_fightForce.ToString();
        }

        void ClickSignUp(GameObject obj)
        {
            // Only members whose guild title is 9 or 3 send the sign-up request; anyone else gets
            // a prompt and nothing is sent.
            if ((mgr.guildTitle == 9) || (mgr.guildTitle == 3))
            {
                U2GS_EnterGuildBattle msg = new U2GS_EnterGuildBattle();
                Network.Networker.Instance.SendMessage(msg);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_battle_signup), null, null, 0, MsgPriority.Low, true, true);
            }
        }

        void ClickBattle(GameObject obj)
        {
            // Blocked only when matching has finished and the manager's battle info names no
            // target guild (ID 0 or less); in every other case, including missing battle info, the
            // request goes out.
            if ((mgr.isBattleMatchOver) && mgr.guildBattleInfo != null && mgr.guildBattleInfo.m_targetGuildID <= 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_battle_string), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            // The same message as sign-up is sent, with no title check here.
            U2GS_EnterGuildBattle msg = new U2GS_EnterGuildBattle();
            Network.Networker.Instance.SendMessage(msg);
        }

        void ResetPanelPos()
        {
            // Setting the panel's position and clip offset back together returns the list to its
            // starting scroll position; without a UIPanel nothing changes.
            UIPanel p = scroll.transform.GetComponent<UIPanel>();
            if (p == null) { return; }

            p.transform.localPosition = panelPos;
            p.clipOffset = panelOffset;
        }

        public void SignUpCallBack(GS2U_GuildBattleApply msg)
        {
            // A null message is ignored and the current list stays.
            if (msg == null) { return; }
            info = msg;
            // Unity's Destroy takes effect at the end of the frame, so the child count and indices
            // stay stable while this loop runs.
            for (int i = 0; i < scroll.transform.childCount; i++)
            {
                // The template row is a child of the same scroll view and must survive to be
                // cloned again.
                if (scroll.transform.GetChild(i).gameObject == item) { continue; }
                Destroy(scroll.transform.GetChild(i).gameObject);
            }
            // Rebuilds the rows and picks the view from the new message.
            Init();
        }
    }
}
