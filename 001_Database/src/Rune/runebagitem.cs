/*
 * Draws one rune slot in a grid and keeps its markers in step with the rune panel's current state.
 * Awake finds and caches the child widgets, so it must run before SetData or Clear. The
 * one-argument SetData fills the icon, level, bind mark and quality frame and turns every other
 * marker off. The two-argument overload then turns markers back on according to which main tab of
 * RunePanel is active. ShowArrow compares this rune's power with a reference rune of the same
 * subtype, and Clear returns the slot to the empty state.
 */
using Network.Messages;
using UnityEngine;
using Common;

namespace Rune
{
    /// <summary>
    /// Rune背包道具
    /// </summary>
    public class RuneBagItem : MonoBehaviour
    {
        /// <summary>
        /// Zero means an empty slot: SetData hides the icon when it is zero and Clear resets it to
        /// zero. RunePanel's selected, locked and used UIDs are compared against this value.
        /// </summary>
        public ulong runeUID;

        private UISprite spBg;
        private UISprite spItem;
        private UILabel lblLv;

        private GameObject goSelected;          // 选中标记        
        private GameObject goLocked;            // 锁定标记
        private GameObject goClosed;            // 关闭标记
        private GameObject goUsed;              // 使用标记

        private GameObject goBind;              // 绑定标记

        private UISprite spQuality;             // 品质标志        
        private UISprite spArrow;               // 属性箭头

        void Awake()
        {
            Transform tf = transform;
            spBg = tf.GetComponent<UISprite>();
            // Each child must exist under these exact names, or the GetComponent call or the
            // gameObject access fails.
            spItem = tf.FindChild("SpItem").GetComponent<UISprite>();
            lblLv = tf.FindChild("LblLv").GetComponent<UILabel>();
            goSelected = tf.FindChild("SpSelected").gameObject;
            goLocked = tf.FindChild("SpLocked").gameObject;
            goClosed = tf.FindChild("SpClosed").gameObject;
            goUsed = tf.FindChild("SpUsed").gameObject;
            goBind = tf.FindChild("SpBind").gameObject;
            spQuality = tf.FindChild("SpQuality").GetComponent<UISprite>();
            spArrow = tf.FindChild("SpArrow").GetComponent<UISprite>();
        }

