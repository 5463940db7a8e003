/*
 * Shows the outcome of a territory plunder: a victory title with reward slots, or a defeat view.
 * Open stores the ack in a static field. It then either opens the scene, whose OnUIResLoaded
 * caches widgets and calls Init, or reactivates an existing one, clears its reward slots and calls
 * Init directly. The button sends a leave-copy-map request, and UpdateTime sets the button caption
 * from a countdown value.
 */
using UnityEngine;
using UICommon;
using Daily;
using Goods;
using Database;
using Locale;
using Network;
using Network.Messages;
using Common;

namespace MountAndPet
{
    public class PetTerritoryResultPanel : UIScene
    {
        private static Transform mTran;
        private MAndPManager mgr;

        /// <summary>
        /// Button captions: yesStr when the countdown is 0, and yesCDStr as a format string that
        /// takes the remaining time.
        /// </summary>
        private string yesStr = "";
        private string yesCDStr = "";

        private UISprite tittle;
        private GameObject lose;
        private GameObject win;
        private GameObject tmp;
        private UIGrid grid;
        private UILabel btnLabel;
        private GameObject btn;

        private static GS2U_TerritoryPlunder_Ack info;

        protected override void OnUIResLoaded()
        {
            yesStr = TextManager.GetText_S(TextDef.pet_territory_text_yes);
            yesCDStr = TextManager.GetText_S(TextDef.pet_territory_text_yescd);
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform;
            tittle = mTran.Find("Anchor/tittle").GetComponent<UISprite>();
            lose = mTran.Find("Anchor/lose").gameObject;
            win = mTran.Find("Anchor/win").gameObject;
            tmp = mTran.Find("Anchor/itemTmp").gameObject;
            grid = mTran.Find("Anchor/win/awardPanel/grid").GetComponent<UIGrid>();
            btnLabel = mTran.Find("Anchor/btn/desc").GetComponent<UILabel>();
            btn = mTran.Find("Anchor/btn").gameObject;
            // The button only asks the server to leave the copy map; the panel does not close
            // itself here.
            UIEventListener.Get(btn).onClick = delegate (GameObject o)
            {
                U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
                Networker.Instance.SendMessage(msg);
            };
            Init();
        }

        /// <summary>
        /// A panel that is reused gets reactivated, its old reward slots are cleared and Init runs
        /// again with the new ack.
        /// </summary>
        public static PetTerritoryResultPanel Open(GS2U_TerritoryPlunder_Ack msg)
        {
            info = msg;
            PetTerritoryResultPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryResultPanel>(false);
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<PetTerritoryResultPanel>("UI/Panel/MountAndPet/PetTerritoryResultPanel", true, true);
            }else{
                panel.gameObject.SetActive(true);
                if (panel.grid != null)
                {
                    for (int i = panel.grid.transform.childCount - 1; i >= 0; i--)
                    {
                        UnityEngine.Object.Destroy(panel.grid.transform.GetChild(i).gameObject);
                    }
                    panel.Init();
                }
            }
            return panel;
        }


        private void Init()
        {
            if (info == null)
            {
                return;
            }
            // Any reward counts as a win: m_count1 above 0 or m_count2 nonzero. For example,
            // counts 0 and 3 give a win, while both 0 give a loss and skip InitItem.
            bool isWin = info.m_count1 > 0 || info.m_count2 != 0;
            tittle.spriteName = isWin ? "BaseFrame_victory_1" : "BaseFrame_lose_1";
            if (isWin)
            {
                InitItem();
                win.SetActive(true);
                lose.SetActive(false);
            }else{
                win.SetActive(false);
                lose.SetActive(true);
            }
        }
        /// <summary>
        /// Always adds two new slots from tmp, one per count; slot j shows item id reward[j][0]
        /// with countArr[j]. A slot whose item config is missing stays blank. Slots are never
        /// reused, so Open destroys the old ones before Init runs again.
        /// </summary>
        private void InitItem()
        {
            Cfgpet_territory_reward reward = Cfgpet_territory_reward.Get((int)info.m_cfgReward);
            if(reward == null)
            {
                return;
            }
            int[][] item = reward.reward;
            int[] countArr = new int[] { (int)info.m_count1, (int)info.m_count2 };
            Transform itemT = null;
            Cfgitem cfgitem = null;
            ItemInfo iteminfo = null;
            for (int j = 0; j < countArr.Length; j++)
            {
                cfgitem = Cfgitem.Get(item[j][0]);
                itemT = NGUITools.AddChild(grid.gameObject, tmp).transform;
                itemT.gameObject.SetActive(true);
                if (cfgitem != null)
                {
                    iteminfo = new ItemInfo();
                    iteminfo.m_id = (uint)cfgitem.id;
                    UIResourPath.SetAllIcon(ResourceType.Item, itemT.Find("Icon").GetComponent<UISprite>(), cfgitem.iconPath.ToString());
                    UIResourPath.SetQualityBgGrid(itemT.Find("QualityBg").GetComponent<UISprite>(), cfgitem.quality);
                    itemT.Find("Num").GetComponent<UILabel>().text = "x" + countArr[j].ToString();
                    UICustomDataHolder.Get(itemT.gameObject).data = iteminfo;
                }
            }
            grid.repositionNow = true;
        }

        void ClickItem(GameObject obj)
        {
            GoodsInfoBase base1 = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
            if(base1 != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)base1.m_id, obj, true, null, null, null, true);
            }
        }
        
        public void UpdateTime(uint time)
        {
            // A time of 0 shows yesStr; any other value is formatted into yesCDStr, so 5 fills its
            // placeholder with 5.
            btnLabel.text = time == 0 ? yesStr : string.Format(yesCDStr, time);
        }

        protected override void OnPreDestroy()
        {
        }
    }
}
