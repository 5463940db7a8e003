/*
 * Two monster-handbook UI areas: MHBAtt lists a monster's stats in a grid, and MHBLeftBotton shows
 * where a monster lives, how it is unlocked, and either its unlock reward or its kill-bonus
 * progress. MHBLeftBotton.RefrashInfo is the entry point. It resolves the monster config, asks
 * IsUnLock for the player's unlocked handbook entry, and fills the locked or the unlocked layout.
 * Its button opens the MHBAtt area through GetUIArea with the same config. Both classes read
 * handbook state through mManager from MHBUIBase.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Locale;
using Network.Messages;
using System;

namespace MonsterHandbook.UI
{
    class MHBAtt: MHBUIBase
    {
        UIGrid mGrid;
        GameObject mItem;
        List<GameObject> mItemList = new List<GameObject>();
        Transform mNode;
        /// <summary>
        /// Caches the grid and its hidden row template. It stretches the back mask to the full UI
        /// screen, so a tap anywhere outside the rows hides the whole area.
        /// </summary>
        public MHBAtt(Transform node, Transform root):base(node, root, eMHBUIType.Att)
        {
            mNode = node;
            mGrid = GameUtil.GetComponent<UIGrid>(node, "back/grid");
            mItem = mGrid.transform.FindChild("item").gameObject;

            UISprite mask = GameUtil.GetComponent<UISprite>(node, "back/mask");
            mask.width = GameUtil.GetUIScreenWidth();
            mask.height = GameUtil.GetUIScreenHeight();
            mask.transform.localPosition = Vector3.zero;
            mask.autoResizeBoxCollider = true;
            UIEventListener.Get(mask.gameObject).onClick =
                delegate(GameObject go)
                {
                    mNode.gameObject.SetActive(false);
                };
        }
        /// <summary>
        /// Rebuilds the rows from scratch: rows from the previous monster are destroyed first, so
        /// repeated calls never stack rows. A null config leaves the area unchanged. Re-enabling
        /// the grid with repositionNow lays out the new rows on its next update.
        /// </summary>
        public void Show(Database.Cfgmonster cfg)
        {
            if (cfg == null)
                return;
            mNode.gameObject.SetActive(true);
            foreach (var item in mItemList)
                UnityEngine.Object.Destroy(item);
            mItemList.Clear();
            AddItem("HP", cfg.MaxHP);
            AddItem(TextManager.GetText_S(TextDef.A_11), cfg.Level);
            AddItem(TextManager.GetText_S(TextDef.C_8), cfg.PhysicalAttack);
            AddItem(TextManager.GetText_S(TextDef.mhb_attr_AP), cfg.MagicAttack);
            AddItem(TextManager.GetText_S(TextDef.mhb_attr_physicdefend), cfg.PhysicalDefence);
            AddItem(TextManager.GetText_S(TextDef.mhb_attr_magicdefend), cfg.MagicDefence);
            mGrid.enabled = true;
            mGrid.repositionNow = true;
        }

        /// <summary>
        /// Clones the inactive template under the grid and activates it. Scale is reset to one
        /// after SetParent. The row is recorded so the next Show can destroy it.
        /// </summary>
        private void AddItem(string name, object value)
        {
            var item = UnityEngine.Object.Instantiate(mItem) as GameObject;
            item.transform.SetParent(mGrid.transform);
            item.gameObject.SetActive(true);
            item.transform.localScale = Vector3.one;
            GameUtil.GetComponent<UILabel>(item, "name").text = name;
            GameUtil.GetComponent<UILabel>(item, "value").text = value.ToString();
            mItemList.Add(item);
        }
    }
    class MHBLeftBotton : MHBUIBase
    {
        Database.Cfgmonster mMonsterCfg;
        UILabel mLabel;
        GameObject mUnLockInfo;
        UILabel mExtraTargetLabel;
        GameObject mBtn;

        UILabel mWhere;
        UILabel mDetail;
        GameObject mlockinfo;

        public MHBLeftBotton(Transform node, Transform root)
            : base(node, root, eMHBUIType.LeftBotton)
        {
            mlockinfo = node.FindChild("lockinfo").gameObject;
            mWhere = GameUtil.GetComponent<UILabel>(node, "lockinfo/where/Label");
            mDetail = GameUtil.GetComponent<UILabel>(node, "lockinfo/detail/Label");
            mLabel = GameUtil.GetComponent<UILabel>(node, "lockinfo/reward");
            mUnLockInfo = node.FindChild("lockinfo/reward/unlockinfo").gameObject;
            mExtraTargetLabel = GameUtil.GetComponent<UILabel>(mUnLockInfo, "num");
            mBtn = node.FindChild("btn").gameObject;

            mWhere.autoResizeBoxCollider = true;
            mDetail.autoResizeBoxCollider = true;
            
            // Shows the stat list only for an unlocked entry. In the locked layout the button's
            // collider is also disabled.
            UIEventListener.Get(mBtn.gameObject).onClick =
             delegate(GameObject sender)
            {
                if (IsUnLock() == null)
                    return;
                if(mManager.GetMonsterBook(mMonsterCfg.ID) != null)
                    GetUIArea<MHBAtt>().Show(mMonsterCfg);
            };
            UIEventListener.Get(node.FindChild("camera").gameObject).onClick =
            delegate(GameObject sender)
            {
                CameraPanel.Open();
            };
        }

        /// <summary>
        /// Looks up the monster config by monster_id before calling IsUnLock, because IsUnLock
        /// reads mMonsterCfg. The scroll view is reset so each monster starts scrolled to the top.
        /// </summary>
        public void RefrashInfo(Database.Cfgmonster_file cfg)
        {
            mMonsterCfg = Database.Cfgmonster.Get(cfg.monster_id);
            var mb = IsUnLock();
            bool lock_ = (mb == null);
            mUnLockInfo.gameObject.SetActive(!lock_);

            mlockinfo.gameObject.SetActive(true);
            GameUtil.GetComponent<UIScrollView>(mRoot, "lockinfo").ResetPosition();
            if (mb == null)//Lock Monster
                RefrashLockInfo(cfg);
            else//can attracted(cam and kill)
                RefrashUnLockInfo(mb, cfg);
        }

        /// <summary>
        /// The description appears whenever a handbook entry exists, even before it is unlocked.
        /// Otherwise the text explains the unlock way: 1 is by camera, 2 is by killing
        /// unlock_way[1] monsters, and any other value leaves the detail empty.
        /// </summary>
        private void RefrashWDinfo(Database.Cfgmonster_file cfg)
        {
            mWhere.text = cfg.monster_area;
            mDetail.text = "";
            if (mManager.GetMonsterBook(cfg.monster_id) != null)
                mDetail.text = cfg.monster_desc;
            else
            {
                if (cfg.unlock_way[0] == 1)
                    mDetail.text += TextManager.GetText_S(TextDef.monster_unlockbycam);
                if (cfg.unlock_way[0] == 2)
                    mDetail.text += string.Format(TextManager.GetText_S(TextDef.monster_unlockbykill), cfg.unlock_way[1]);
            }
        }
        /// <summary>
        /// Reward type 1 shows unlock_reward[1] experience. Type 2 shows unlock_reward[2] coins
        /// with an icon taken from the item derived from unlock_reward[1]. Other types leave both
        /// reward sprites as they were.
        /// </summary>
        private void RefrashLockInfo(Database.Cfgmonster_file cfg)
        {
            RefrashWDinfo(cfg);
            if (cfg.unlock_reward[0] == 1)
            {
                GameUtil.GetComponent<UISprite>(mlockinfo, "reward/Exp").gameObject.SetActive(true);
                GameUtil.GetComponent<UISprite>(mlockinfo, "reward/Coin").gameObject.SetActive(false);
                GameUtil.GetComponent<UILabel>(mlockinfo, "reward/Exp/Exp/Label").text = "+" + cfg.unlock_reward[1];
            }
            if (cfg.unlock_reward[0] == 2)
            {
                GameUtil.GetComponent<UISprite>(mlockinfo, "reward/Exp").gameObject.SetActive(false);
                GameUtil.GetComponent<UISprite>(mlockinfo, "reward/Coin").gameObject.SetActive(true);
                GameUtil.GetComponent<UILabel>(mlockinfo, "reward/Coin/Coin/Label").text = "+" + cfg.unlock_reward[2];
                GameUtil.GetComponent<UISprite>(mlockinfo, "reward/Coin/Icon").spriteName = "item_" + Database.Cfgitem.Get(GetItemID(cfg.unlock_reward[1])).iconPath;
            }
            mUnLockInfo.gameObject.SetActive(false);
            mLabel.enabled = true;
            mBtn.GetComponent<BoxCollider>().enabled = false;
            mBtn.GetComponent<UISpriteEx>().SetGray();
        }
        /// <summary>
        /// Bonus text appears only when extra_bonus holds exactly two values and the prop config
        /// exists, e.g. desc+50. Once kills reach extra_target, the progress shows target over
        /// target, so 7 kills against a target of 5 read as 5 of 5.
        /// </summary>
        private void RefrashUnLockInfo(Network.Messages.MonsterBook mb, Database.Cfgmonster_file cfg)
        {
            RefrashWDinfo(cfg);
            string bns = "";
            if (cfg.extra_bonus != null && cfg.extra_bonus.Length == 2)
            {
                var cfgbonus = Database.CfgbattlePropInfo.Get(cfg.extra_bonus[0]);
                if (cfgbonus != null)
                    bns = string.Format("{0}+{1}", cfgbonus.desc, cfg.extra_bonus[1]);
            }

            GameUtil.GetComponent<UILabel>(mUnLockInfo, "where").text = cfg.monster_area;
            if (mb.m_kill >= cfg.extra_target)
                mExtraTargetLabel.text = string.Format(TextManager.GetText_S(TextDef.monster_extra_get),
                cfg.extra_target, cfg.extra_target, cfg.monster_name);
            else
                mExtraTargetLabel.text = string.Format(TextManager.GetText_S(TextDef.monster_extra),
                mb.m_kill, cfg.extra_target, cfg.monster_name);
            GameUtil.GetComponent<UILabel>(mUnLockInfo, "Reward/Label").text = bns;  
      
            GameUtil.GetComponent<UISprite>(mlockinfo, "reward/Exp").gameObject.SetActive(false);
            GameUtil.GetComponent<UISprite>(mlockinfo, "reward/Coin").gameObject.SetActive(false);
            mLabel.enabled = false;
            mBtn.GetComponent<BoxCollider>().enabled = true;
            mBtn.GetComponent<UISpriteEx>().SetNormal();
            mBtn.gameObject.AddMissingComponent<UIButtonColor>();
            mBtn.gameObject.AddMissingComponent<UIButtonScale>();
            
        }
        /// <summary>
        /// Returns the entry only when a monster config is set, both a handbook entry and a file
        /// config exist for its ID, and m_isUnlock is true. Every other case returns null, which
        /// callers treat as locked.
        /// </summary>
        private Network.Messages.MonsterBook IsUnLock()
        {
            if (mMonsterCfg == null)
                return null;
            if (mManager.GetMonsterBook(mMonsterCfg.ID) == null)
                return null;
            if (Database.Cfgmonster_file.Get(mMonsterCfg.ID) == null)
                return null;
            var mb = mManager.GetMonsterBook(mMonsterCfg.ID);
            if (mb == null)
                return null;
            if (mb.m_isUnlock == false)
                return null;
            return mb;
        }
    }
}
