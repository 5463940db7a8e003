/*
 * Lists guild exchange skills with their next level and lets the player upgrade the selected one.
 * OnUIResLoaded finds the detail widgets and takes the manager's table of configs, keyed by skill
 * ID then level, and InitSkill clones one row per skill and selects the first. Each row's
 * background holds the config it shows, normally the level after the one in effect, and ClickObj
 * reads it to hand the current and shown configs to ShowDetail. ClickUpgrade requests that held
 * level from the manager, and UpdateSkill refreshes the row and the detail area when a new level
 * is reported.
 */
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using UnityEngine;

namespace Guild
{
    public class GuildExchangePanel : UIScene
    {
        private Transform transListRoot;
        private UIScrollView scrollView;
        private GameObject item;
        private UIGrid grid;

        //desc
        private UISprite descIcon;
        private UILabel descName;
        private UILabel descLv;
        private UILabel descSkill;
        private GameObject descMaxLv;
        private UILabel descNextSkill;
        private UILabel descCost;
        private GameObject exchangeBtn;
        private UILabel levelDesc;

        /// <summary>
        /// Outer key is the skill ID, inner key the level; ClickObj treats Count - 1 as the top
        /// level, which fits levels keyed from 0 upward without gaps.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, Cfgguildexchange>> allExchanges;
        /// <summary>
        /// Background object of the selected row; its parent's select child is the highlight, and
        /// its data holder supplies the config that ClickUpgrade requests.
        /// </summary>
        private GameObject currentItem;

        /// <summary>
        /// Handle of the last upgrade effect; stays 0 until the first effect plays.
        /// </summary>
        private uint vfxID;

        protected override void OnUIResLoaded()
        {
            transListRoot = rootTransform.Find("List/List");
            scrollView = transListRoot.GetComponent<UIScrollView>();
            item = rootTransform.Find("List/Item").gameObject;
            grid = rootTransform.Find("List/List/grid").GetComponent<UIGrid>();
            descIcon = rootTransform.Find("desc/item/icon").GetComponent<UISprite>();
            descName = rootTransform.Find("desc/name").GetComponent<UILabel>();
            descLv = rootTransform.Find("desc/lv/label").GetComponent<UILabel>();
            descSkill = rootTransform.Find("desc/desc").GetComponent<UILabel>();
            descMaxLv = rootTransform.Find("desc/maxLv").gameObject;
            descNextSkill = rootTransform.Find("desc/nextDesc").GetComponent<UILabel>();
            descCost = rootTransform.Find("desc/cost").GetComponent<UILabel>();
            exchangeBtn = rootTransform.Find("btn").gameObject;
            UIEventListener.Get(exchangeBtn).onClick = ClickUpgrade;
            levelDesc = rootTransform.Find("desc/levelDesc").GetComponent<UILabel>();
            allExchanges = Singleton<GuildManager>.Instance.AllGuildExchange;
            InitSkill();
        }

