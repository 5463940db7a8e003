/*
 * Shows a boss-battle damage ranking with a personal page and a family page, both read from
 * `DailyManager`'s `m_bossBattleRank`. The static `Open`, `Close` and `Update…` methods reach the
 * instance that `UIManager` finds. The static hurt and rank fields are written outside this class,
 * and the `Update…` methods copy them into the "my rank" labels. Once resources load,
 * `OnUIResLoaded` caches transforms, wires the buttons and calls `SetData`, which fills rows by
 * reusing or cloning the row named "0" under List. A toggle click changes `m_curPage` and reruns
 * `SetData`, and `OnPreDestroy` removes every List child after index 0.
 */
using Common;
using PelnoTra;
using Locale;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Daily
{
    public class BossBattleRankPanel : UIScene
    {
        /// <summary>
        /// Chooses which ranking list `SetData` shows and which static values the `Update…` methods
        /// may write into the shared "my rank" labels.
        /// </summary>
        private BossBattleRankPanel.PageType m_curPage;
        private Transform m_list;
        /// <summary>
        /// The row template named "0" under List; `SetData` finds it by that name as row 0, so the
        /// template is also the first visible row.
        /// </summary>
        private Transform m_node;
        /// <summary>
        /// Stays true until the first `SetData` call that reaches the row-building code, so the
        /// scroll view is reset only then.
        /// </summary>
        private bool isNewOpen = true;
        /// <summary>
        /// Applied only to personal rows; family rows keep the `Color.white` default set in
        /// `SetData`.
        /// </summary>
        private Color textBaseColor = Color.white;
        private UILabel m_myRankLabel;
        private UILabel m_myName;
        private UILabel m_myHurtLabel;
        private Vector3 showBtnOut = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// A 180 degree turn about z flips the show button while the panel is slid in.
        /// </summary>
        private Vector3 showBtnIn = new Vector3(0f, 0f, 180f);
        private bool showPanel = false;
        private Transform showBtn;
        private TweenPosition tp;
        /// <summary>
        /// These statics can be set while no panel exists; `SetData` reads them when it builds the
        /// "my rank" line, and a rank of 0 or less shows the `rank_noTop` text.
        /// </summary>
        public static ulong m_myHurt = 0UL;
        public static int m_myRank = 0;
        public static ulong m_myFamilyHurt = 0UL;
        public static int m_myFamilyRank = 0;

        public enum PageType
        {
            Personal = 0,
            Family = 1
        }

        public static BossBattleRankPanel Open()
        {
            // An existing scene is reactivated instead of loading the prefab again.
            BossBattleRankPanel bossBattleRankPanel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>(false);
            if (bossBattleRankPanel == null)
            {
                bossBattleRankPanel = UIManager.Instance.OpenScene<BossBattleRankPanel>("UI/Panel/Daily/BossBattleRankPanel", false, true);
            }
            else
            {
                bossBattleRankPanel.gameObject.SetActive(true);
            }
            return bossBattleRankPanel;
        }

        public static void Close()
        {
            BossBattleRankPanel bossBattleRankPanel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>(false);
            if (bossBattleRankPanel != null)
            {
                UIManager.Instance.CloseScene(bossBattleRankPanel, true);
            }
        }
        public static void UpdateMyHurt()
        {
            BossBattleRankPanel bossBattleRankPanel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>(false);
            // The page check keeps personal hurt from overwriting the family value shown on the
            // Family page; `UpdateFamilyHurt` does the reverse.
            if (bossBattleRankPanel != null && bossBattleRankPanel.m_curPage == PageType.Personal)
            {
                bossBattleRankPanel.m_myHurtLabel.text = UIData.FormatNum(m_myHurt, UIData.NumShowUnit.Unit);
            }
        }
        public static void UpdateFamilyHurt()
        {
            BossBattleRankPanel bossBattleRankPanel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>(false);
            if (bossBattleRankPanel != null && bossBattleRankPanel.m_curPage == PageType.Family)
            {
                bossBattleRankPanel.m_myHurtLabel.text = UIData.FormatNum(m_myFamilyHurt, UIData.NumShowUnit.Unit);
            }
        }
        public static void UpdateMyRank()
        {
            BossBattleRankPanel bossBattleRankPanel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>(false);
            if (bossBattleRankPanel != null)
            {
                // For example, on the Family page with `m_myFamilyRank` 0, the label shows the
                // `rank_noTop` text.
                int rank = (bossBattleRankPanel.m_curPage == PageType.Personal) ? m_myRank : m_myFamilyRank;
                bossBattleRankPanel.m_myRankLabel.text = ((rank > 0) ? rank.ToString() : TextManager.GetText_S(TextDef.rank_noTop));
            }
        }

        protected override void OnUIResLoaded()
        {
            this.m_list = base.rootTransform.Find("Anchor/Offset/List");
            this.m_node = base.rootTransform.Find("Anchor/Offset/List/0");
            // Read from the template before `SetData` recolors anything, so it holds the prefab's
            // own color.
            this.textBaseColor = this.m_node.Find("Name").GetComponent<UILabel>().color;
            this.m_myRankLabel = base.rootTransform.Find("Anchor/Offset/MyRank/Rank").GetComponent<UILabel>();
            this.m_myName = base.rootTransform.Find("Anchor/Offset/MyRank/Name").GetComponent<UILabel>();
            this.m_myHurtLabel = base.rootTransform.Find("Anchor/Offset/MyRank/Value").GetComponent<UILabel>();
            this.showBtn = base.rootTransform.Find("Anchor/Offset/showBtn/Btn");
            if (this.showBtn != null)
            {
                // Plain assignment replaces any earlier click handler, while the toggles below add
                // theirs with +=.
                UIEventListener.Get(this.showBtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickShowBtn);
            }
            this.tp = base.rootTransform.Find("Anchor/Offset").GetComponent<TweenPosition>();
            this.m_curPage = BossBattleRankPanel.PageType.Personal;
            // Both toggles share one handler, which tells them apart by GameObject name.
            UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/Toggles/Personal").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick_Toggle);
            UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/Toggles/Family").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick_Toggle);
            this.SetData();
        }
        private void ClickShowBtn(GameObject obj)
        {
            if (tp == null)
            {
                return;
            }
            // While shown, the tween plays back and the button turns back; otherwise the tween is
            // enabled first, then played forward.
            if (showPanel == true)
            {
                tp.PlayReverse();
                showBtn.localRotation = Quaternion.Euler(showBtnOut);
            }
            else
            {
                tp.enabled = true;
                tp.PlayForward();
                showBtn.localRotation = Quaternion.Euler(showBtnIn);
            }
            showPanel = !showPanel;
        }

        protected override void OnPreDestroy()
        {
            this.DestroyRank();
        }

        private void DestroyRank()
        {
            // Counts down and stops before index 0, so the template row survives.
            for (int i = this.m_list.childCount - 1; i > 0; i--)
            {
                UnityEngine.Object.Destroy(this.m_list.GetChild(i).gameObject);
            }
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this, true);
        }

        public void SetData()
        {
            // Hides the template; it comes back only if the chosen list has at least one entry,
            // since row 0 is the template itself.
            this.m_node.gameObject.SetActive(false);
            // With no ranking data, every row is hidden, and the "my rank" labels keep whatever
            // they last showed.
            if (Singleton<DailyManager>.Instance.m_bossBattleRank == null)
            {
                for (int i = 0; i < this.m_list.childCount; i++)
                {
                    this.m_list.GetChild(i).gameObject.SetActive(false);
                }
                return;
            }
            RolePropertyComponent props = PelnoTra.LPersistentData.props;
            List<BossRankInfo> list = null;
            Color textColor = Color.white;
            if (this.m_curPage == PageType.Personal)
            {
                list = Singleton<DailyManager>.Instance.m_bossBattleRank.m_rankList;
                textColor = this.textBaseColor;

                this.m_myRankLabel.text = m_myRank > 0 ? m_myRank.ToString() : TextManager.GetText_S(TextDef.rank_noTop);
                this.m_myName.text = props.GetBaseProp<string>(RolebaseAttribute.Name);
                this.m_myHurtLabel.text = UIData.FormatNum(m_myHurt, UIData.NumShowUnit.Unit);
            }
            else if (this.m_curPage == PageType.Family)
            {
                list = Singleton<DailyManager>.Instance.m_bossBattleRank.m_guildrankList;
                // A `GuildID` of 0 is treated as no guild: rank and hurt are blanked and the name
                // label shows `rank_my_guild_is_null`.
                if(props.GetBaseProp<int>(RolebaseAttribute.GuildID) != 0)
                {
                    this.m_myRankLabel.text = m_myFamilyRank > 0 ? m_myFamilyRank.ToString() : TextManager.GetText_S(TextDef.rank_noTop);
                    this.m_myName.text = props.GetBaseProp<string>(RolebaseAttribute.GuildName);
                    this.m_myHurtLabel.text = UIData.FormatNum(m_myFamilyHurt, UIData.NumShowUnit.Unit);
                }else
                {
                    this.m_myRankLabel.text = "";
                    this.m_myName.text = TextManager.GetText_S(TextDef.rank_my_guild_is_null);
                    this.m_myHurtLabel.text = "";
                }
            }
            // The "my rank" labels above are already set, so only the rows are hidden here.
            if (list == null)
            {
                for (int i = 0; i < this.m_list.childCount; i++)
                {
                    this.m_list.GetChild(i).gameObject.SetActive(false);
                }
                return;
            }
            this.m_node.gameObject.SetActive(false);
            BoxCollider collider = this.m_node.GetComponent<BoxCollider>();

            for (int i = 0; i < list.Count; i++)
            {
                // Rows are matched by a name equal to their index, so later calls reuse clones
                // made earlier; a missing row is cloned from the template into List and renamed.
                Transform trans = this.m_list.Find(i.ToString());
                if (trans == null)
                {
                    trans = GameObject.Instantiate<GameObject>(this.m_node.gameObject, this.m_list).transform;
                    trans.gameObject.name = i.ToString();
                }

                trans.Reset();
                trans.gameObject.SetActive(true);

                var info = list[i];

                UILabel rangLabel = trans.Find("Rank").GetComponent<UILabel>();
                // The shown rank is list position plus one, not a value from the entry; entry 0
                // shows "1".
                rangLabel.text = string.Format("{0}", i + 1);
                rangLabel.color = textColor;

                UILabel tf = trans.Find("Name").GetComponent<UILabel>();
                tf.text = info.m_name;
                tf.color = textColor;

                UILabel _valLabel = trans.Find("Value").GetComponent<UILabel>();
                _valLabel.text = UIData.FormatNum(info.m_hurt, UIData.NumShowUnit.Unit);
                _valLabel.color = textColor;
            }
            // Hides children left from a longer earlier list, by child index; with 10 children and
            // 7 entries, indices 7 to 9 are hidden.
            for (int i = list.Count; i < this.m_list.childCount; i++)
            {
                this.m_list.GetChild(i).gameObject.SetActive(false);
            }

            // Hidden and new rows change the layout, so the grid is laid out again after every
            // fill.
            UIGrid _tmpGrid = m_list.GetComponent<UIGrid>();
            if (_tmpGrid != null)
            {
                _tmpGrid.Reposition();
            }

            // Toggling pages keeps the current scroll offset, because the reset runs only on the
            // first fill.
            if (isNewOpen)
            {
                UIScrollView _tmpScroll = m_list.GetComponent<UIScrollView>();
                if (_tmpScroll != null)
                {
                    _tmpScroll.ResetPosition();
                }
                isNewOpen = false;
            }
        }

        private void OnClick_Toggle(GameObject go)
        {
            // A name other than these two leaves the page unchanged but still refreshes the rows.
            if (go.name.Equals("Personal"))
            {
                this.m_curPage = PageType.Personal;
            }
            else if (go.name.Equals("Family"))
            {
                this.m_curPage = PageType.Family;
            }
            this.SetData();
        }
    }
}
