/*
 * Three Unity/NGUI panels for the pet system. PetSpiritePanel reads the spirit level and points
 * from the MAndPManager singleton and looks up that level's config row. It then rebuilds its
 * attribute list, skill grid, progress bar and rotatable 3D model each time the slot_PetSpirite
 * signal fires. PetTerritory shows one territory's reward items and runs exploit and protection
 * countdowns from a once-per-second tick, asking the manager to re-query territory info at set
 * points; its TerritoryData and ItemTmp must be assigned before its resources load.
 * PetTerritoryBattlePanel keeps the latest battle tick message in a static field so a panel that
 * finishes loading later can still apply it. It builds one row per monster in the scene, split by
 * camp, and later updates those rows by monster code.
 */
using Common;
using Database;
using Game;
using HUDSys;
using Locale;
using MountAndPet;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;

namespace MountAndPet
{/// <summary>
/// 精灵界面
/// </summary>
    public class PetSpiritePanel : MonoBehaviour
    {
        Transform m_model = null;
        /// <summary>
        /// Holds the currently loaded spirit model; DisplayDiamond unloads it before loading the
        /// next one and OnDestroy unloads it last, so at most one loaded model is owned at a time.
        /// </summary>
        Transform m_loadModel = null;
        UISlider m_slider = null;
        UILabel m_valueLable = null;
        UILabel m_level = null;
        Transform m_list = null;
        Transform m_node = null;
        Transform m_listSkill = null;
        Transform m_nodeSkill = null;
        /// <summary>
        /// Per-skill data attached to each skill cell through UICustomDataHolder and read back by
        /// OnSelected to build the tooltip text.
        /// </summary>
        public class SkillNode
        {
            public int SkillID;
            public int OpenLv;
        }
        