        private void InitSkill()
        {
            Transform obj = null;
            UISprite icon = null;
            Cfgguildexchange skill = null;
            uint level = 0;
            bool isMax = false;
            int count = 0;
            foreach (var dic in allExchanges)
            {
                isMax = false;
                level = 0;
                skill = null;
                // A learned skill shows the level after its valid level, or the valid level itself
                // when no higher key exists; e.g. valid level 2 with keys up to 5 shows level 3,
                // while valid level 5 shows level 5.
                if (Singleton<GuildManager>.Instance.guildExchangeInfo.ContainsKey(dic.Key))
                {
                    level = Singleton<GuildManager>.Instance.guildExchangeInfo[dic.Key].validLevel;
                    isMax = !dic.Value.ContainsKey((level + 1));
                    skill = isMax ? dic.Value[level] : dic.Value[(level + 1)];
                }
                else
                {
                    // Not yet learned: level 1 is shown, so every skill's inner table must contain
                    // key 1 or the dictionary lookup throws.
                    skill = dic.Value[1];
                }
                obj = NGUITools.AddChild(grid.gameObject, item).transform;
                // The row is named by skill ID; UpdateSkill finds it again by that name.
                obj.name = skill.id.ToString();
                obj.gameObject.SetActive(true);
                obj.Find("name").GetComponent<UILabel>().text = skill.name;
                icon = obj.Find("item/icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Skill, icon, skill.icon.ToString());
                SetSkillBtnState(obj, skill, isMax);
                GameObject go = obj.Find("bg").gameObject;
                UIEventListener.Get(go).onClick = ClickObj;
                // The config travels with the background object that receives clicks; ClickObj,
                // ClickUpgrade and UpdateSkill all read or replace it.
                UICustomDataHolder.Get(go).data = skill;
                // The first row is selected at once so the detail area is filled on open.
                if (count == 0)
                {
                    ClickObj(go);
                }
                count++;
            }
            // The grid lays the new rows out on its next update.
            grid.repositionNow = true;
        }

        private void ClickObj(GameObject obj)
        {
            // Clicking the selected row again does nothing, so the detail is not redrawn.
            if (currentItem == obj)
            {
                return;
            }
            if (currentItem != null)
            {
                currentItem.transform.parent.Find("select").gameObject.SetActive(false);
            }
            currentItem = obj;
            currentItem.transform.parent.Find("select").gameObject.SetActive(true);
            // The held config is normally one level above the valid level, as set up in InitSkill.
            var info = UICustomDataHolder.Get(obj).data as Cfgguildexchange;
            uint level = 0;
            if (Singleton<GuildManager>.Instance.guildExchangeInfo.ContainsKey((uint)info.id))
            {
                level = Singleton<GuildManager>.Instance.guildExchangeInfo[(uint)info.id].validLevel;
            }
            UICustomDataHolder.Get(currentItem).data = info;
            Dictionary<uint, Cfgguildexchange> d = allExchanges[(uint)info.id];
            Cfgguildexchange nextInfo = null;
            // With levels keyed 0 to 5, maxLv is 5.
            int maxLv = d.Count - 1;
            // When the valid level is already the top, the held config is passed as both current
            // and next, which ShowDetail reads as maxed. Otherwise the current config is the key
            // one below the held level: held level 3 gives key 2, and a skill not yet learned
            // (held level 1) gives key 0.
            nextInfo = maxLv == level ? info : d[(uint)info.level - 1];
            // The first argument is the level in effect, the third the level an upgrade would
            // reach.
            ShowDetail(nextInfo, maxLv, info);
        }

        private void ShowDetail(Cfgguildexchange info, int maxLv, Cfgguildexchange nextInfo)
        {
            // The button and labels are reset to the upgradable state first, because a previous
            // selection may have greyed or hidden them.
            levelDesc.gameObject.SetActive(false);
            exchangeBtn.GetComponent<UISprite>().color = Color.white;
            exchangeBtn.GetComponent<BoxCollider>().enabled = true;
            descCost.gameObject.SetActive(true);
            uint learnLv = 0;
            if (Singleton<GuildManager>.Instance.guildExchangeInfo.ContainsKey((uint)info.id))
            {
                learnLv = Singleton<GuildManager>.Instance.guildExchangeInfo[(uint)info.id].learnLevel;
            }
            UIResourPath.SetAllIcon(ResourceType.Skill, descIcon, info.icon.ToString());
            descName.text = info.name;
            descSkill.text = info.describe;
            // Shown as current level over top level, e.g. 2/5.
            descLv.text = info.level + "/" + maxLv;
            if (nextInfo.level == info.level)
            {
                // Maxed: the max-level marker shows and the button is greyed with its collider off
                // so it takes no clicks; ClickUpgrade also checks this marker.
                descMaxLv.SetActive(true);
                descNextSkill.gameObject.SetActive(false);
                exchangeBtn.GetComponent<UISprite>().color = Color.grey;
                exchangeBtn.GetComponent<BoxCollider>().enabled = false;
                descCost.text = "";
            }
            else
            {
                descMaxLv.SetActive(false);
                descNextSkill.gameObject.SetActive(true);
                descNextSkill.text = "";
                descCost.text = "0";
                if (nextInfo == null)
                {
                    return;
                }
                descCost.text = nextInfo.cost.ToString();

                string tips = "";
                // Each property row holds the battle property type at index 1 and its value at
                // index 2; index 0 is not read here.
                int[][] p1 = info.property;
                int[][] p2 = nextInfo.property;
                for (int i = 0; i < p2.Length; i++)
                {
                    int type = p2[i][1];
                    int increase = p2[i][2];
                    string name = CfgbattlePropInfo.Get(type).desc;
                    // The gain is the next value minus the current value for the same type, found
                    // by a linear search; e.g. next 50 against current 30 shows +20, and a type
                    // missing from the current level shows its full next value.
                    for (int j = 0; j < p1.Length; j++)
                    {
                        if (type == p1[j][1])
                        {
                            increase = increase - p1[j][2];
                            break;
                        }
                    }
                    // Entries are joined with trailing spaces into one line.
                    tips += name + " +" + increase + " ";
                }
                descNextSkill.text = tips;

                // When the learn level is above the current level, the cost is replaced by a
                // requirement text built from the learn level and the next level's guild level,
                // and the button is disabled.
                if (learnLv > info.level)
                {
                    descCost.gameObject.SetActive(false);
                    levelDesc.gameObject.SetActive(true);
                    levelDesc.text = string.Format(TextManager.GetText_S(TextDef.guild_exchange_levelrequire), learnLv, nextInfo.guildlevel);
                    exchangeBtn.GetComponent<UISprite>().color = Color.grey;
                    exchangeBtn.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }

        /// <summary>
        /// Takes a skill ID and its newly reported level. The row's held config moves to the next
        /// level, or stays on the reported level when none is above it, so the next upgrade request
        /// targets the right level.
        /// </summary>
        public void UpdateSkill(uint id, uint level)
        {
            // The effect plays even when no row matches the ID.
            ShowImproveVfx();
            Cfgguildexchange info = null;
            allExchanges[id].TryGetValue(level, out info);
            Transform t = null;
            t = grid.transform.Find(id.ToString());
            Cfgguildexchange current = null;
            Cfgguildexchange next = null;
            // A missing key leaves next null, which marks the skill as maxed.
            allExchanges[id].TryGetValue(level + 1, out next);
            allExchanges[id].TryGetValue(level, out current);
            bool isMax = next == null;
            if (isMax)
            {
                allExchanges[id].TryGetValue(level, out next);
            }
            // Without the row or the config for the reported level, only the effect and the shop
            // refresh happen.
            if (t != null && current != null)
            {
                UICustomDataHolder.Get(t.Find("bg").gameObject).data = next;
                UICustomDataHolder.Get(currentItem).data = next;
                t.Find("cost").GetComponent<UILabel>().text = next.cost.ToString();
                t.Find("name").GetComponent<UILabel>().text = next.name;
                UIResourPath.SetAllIcon(ResourceType.Skill, t.Find("item/icon").GetComponent<UISprite>(), next.icon.ToString());
                SetSkillBtnState(t, next, isMax);
                int maxLv = allExchanges[id].Count - 1;
                // Same argument order as in ClickObj: the config in effect first, the target
                // config third.
                ShowDetail(current, maxLv, next);
            }
            // Refreshes the shop panel's contribution display if it is open.
            var panel = UIManager.Instance.FindUISceneByType<GuildShopPanel>();
            if (panel)
            {
                panel.UpdateContribute();
            }
        }

        public void ShowImproveVfx()
        {
            // The previous effect is unloaded before a new one plays, and its handle is then
            // replaced.
            if (vfxID != 0)
            {
                Singleton<PelroTo.VFXManager>.Instance.Unload(vfxID);
            }
            // Played at the detail icon's position on the top UI layer.
            vfxID = Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/vfx_25_84", descIcon.transform.position, PelroTo.LayerUtils.UITop, null, 1, 0.5F);
        }

        private void SetSkillBtnState(Transform tran, Cfgguildexchange skill, bool isMax)
        {
            GameObject lockTips = tran.Find("lockTips").gameObject;
            UILabel cost = tran.Find("cost").GetComponent<UILabel>();
            // A level-0 config is swapped for level 1 of the same skill before the guild-level
            // check and cost.
            if (skill.level == 0)
            {
                skill = allExchanges[(uint)skill.id][1];
            }
            // Unlocked when the required guild level is at most the guild's level: required 3 with
            // guild level 3 shows the cost, while required 4 shows the lock text instead.
            if (skill.guildlevel <= Singleton<GuildManager>.Instance.guildLevel)
            {
                lockTips.SetActive(false);
                cost.gameObject.SetActive(true);
                cost.text = skill.cost.ToString();
            }
            else
            {
                cost.gameObject.SetActive(false);
                lockTips.SetActive(true);
                lockTips.GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.guild_clear_level), skill.guildlevel);
            }
            // A maxed skill hides the cost even when unlocked; the lock text is left as set above.
            if (isMax)
            {
                cost.gameObject.SetActive(false);
            }
        }

        private void ClickUpgrade(GameObject obj)
        {
            // The max-level marker set by ShowDetail serves as the maxed test here.
            if (descMaxLv.activeSelf)
            {
                EventSound.play(22);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.transform_levelmax), null, null, 0, MsgPriority.Low, true, true);

                return;
            }
            if (currentItem == null)
            {
                return;
            }
            Cfgguildexchange info = UICustomDataHolder.Get(currentItem).data as Cfgguildexchange;
            // Nothing is requested when the held data is not an exchange config.
            if (info == null)
            {
                EventSound.play(22);
                return;
            }
            // Requests the held level, which is normally one above the valid level, and a held
            // level 0 is raised to 1; e.g. valid level 2 holds level 3, so level 3 is requested.
            uint targetLv = (uint)(info.level == 0 ? 1 : info.level);
            Singleton<GuildManager>.Instance.RequestGuildExchange((uint)info.id, targetLv);
        }
    }
}
