/*
 * Shows the materials needed to raise the player's home from its current level and sends an
 * upgrade request for one chosen group of them. Open reuses an existing instance by reactivating
 * it, so rows are built only when resources load. At that point OnUIResLoaded binds the close
 * button and calls InitPanel, which groups the current level's cost rows by their first column
 * into m_HomeLvDic and clones one line per item. Each line's button carries its whole group's
 * list, and OnClickLv sends that list to the server and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network.Messages;
using Goods;

    public class LevelHomePanel : UIScene
    {
        /// <summary>
        /// Maps a cost group key to the items in that group. It is filled once in InitPanel and
        /// never cleared, so every line of a group shares the same list instance as its button
        /// parameter.
        /// </summary>
        private Dictionary<int, List<UpgradeHomeData>> m_HomeLvDic = new Dictionary<int, List<UpgradeHomeData>>();
        private Transform m_CloseBtn;
        private Transform m_LineTrans;
        private Transform m_LineClone;
        public static LevelHomePanel Open()
        {
            LevelHomePanel _self = UIManager.Instance.FindUISceneByType<LevelHomePanel>();
            if (_self == null)
            {
                _self = UIManager.Instance.OpenScene<LevelHomePanel>("UI/Panel/Home/LevelRoomPanel", false, true);
            }
            else
            {
                _self.rootGameObject.SetActive(true);
            }
            return _self;
        }

        public static void Close()
        {
            var _self = UIManager.Instance.FindUISceneByType<LevelHomePanel>();
            if (_self != null)
            {
                UIManager.Instance.CloseScene(_self);
            }
        }

        protected override void OnUIResLoaded()
        {
            m_CloseBtn = _rootTransform.FindChild("Anchor/CloseBtn");
            m_LineTrans = _rootTransform.FindChild("Anchor/LevelLine");
            m_LineClone = _rootTransform.FindChild("Anchor/Clone");
            /////////btn////////
            UIEventListener.Get(m_CloseBtn.gameObject).onClick += (GameObject _go) =>
            {
                Close();
            };
            InitPanel();
        }

        //获取信息
        private void InitPanel()
        {
            // Each cost_item1 row is read as [group, itemID, count], with the id narrowed to
            // ushort and the count to byte. If there is no config for the current level, the panel
            // shows no rows.
            Database.Cfghome_level lvCfg = Database.Cfghome_level.Get((int)HomeManager.Instance.GetMyHomeInfo().m_homeLvl);
            if (lvCfg == null)
            {
                return;
            }
            for (int i = 0; i < lvCfg.cost_item1.Length; i++)
            {
                UpgradeHomeData data = new UpgradeHomeData();
                data.m_itemID = (ushort)lvCfg.cost_item1[i][1];
                data.m_num = (byte)lvCfg.cost_item1[i][2];
                if (m_HomeLvDic.ContainsKey(lvCfg.cost_item1[i][0]))
                {
                    m_HomeLvDic[lvCfg.cost_item1[i][0]].Add(data);
                }
                else
                {
                    List<UpgradeHomeData> _list = new List<UpgradeHomeData>();
                    _list.Add(data);
                    m_HomeLvDic.Add(lvCfg.cost_item1[i][0], _list);
                }
            }
            //生成需要升级的物质
            int sortIndex = 1;
            // Groups are walked in dictionary enumeration order, and sortIndex counts groups, not
            // lines. For example, rows {1,a,5}, {1,b,3} and {2,c,2} give two lines whose label
            // ends in 1 and one whose label ends in 2.
            foreach (var item in m_HomeLvDic)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    GameObject line = NGUITools.AddChild(m_LineTrans.gameObject, m_LineClone.gameObject);
                    Database.Cfgitem itemCfg = Database.Cfgitem.Get(item.Value[i].m_itemID);
                    line.transform.FindChild("Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.home_upgradetype) + sortIndex.ToString();
                    line.transform.FindChild("material").GetComponent<UILabel>().text = itemCfg.name;
                    // The owned count comes from the backpack. When it meets the need, the first
                    // color tag and the Base_Btn_2_1 sprite are used. With 3 owned of 5 needed,
                    // the label shows (3/5) in the second tag.
                    int myHasNum = BackpackInfoManager.GetItemNum(0, itemCfg.id);
                    int needNum = item.Value[i].m_num;
                    string resultStr = needNum <= myHasNum ? "[54cf60]({0}/{1})[-]" : "[ff4f4f]({0}/{1})[-]";
                    line.transform.FindChild("Num").GetComponent<UILabel>().text = string.Format(resultStr, myHasNum, needNum);
                    line.transform.FindChild("Btn").GetComponent<UISprite>().spriteName = needNum <= myHasNum ? "Base_Btn_2_1" : "Base_Btn_2_0";
                    // The parameter is the group's list, not the single item, so clicking any line
                    // of a group requests the whole group. The button stays clickable even when
                    // the counts fall short.
                    UIEventListener.Get(line.transform.FindChild("Btn").gameObject).parameter = item.Value;
                    UIEventListener.Get(line.transform.FindChild("Btn").gameObject).onClick += OnClickLv;
                }
                sortIndex += 1;
            }
        }

        private void OnClickLv(GameObject go)
        {
            // Reads back the list stored by InitPanel and sends it unchanged in the upgrade
            // message, then closes the panel.
            List<UpgradeHomeData> _list = UIEventListener.Get(go).parameter as List<UpgradeHomeData>;
            U2GS_UpgradeHome _self = new U2GS_UpgradeHome();
            _self.m_upgredeDataList = _list;
            Network.Networker.Instance.SendMessage(_self);
            Close();
        }
    }