        // Use this for initialization
        void Awake()
        {
            // Child "0" of each list is both the template and the first row: the display methods
            // find rows by index name, so index 0 reuses this node, which is hidden here and
            // reactivated only when there is data for it.
            m_list = transform.Find("Property/Proper/List");
            m_node = transform.Find("Property/Proper/List/0");
            m_node.gameObject.SetActive(false);
            m_listSkill = transform.Find("Property/Skill/List");
            m_nodeSkill = transform.Find("Property/Skill/List/0");
            m_nodeSkill.gameObject.SetActive(false);

            // The model camera opened here is closed in OnDestroy, so the two calls stay paired
            // over the panel's lifetime.
            UIManager.Instance.OpenCamera(Common.CameraType.Model);
            UIEventListener.Get(transform.Find("Preview/Colider").gameObject).onDrag = OnDrag;
            m_model = transform.Find("Preview/Model");
            m_slider = transform.Find("Preview/Slider").GetComponent<UISlider>();
            m_valueLable = transform.Find("Preview/Slider/Value").GetComponent<UILabel>();
            m_level = transform.Find("Preview/Slider/Level/value").GetComponent<UILabel>();
            m_valueLable.text = string.Empty;
            m_level.text = string.Empty;
            // Turning the Spirite toggle on sends a fresh query; the panel itself redraws only
            // when slot_PetSpirite fires.
            transform.parent.Find("Option/Spirite").GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnChangeToggle));
            // Subscribing and then calling PetSpirite once fills the panel from whatever info the
            // manager already holds, using level 0 when it holds none.
            Sig.MountAndPet.slot_PetSpirite += PetSpirite;
            PetSpirite();
        }

        void OnDestroy()
        {
            // Stops above index 0 so the template child survives, while every row instantiated
            // after it is destroyed.
            for (int i = m_list.childCount - 1; i >0 ; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
            for (int i = m_listSkill.childCount - 1; i > 0; i--)
            {
                Destroy(m_listSkill.GetChild(i).gameObject);
            }
            // The model loaded by DisplayDiamond goes back through GameAssetsLoader rather than a
            // plain Destroy.
            if (m_loadModel != null)
            {
                GameAssetsLoader.Unload(ref m_loadModel);
            }
            UIManager.Instance.CloseCamera(Common.CameraType.Model);
            Sig.MountAndPet.slot_PetSpirite -= PetSpirite;
        }
        void OnChangeToggle()
        {
            if (UIToggle.current.value)
            {
                U2GS_QueryPetFairyInfo request =new U2GS_QueryPetFairyInfo();
                Networker.Instance.SendMessage(request);
            }
        }
        /// <summary>
        /// Each of the three redraws reads PetSpiriteInfo on its own, so one signal refreshes the
        /// attribute list, the skill grid and the model from the same level.
        /// </summary>
        void PetSpirite()
        {
            DisplayAttribute();
            DisplaySkill();
            DisplayDiamond();
        }
        void DisplayAttribute()
        {
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)//等级变化
            {
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
            }
            int[][] atts = null;
            Cfgpetfairy_level levelCfg = Cfgpetfairy_level.Get(level);
            if (levelCfg != null)
            {
                atts = levelCfg.Bouns;
            }
            m_node.gameObject.SetActive(false);
            // Rows are laid out top-down from the clip region's top edge: with a clip height of
            // 300 and a node height of 60, topY is 120, so row 0 sits at 120, row 1 at 60 and row
            // 2 at 0.
            float nodeHight = m_node.GetComponent<BoxCollider>().size.y;
            float topY = (m_list.GetComponent<UIPanel>().baseClipRegion.w - nodeHight) / 2;
            int index = 0;
            for (int i = 0; atts!=null && i < atts.Length; i++)
            {
                var att = atts[i];
                // Each bonus entry is read as property id, value and a flag (att[2] == 1) passed
                // to UIData.GetAttributrInfo; entries shorter than three, or whose property id has
                // no CfgbattlePropInfo row, are skipped without using up an index, so shown rows
                // stay contiguous.
                if (att != null && att.Length >= 3)
                {
                    CfgbattlePropInfo propInfo = CfgbattlePropInfo.Get(att[0]);
                    if (propInfo != null)
                    {
                        Transform node = m_list.Find(index.ToString());
                        if (node == null)
                        {
                            node = (Instantiate(m_node.gameObject) as GameObject).transform;
                            node.name = index.ToString();
                            node.parent = m_list;
                            node.localScale = Vector3.one;
                        }
                        node.localPosition = new Vector3(m_node.localPosition.x,topY- nodeHight*index,0);
                        node.gameObject.SetActive(true);
                        node.Find("Label").GetComponent<UILabel>().text = propInfo.desc;
                        node.Find("Value").GetComponent<UILabel>().text = UIData.GetAttributrInfo(propInfo.display, att[1], att[2] == 1);
                        index++;
                    }
                }
            }
            // Trims rows left over from a level with more bonuses; Math.Max(index, 1) keeps the
            // first child, the template, even when nothing was shown, e.g. with 2 rows shown and 5
            // children, children 4, 3 and 2 are destroyed.
            for (int i = m_list.childCount - 1, n = Math.Max(index,1); i >= n; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
            m_list.GetComponent<UIScrollView>().ResetPosition();
            
        }
        /// <summary>
        /// Skill cells come from two config lists sharing one running index: skill holds ids
        /// already open at this level, and skill1 holds pairs of skill id and open level.
        /// </summary>
        void DisplaySkill()
        {
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)//等级变化
            {
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
            }
            int[] openSkills = null;
            int[][] sysSkill = null;
            Cfgpetfairy_level levelCfg = Cfgpetfairy_level.Get(level);
            if (levelCfg != null)
            {
                openSkills = levelCfg.skill;
                sysSkill = levelCfg.skill1;
            }
            int index = 0;

            
            m_nodeSkill.gameObject.SetActive(false);
            Vector3 nodeSize = m_nodeSkill.GetComponent<BoxCollider>().size;
            Vector4 clipRange = m_listSkill.GetComponent<UIPanel>().baseClipRegion;
            float nodeWidth = nodeSize.x;
            float nodeHeight = nodeSize.y;
            float leftX = (nodeWidth - clipRange.z) / 2;
            float topY = (clipRange.w - nodeHeight) / 2;

            for (int i = 0; openSkills!=null && i < openSkills.Length;i++ )
            {
                SkillNode skillNode = new SkillNode();
                skillNode.SkillID = openSkills[i];
                // Giving open skills an OpenLv equal to the current level keeps their Hide overlay
                // off and makes OnSelected label them as owned.
                skillNode.OpenLv = level;

                Transform node = m_listSkill.Find(index.ToString());
                if (node == null)
                {
                    node = (Instantiate(m_nodeSkill.gameObject) as GameObject).transform;
                    node.name = index.ToString();
                    node.parent = m_listSkill;
                    node.localScale = Vector3.one;
                }
                // Five cells per row: with a clip width of 500 and a node width of 100, leftX is
                // -200, and index 7 lands in column 2, row 1, at x = 0 and y = topY - nodeHeight.
                node.localPosition = new Vector3(leftX + (index % 5) * nodeWidth, topY - (index / 5) * nodeHeight, 0);
                node.gameObject.SetActive(true);

                node.FindChild("Hide").gameObject.SetActive(level < skillNode.OpenLv);
                Cfgskill skillInfo = Cfgskill.Get(skillNode.SkillID);
                if (skillInfo != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, node.FindChild("Icon").GetComponent<UISprite>(), skillInfo.SkillIcon.ToString());
                }

                UICustomDataHolder.Get(node.gameObject).data = skillNode;
                UIEventListener.Get(node.gameObject).onClick = OnSelected;
                index++;
            }

            for (int i = 0; sysSkill != null && i < sysSkill.Length; i++)
            {
                int[] skill = sysSkill[i];
                SkillNode skillNode = new SkillNode();
                // A pair shorter than two leaves SkillID and OpenLv at 0, so the cell still takes
                // a slot, shows no Hide overlay at any level of 0 or more, and gets an icon only
                // if skill 0 has a Cfgskill row.
                if (skill != null && skill.Length >= 2)
                {
                    skillNode.SkillID = skill[0];
                    skillNode.OpenLv = skill[1];
                }

                Transform node = m_listSkill.Find(index.ToString());
                if (node == null)
                {
                    node = (Instantiate(m_nodeSkill.gameObject) as GameObject).transform;
                    node.name = index.ToString();
                    node.parent = m_listSkill;
                    node.localScale = Vector3.one;
                }
                node.localPosition = new Vector3(leftX + (index % 5) * nodeWidth, topY - (index / 5) * nodeHeight, 0);
                node.gameObject.SetActive(true);

                // The Hide overlay is shown while the current level is still below the pair's open
                // level.
                node.FindChild("Hide").gameObject.SetActive(level < skillNode.OpenLv);
                Cfgskill skillInfo = Cfgskill.Get(skillNode.SkillID);
                if (skillInfo != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, node.FindChild("Icon").GetComponent<UISprite>(), skillInfo.SkillIcon.ToString());
                }

                UICustomDataHolder.Get(node.gameObject).data = skillNode;
                UIEventListener.Get(node.gameObject).onClick = OnSelected;
                index++;
            }
            // Same trim as the attribute list: rows beyond this level's skill count are destroyed,
            // and the template is always kept.
            for (int i = m_listSkill.childCount - 1, n = Math.Max(index, 1); i >= n; i--)
            {
                Destroy(m_listSkill.GetChild(i).gameObject);
            }
            m_listSkill.GetComponent<UIScrollView>().ResetPosition();            
        }
        void DisplayDiamond()
        {
            int point = 0;
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)//等级变化
            {
                point = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_point;
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
                
            }
            Cfgpetfairy_level levelCfg = Cfgpetfairy_level.Get(level);
            Cfgpetfairy_level nextCfg = Cfgpetfairy_level.Get(level + 1);
            // The bar's target is the next level's point value; at the last configured level
            // nextCfg falls back to the current row, so the bar measures against that level's own
            // point value.
            if (nextCfg == null)
                nextCfg = levelCfg;
            int maxPoint = 0;
            if (nextCfg != null)
            {
                maxPoint = nextCfg.point;
            }
            m_valueLable.text = string.Format(TextManager.GetText_S(TextDef.petSpriteUp), point, maxPoint);
            // For example, 30 points against a target of 120 gives a slider value of 0.25.
            m_slider.value = point * 1.0f / maxPoint;
            m_level.text = level.ToString();

            if (m_loadModel != null)
            {
                GameAssetsLoader.Unload(ref m_loadModel);
            }
            m_loadModel = null;
            // Clears every child of the holder, including anything m_loadModel does not track,
            // before the new model is placed.
            for (int i = m_model.childCount - 1; i >= 0; i--)//清空模型
            {
                Destroy(m_model.GetChild(i).gameObject);
            }
            // The model index comes from the level's Model_G, or 0 when the level has no config
            // row.
            string modelPath = string.Format("Prefab/role/elf/elf_{0:D1}", (levelCfg != null ? levelCfg.Model_G : 0));
            Transform model = GameAssetsLoader.LoadModelFromFile(modelPath);
            // The model is kept only when both it and the level config exist; otherwise
            // m_loadModel stays null and OnDrag does nothing.
            if (model && levelCfg != null)
            {
                m_loadModel = model;
                // Every Xffect particle component in the model gets the UI's 3D camera as its
                // camera.
                Xft.XffectComponent[] xffcoms = m_loadModel.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i = 0; i < xffcoms.Length; i++)
                {
                    if (xffcoms[i] != null)
                    {
                        xffcoms[i].MyCamera = UIManager.Instance.Camera3D;
                    }
                }
                
                m_loadModel.parent = m_model;
                // Uniform scale is 384 times effects_G, e.g. an effects_G of 0.5 gives 192 on
                // every axis.
                float effectsG = 384f * levelCfg.effects_G;
                m_loadModel.localPosition = new Vector3(0, (float)levelCfg.modelY, 0);
                m_loadModel.localScale = effectsG * Vector3.one;
                m_loadModel.localRotation = Quaternion.Euler(0, 180, 0);
                // NGUITools.SetLayer moves the whole model hierarchy onto the UIRole layer after
                // it has been parented under the holder.
                NGUITools.SetLayer(m_loadModel.gameObject, LayerUtils.UIRole);
                MAndPInfoBasePanel.ResetMaterials(m_loadModel);
                // The looping "move" clip plays only when the model root has an Animation
                // component.
                var ani = m_loadModel.GetComponent<Animation>();
                if (ani != null)
                {
                    ani.wrapMode = WrapMode.Loop;
                    ani.Play("move");
                }
            }
            
        }
        private void OnSelected(GameObject go)
        {
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)//等级变化
            {
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
            }
            SkillNode data = UICustomDataHolder.Get(go).data as SkillNode;
            if (data != null)
            {
                // A skill whose open level is above the current level gets "Lv" plus that level
                // plus the base-level text, e.g. open level 5 gives "Lv5" followed by that text;
                // any other skill gets the owned text, and the chosen string goes to
                // SkillDetailPanel.Open with the cell.
                string isOwn = data.OpenLv > level ? "Lv" + data.OpenLv + TextManager.GetText_S(TextDef.skill_base_level) : TextManager.GetText_S(TextDef.common_owned);
                SkillDetailPanel.Open(data.SkillID, isOwn, go);
            }
        }
        void OnDrag(GameObject go, Vector2 delta)//绕y轴转动
        {
            if (m_loadModel != null)
            {
                // A horizontal drag spins the model about its Y axis at half a degree per unit,
                // e.g. a 40 unit drag to the right turns it by -20 degrees.
                m_loadModel.Rotate(0, -delta.x / 2, 0);
            }
        }
    }
	/// <summary>
	///宠物领地(关口挑战)
	/// </summary>
    public class PetTerritory : UIScene
    {
        private Transform mTran;
        private UITexture bgTex;
        private GameObject exploitCountDown;
        private GameObject protectCountDown;           
        private UIGrid itemGrid;
        private GameObject itemTmp;
        private UILabel exploitValue;
        private UILabel protectValue;
        private string bgTexPath = "Textures/UI/PetSign_Bg";

        private PetTerritoryData data;

        private GameObject exploitBtn;
        private MAndPManager mgr;

        private uint expoitTime;
        private uint safeTime;

        /// <summary>
        /// Template for reward cells; it must be set before the resources load, because UpdateItem
        /// clones it for every missing cell.
        /// </summary>
        public GameObject ItemTmp
        {
            set { itemTmp = value; }
        }
        /// <summary>
        /// Must be set before OnUIResLoaded, which reads data.isExploit straight away;
        /// UpdateTerritory replaces it later.
        /// </summary>
        public PetTerritoryData TerritoryData
        {
            set { data = value; }
        }

        protected override void OnUIResLoaded()
        {
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform;
            bgTex = mTran.Find("bgTex").GetComponent<UITexture>();
            exploitCountDown = mTran.Find("exploitCountDown").gameObject;
            protectCountDown = mTran.Find("protectCountDown").gameObject;
            itemGrid = mTran.Find("items/grid").GetComponent<UIGrid>();
            exploitValue = mTran.Find("exploitCountDown/value").GetComponent<UILabel>();
            protectValue = mTran.Find("protectCountDown/value").GetComponent<UILabel>();
            exploitBtn = mTran.Find("exploitBtn").gameObject;
            UIEventListener.Get(exploitBtn).onClick += ClickExploit;
            // The exploit button shows only while the territory is not being exploited.
            exploitBtn.SetActive(!data.isExploit);

            Init();
            InitBgPic();
        }
        private void InitBgPic()
        {
            // The load callback may arrive after the scene is gone; Unity's overloaded null check
            // on this detects a destroyed object, and in that case the texture is unloaded at once
            // instead of being added to m_dynaUsedTextures.
            TextureLoader.AsyncLoadTexture(bgTexPath, (UnityEngine.Object retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (this != null)
                {
                    if (bgTex != null && tex != null)
                    {
                        bgTex.mainTexture = tex;
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            });
        }

        private void Init()
        {
            UpdateItem();
        }

        private void UpdateItem()
        {
            // Only the first value of each reward row is used, as the item id.
            int[][] itemArr = mgr.GetTerritotyRewardByLevel();            
            int[] itemIDArr = new int[itemArr.Length];
            for (int i = 0; i < itemIDArr.Length; i++)
            {
                itemIDArr[i] = itemArr[i][0];
            }
            
            uint[] itemCountArr = new uint[itemIDArr.Length];
            if (data.isExploit)
            {
                // Counts for cells 0 and 1 come from the territory info's two reward counts, so
                // this branch expects the reward table to have at least two rows; any further rows
                // keep a count of 0.
                itemCountArr[0] = data.info.m_rewardCount1;
                itemCountArr[1] = data.info.m_rewardCount2;
                // If the end time has already passed, the countdown starts at zero.
                uint curTime = (uint)GameTime.GetCurTime;
                expoitTime = data.info.m_timeEnd > curTime ? data.info.m_timeEnd - curTime : 0u;
                safeTime = data.info.m_timeSafe > curTime ? data.info.m_timeSafe - curTime : 0u;                
                // This guards against starting a second one-second tick when the territory is
                // refreshed during an exploit. An exploit already ended starts no tick, so the
                // final query in CountDown is not sent again on every refresh.
                if (expoitTime == 0)
                {
                    exploitCountDown.SetActive(false);
                }
                else if (!IsInvoking("CountDown"))
                {
                    InvokeRepeating("CountDown", 0, 1f);
                }
            }
            else
            {
                itemCountArr[0] = 0;
                itemCountArr[1] = 0;
                expoitTime = 0;
                safeTime = 0;
                exploitCountDown.SetActive(false);
                protectCountDown.SetActive(false);
            }

            Transform itemTrans = null;
            Goods.ItemInfo itemInfo = null;
            Database.Cfgitem itemCfg = null;
            for (int i = 0; i < itemIDArr.Length; i++)
            {
                itemInfo = new Goods.ItemInfo();
                itemInfo.m_id = (uint)itemIDArr[i];
                itemInfo.m_count = itemCountArr[i];

                // Cells are found by index name and created from itemTmp only when missing, so
                // repeated updates reuse the same cells.
                itemTrans = itemGrid.transform.Find(i.ToString());
                if (itemTrans == null)
                {
                    itemTrans = NGUITools.AddChild(itemGrid.gameObject, itemTmp).transform;
                    itemTrans.name = i.ToString();
                }
                itemTrans.gameObject.SetActive(true);
                itemCfg = Database.Cfgitem.Get((int)itemInfo.m_id);
                UISprite icon = itemTrans.Find("Icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, icon, itemCfg.iconPath.ToString());
                UIResourPath.SetQualityBgGrid(itemTrans.Find("QualityBg").GetComponent<UISprite>(), itemCfg.quality);
                itemTrans.Find("Num").GetComponent<UILabel>().text = itemInfo.m_count.ToString();
                // ClickItem reads this ItemInfo back to open the item tips.
                UICustomDataHolder.Get(itemTrans.gameObject).data = itemInfo;
                UIEventListener.Get(itemTrans.gameObject).onClick = ClickItem;
            }

            itemGrid.repositionNow = true;
        }
        /// <summary>
        /// Called with new territory info; it refreshes the button and items, and through
        /// UpdateItem starts the tick only when none is already running.
        /// </summary>
        public void UpdateTerritory(PetTerritoryData _data)
        {
            data = _data;
            exploitBtn.SetActive(!data.isExploit);
            UpdateItem();
        }

        private void ClickItem(GameObject obj)
        {
            Goods.GoodsInfoBase goodsInfo = UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;
            if (goodsInfo != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)goodsInfo.m_id, obj);
            }
        }

        private void ClickExploit(GameObject obj)
        {
            // Does nothing unless a PetTerritoryPanel scene is open; otherwise that panel opens
            // its selection view for this territory's id.
            PetTerritoryPanel mPanel = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            if (mPanel)
            {
                mPanel.OpenSelectPanel(data.info.m_territoryID);
            }
        }

        /// <summary>
        /// Runs once per second; both countdowns share this one tick, so cancelling it when exploit
        /// time reaches zero also stops the protection countdown from advancing.
        /// </summary>
        private void CountDown()
        {
            if (expoitTime > 0)
            {
                if (!exploitCountDown.activeSelf)
                {
                    exploitCountDown.SetActive(true);
                }                
                // NeedRequestTerritoryInfo also writes the exploit label, so it runs on every tick
                // while time remains, not only when a query is due.
                if(NeedRequestTerritoryInfo(expoitTime))
                {                                       
                    mgr.RequestQueryTerritoryInfo();                    
                }
                expoitTime--;
            }
            else
            {
                // When exploit time runs out, the tick stops and one final territory query is
                // sent.
                CancelInvoke("CountDown");                
                mgr.RequestQueryTerritoryInfo();              
                if (exploitCountDown.activeSelf)
                {
                    exploitCountDown.SetActive(false);
                }
            }
            if (safeTime > 0)
            {
                if (!protectCountDown.activeSelf)
                {
                    protectCountDown.SetActive(true);
                }
                // The protection label is formatted by PetTerritoryPanel.TransTimeFormat, unlike
                // the exploit label, which this class formats itself.
                protectValue.text = PetTerritoryPanel.TransTimeFormat(safeTime);
                safeTime--;
            }
            else
            {
                if(protectCountDown.activeSelf)
                {
                    protectCountDown.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Formats the remaining seconds as zero-padded hh:mm:ss into the exploit label and returns
        /// true at the 59:50 mark of any hour, e.g. 3590 seconds is 00:59:50 and 7190 is 01:59:50,
        /// and both trigger a query.
        /// </summary>
        private bool NeedRequestTerritoryInfo(uint time)
        {
            bool need = false;
            int hour = 0;
            int min = 0;
            int sec = 0;
            GameTime.TransSecondsToTime((int)time, out hour, out min, out sec);
            string countStr = "";
            countStr += hour >= 10 ? hour + ":" : ("0" + hour + ":");
            countStr += min >= 10 ? min + ":" : ("0" + min + ":");
            countStr += sec >= 10 ? sec.ToString() : ("0" + sec);
            exploitValue.text = countStr;
            if (min == 59 && sec == 50)
            {
                need = true;
            }
            return need;
        }
        protected override void OnPreDestroy()
        {
            // Cancels the repeating tick when the scene is being destroyed.
            CancelInvoke("CountDown");
        }
    }
    /// <summary>
    /// Holder passed in by the owner, carrying whether the territory is under exploit and its
    /// server info, which supplies rewards, end times and the territory id.
    /// </summary>
    public class PetTerritoryData
    {
        public bool isExploit;
        public TerritoryInfo info;
    }

    /// <summary>
    /// 宠物领地战斗进度
    /// </summary>
    public class PetTerritoryBattlePanel : UIScene
    {

        /// <summary>
        /// Static, so it always points at the root of the most recently loaded instance.
        /// </summary>
        private static Transform mTran;
        private MAndPManager mgr;

        private GameObject otherTmp;
        private GameObject selfTmp;
        private UIGrid otherGrid;
        private UIGrid selfGrid;
        private GameObject levelBtn;
        private UISprite beginCountDown;
        private UILabel fightCountDown;
        private GameObject goLabel;
        private PetTerritoryResultPanel resultPanel;
        private bool isBeginCount = false;

        /// <summary>
        /// Static so Open can store a tick before the panel exists; OnUIResLoaded applies it once
        /// the panel's widgets have been found.
        /// </summary>
        private static GS2U_TerritoryBattle_Tick_Sync tickInfo;
        private int timeOutID;

        protected override void OnUIResLoaded()
        {
            // Forced mask hiding lasts for the panel's lifetime and is cleared again in
            // OnPreDestroy.
            UIMask.forceHide = true;
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform;
            otherTmp = mTran.Find("otherTmp").gameObject;
            selfTmp = mTran.Find("selfTmp").gameObject;
            otherGrid = mTran.Find("other/grid").GetComponent<UIGrid>();
            selfGrid = mTran.Find("self/grid").GetComponent<UIGrid>();
            levelBtn = mTran.Find("leave/LeaveCopyMap").gameObject;
            UIEventListener.Get(levelBtn).onClick = o =>
            {
                ButtonInformation leaveBtn = new ButtonInformation();
                ButtonInformation cancelBtn = new ButtonInformation();
                leaveBtn.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
                cancelBtn.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                // Only the leave button carries a delegate, which sends the leave request; the
                // cancel button has no delegate.
                leaveBtn.buttonDelegate = o1 =>
                {
                    //发送退出请求
                    U2GS_LeaveCopyMap msgLeave = new U2GS_LeaveCopyMap();
                    Networker.Instance.SendMessage(msgLeave);
                };
                string msg = TextManager.GetText_S(TextDef.pet_territory_text_away);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, leaveBtn, cancelBtn, 0);
            };
            beginCountDown = mTran.Find("countDown").GetComponent<UISprite>();
            goLabel = mTran.Find("countDown/go").gameObject;
            fightCountDown = mTran.Find("leave/fightCountDown").GetComponent<UILabel>();
            // Applies a tick that Open stored before the resources finished loading, so the first
            // countdown state is not lost.
            if (tickInfo != null)
            {
                UpdateCountDown(tickInfo);
            }
            Init();
        }

        /// <summary>
        /// Handles server ticks by state: 2 is the pre-fight count, shown as a sprite named "G_"
        /// plus the time (3 gives "G_3"); for 3, the fight countdown, the first tick after a
        /// state-2 tick swaps that sprite for the go label; 4 hides the panel and forwards the time
        /// to an open result panel; any other state changes nothing.
        /// </summary>
        public void UpdateCountDown(GS2U_TerritoryBattle_Tick_Sync msg)
        {
            if (msg == null)
                return;
            if (msg.m_state == 2 && beginCountDown != null)
            {
                if (!beginCountDown.gameObject.activeSelf)
                {
                    beginCountDown.gameObject.SetActive(true);
                }
                beginCountDown.spriteName = "G_" + msg.m_time;
                isBeginCount = true;
            }
            else if (msg.m_state == 3 && fightCountDown != null)
            {
                if (isBeginCount)
                {
                    isBeginCount = false;
                    goLabel.SetActive(true);
                    beginCountDown.spriteName = "";
                }
                else
                {
                    if (beginCountDown.gameObject.activeSelf)
                    {
                        beginCountDown.gameObject.SetActive(false);
                    }
                }
                if (!fightCountDown.gameObject.activeSelf)
                {
                    fightCountDown.gameObject.SetActive(true);
                }
                fightCountDown.text = PetTerritoryPanel.TransTimeFormat(msg.m_time);
            }

            else if (msg.m_state == 4)
            {
                // Scaling to zero hides the panel without closing the scene.
                transform.localScale = Vector3.zero;
                resultPanel = UIManager.Instance.FindUISceneByType<PetTerritoryResultPanel>();
                if (resultPanel)
                {
                    resultPanel.UpdateTime(msg.m_time);
                }

            }
        }

        /// <summary>
        /// Always stores the message first; when a panel already exists it is only reactivated, and
        /// this path does not call UpdateCountDown itself.
        /// </summary>
        public static PetTerritoryBattlePanel Open(GS2U_TerritoryBattle_Tick_Sync msg)
        {
            tickInfo = msg;
            PetTerritoryBattlePanel territoryBattlePanel = UIManager.Instance.FindUISceneByType<PetTerritoryBattlePanel>();
            if (territoryBattlePanel == null)
            {
                territoryBattlePanel = UIManager.Instance.OpenScene<PetTerritoryBattlePanel>("UI/Panel/MountAndPet/PetTerritoryBattlePanel", true, true);
            }
            else
            {
                territoryBattlePanel.gameObject.SetActive(true);
            }
            
            return territoryBattlePanel;
        }

        public void Close()
        {
            UIManager.Instance.CloseScene(this);
        }

        private void Init()
        {
            if (WorldState.activeScene == null)
                return;

            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            if (player != null)
            {
                // HUDs of the local player and its system pet are hidden now and again 0.2 seconds
                // later; the timer id is kept so OnPreDestroy can remove a timeout that has not
                // fired yet.
                Singleton<HUDManager>.Instance.HideHUD(player, true);
                PelnoTra.Pet pet = player.FindSystemPet();
                if (pet != null)
                {
                    Singleton<HUDManager>.Instance.HideHUD(pet, true);
                }
                
            }
            timeOutID = TimerUtil.SetTimeOut(0.2f,()=>
            {
                if (WorldState.activeScene == null)
                    return;

                PelnoTra.LocalPlayer player1 = WorldState.activeScene.GetLocalPlayer();
                if (player1 != null)
                {
                    Singleton<HUDManager>.Instance.HideHUD(player1, true);
                    PelnoTra.Pet pet1 = player1.FindSystemPet();
                    if (pet1 != null)
                    {
                        Singleton<HUDManager>.Instance.HideHUD(pet1, true);
                    }

                }
            });
            List<PelnoTra.Monster> monsters = WorldState.activeScene.entities.listMonster;
            if (monsters == null)
                return;

            PelnoTra.Monster monster = null;
            GameObject tmp = null;
            UIGrid grid = null;
            Transform trans = null;
            Cfgpet petCfg = null;

            for (int i = 0; i < monsters.Count; i++)
            {
                monster = monsters[i];
                monster.DisplayRebornRing();
                tmp = null;
                grid = null;
                petCfg = null;
                // Camp 5 monsters go to the other grid and all others to the self grid; UpdatePet
                // repeats this choice to find the row again.
                if (monster.props.GetBaseProp<int>(RolebaseAttribute.Camp)==5)
                {
                    tmp = otherTmp;
                    grid = otherGrid;
                }
                else
                {
                    tmp = selfTmp;
                    grid = selfGrid;
                }
                trans = NGUITools.AddChild(grid.gameObject, tmp).transform;
                trans.gameObject.SetActive(true);
                // Rows are named by the monster's code, which is the key UpdatePet searches for.
                trans.name = monster.code.ToString();

                petCfg = Cfgpet.GetPetByMonsterID(monster.id);
                if (petCfg != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, trans.Find("Head").GetComponent<UISprite>(), petCfg.PetHeadIco.ToString());
                }
                // HpPerecnt is read as a whole percentage, e.g. 75 becomes a bar value of 0.75.
                trans.Find("BloodChange").GetComponent<UIProgressBar>().value = monster.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) / 100f;
            }
            otherGrid.repositionNow = true;
            selfGrid.repositionNow = true;
        }

        /// <summary>
        /// Returns quietly when the code matches no monster or no row; for a dead monster the head
        /// and background turn grey and the bar drops to 0.
        /// </summary>
        public void UpdatePet(ulong code, bool isDead)
        {
            Transform trans = null;
            PelnoTra.Monster monster = WorldState.activeScene.entities.Find(code) as PelnoTra.Monster;
            if (monster == null)
            {
                return;
            }
            if (monster.props.GetBaseProp<int>(RolebaseAttribute.Camp) == 5)
            {
                trans = otherGrid.transform.Find(code.ToString());
            }
            else
            {
                trans = selfGrid.transform.Find(code.ToString());
            }
            if (trans == null)
            {
                return;
            }
            if (!isDead)
            {
                trans.Find("BloodChange").GetComponent<UIProgressBar>().value = monster.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) / 100f;
            }
            else
            {
                trans.Find("Head").GetComponent<UISprite>().color = Color.grey;
                trans.Find("BG").GetComponent<UISprite>().color = Color.grey;
                trans.Find("BloodChange").GetComponent<UIProgressBar>().value = 0;
            }
        }

        protected override void OnPreDestroy()
        {
            // Restores the mask and removes the HUD timeout set up in Init.
            UIMask.forceHide = false;
            TimerUtil.RemoveTimeOut(timeOutID);
        }
    }
}