        public void SetData(RuneInfo info)
        {
            runeUID = info.m_runeUID;

            // The config is looked up before runeUID is checked, so an empty rune still needs an
            // m_runeID that has a config entry.
            Database.Cfgrune cfg = Database.Cfgrune.Get((int)info.m_runeID);
            UIResourPath.SetAllIcon(ResourceType.Rune, spItem, cfg.Icon.ToString());
            // The sprite is assigned even for an empty rune, but it is shown only when the UID is
            // non-zero.
            spItem.gameObject.SetActive(runeUID != 0);
            // The level number comes first and the localized level text follows it, so level 3
            // shows "3" with that suffix.
            lblLv.text = info.m_level + Locale.TextManager.GetText_S(Locale.TextDef.level);
            // Every marker is reset so a reused slot keeps nothing from the rune it showed before;
            // the panel-aware overload turns on the ones it needs.
            goSelected.SetActive(false);
            goLocked.SetActive(false);
            goClosed.SetActive(false);
            goUsed.SetActive(false);
            goBind.SetActive(false);
            spArrow.gameObject.SetActive(false);

            SetBind(info.m_isBind);

            // A quality of 0 means no frame, so the frame is hidden and its sprite is blanked.
            if(cfg.quality == 0)
            {
                spQuality.spriteName = "";
                spQuality.gameObject.SetActive(false);
            }
            else
            {
                UIResourPath.SetQualityBgGrid(spQuality, cfg.quality);
                spQuality.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 通过设置不同的显示内容
        /// </summary>
        public void SetData(RuneInfo info, RunePanel panel)
        {
            // The base fill runs first because it turns every marker off, and the switch below
            // only turns markers on.
            SetData(info);

            // 不同的面板逻辑处理
            switch(panel.currMainTabIndex)
            {
                // Tab 0 matches against the player's selection and tab 1 against the pet's. The
                // arrow appears only when the bag tab index equals the main tab index. Any tab
                // index not listed here leaves all markers off.
                case 0:                    
                    SetSelected(runeUID == panel.player_currSelectedRuneUID);
                    if (panel.currBagTabIndex == 0)// 背包时才显示属性箭头
                        ShowArrow(info, panel);
                    break;
                case 1:
                    SetSelected(runeUID == panel.pet_currSelectedRuneUID);
                    if (panel.currBagTabIndex == 1)// 背包时才显示属性箭头
                        ShowArrow(info, panel);
                    break;                
                case 2:
                    // On tab 2, selected, locked and used come from three different sources: the
                    // current bag pick, the current melt UID, and membership in the melt selection
                    // list.
                    SetSelected(runeUID == panel.melt_currBagUID);
                    SetLocked(runeUID == panel.melt_currUID);
                    SetUsed(panel.melt_listSelectedUID.Contains(runeUID));
                    break;
                case 3:
                    // On tab 3, each marker follows its own cast UID, so one slot can carry more
                    // than one marker.
                    SetSelected(runeUID == panel.cast_currSelectedRuneUID);
                    SetLocked(runeUID == panel.cast_currSelectedRuneUID1);
                    SetUsed(runeUID == panel.cast_currSelectedRuneUID2);
                    break;                
            }
        }

        /// <summary>
        /// 显示属性箭头
        /// </summary>
        void ShowArrow(RuneInfo ri, RunePanel panel)
        {
            Database.Cfgrune cfg = Database.Cfgrune.Get((int)ri.m_runeID);
            int power = Singleton<RuneManager>.Instance.GetRuneInfoPower(ri);
            // The reference rune is looked up by Subtype under id 1 on main tab 0, and under the
            // selected pet id on any other tab.
            RuneInfo ri1 = Singleton<RuneManager>.Instance.GetRuneInfo((uint)(panel.currMainTabIndex == 0 ? 1 : panel.pet_currSelectedPetId), cfg.Subtype);
            // With no reference rune, the delta is this rune's full power. For example, 120
            // against 100 gives +20, which shows a green arrow turned 180 degrees. 80 against 100
            // gives -20, which shows a red arrow that is not turned.
            int delta = ri1 == null ? power : power - Singleton<RuneManager>.Instance.GetRuneInfoPower(ri1);            
            spArrow.gameObject.SetActive(delta != 0);
            if (delta != 0)
            {
                spArrow.color = delta > 0 ? Color.green : Color.red;
                // Rotate adds to the current rotation, so it is reset first; without this,
                // repeated refreshes would stack the turns.
                spArrow.transform.rotation = Quaternion.identity;
                spArrow.transform.Rotate(Vector3.forward * (delta > 0 ? 180 : 0));
            }
        }

        /// <summary>
        /// 设置选中
        /// </summary>
        public void SetSelected(bool b)
        {
            goSelected.SetActive(b);
        }

        /// <summary>
        /// 设置锁定
        /// </summary>
        public void SetLocked(bool b)
        {
            goLocked.SetActive(b);
        }

        /// <summary>
        /// 设置关闭
        /// </summary>
        public void SetClosed(bool b)
        {
            goClosed.SetActive(b);
        }

        /// <summary>
        /// 设置使用
        /// </summary>
        public void SetUsed(bool b)
        {
            goUsed.SetActive(b);
        }

        public void SetBind(bool b)
        {
            goBind.SetActive(b);
        }

        public void Clear()
        {
            // Unlike SetData, this also blanks the sprite names, leaving nothing from the old rune
            // to show if the objects are reactivated.
            runeUID = 0ul;
            spItem.spriteName = "";
            spItem.gameObject.SetActive(false);
            lblLv.text = "";
            goSelected.SetActive(false);
            goLocked.SetActive(false);
            goUsed.SetActive(false);
            goBind.SetActive(false);
            goClosed.SetActive(false);
            spQuality.spriteName = "";
            spQuality.gameObject.SetActive(false);            
            spArrow.gameObject.SetActive(false);
        }
    }
}
