/*
 * Fills the attribute tab: it lists the battle properties configured for the player's career,
 * shows the kill value coloured against a configured threshold, and shows level and experience.
 * Awake caches child references and does a first fill, and OnEnable refills on later activations.
 * Each list row and the kill value label share one press handler. Update shows a tooltip after a
 * short hold, using the row tooltip when the pressed object carries a property config as its
 * listener parameter and the kill tooltip otherwise. Releasing the press hides it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Database;
using PelnoTra;
using Locale;

namespace PlayerInfo_Panel
{
    public class RoleAttribute : MonoBehaviour
    {
        private UITexture m_bg;
        private UITexture m_killBg;
        private Transform m_attributList;
        private UILabel m_killValue;
        /// <summary>
        /// A kill value at or above this config threshold is drawn in killValueRed.
        /// </summary>
        private int m_redNameValue;
        private Transform m_exp;

        /// <summary>
        /// Seconds a press must last before Update shows a tooltip.
        /// </summary>
        private const float ShowTipsTime = 0.01f;

        //行属性相关描述
        private GameObject m_itemDesc;
        //红名描述
        private GameObject m_killDesc;
        private UILabel m_killDescText;
        private UILabel m_killDescRuleText;

        //红名数值红色
        private Color killValueRed = Color.red;
        //红名数值普通态
        private Color killValueNormal = new Color(76.0f / 255.0f, 76.0f / 255.0f, 76.0f / 255.0f);

        /// <summary>
        /// Press state shared by OnPress and Update. Update clears m_isPress after showing a
        /// tooltip, so the tooltip opens once per press.
        /// </summary>
        private bool m_isPress = false;
        private float m_pressTime = 0.0f;
        private GameObject m_pressItem = null;

        /// <summary>
        /// Set at the end of Awake. OnEnable refreshes only after that, because the cached
        /// references are null until Awake has found them.
        /// </summary>
        private bool hasLoaded = false;

        private void Awake()
        {
            m_redNameValue = Database.Cfgglobalsetup.GetInt("evil_threshold");
            
            m_bg = transform.Find("BG/Texture").GetComponent<UITexture>();
            m_killBg = transform.Find("BG/Kill").GetComponent<UITexture>();
            m_attributList = transform.Find("List");
            m_killValue = transform.Find("killValue/value").GetComponent<UILabel>();
            m_exp = transform.FindChild("exp");


            //行属性描述信息
            m_itemDesc = transform.Find("ItemDesc").gameObject;
            //红名值描述
            m_killDesc = transform.Find("KillDesc").gameObject;
            m_killDescText = m_killDesc.transform.Find("Desc").GetComponent<UILabel>();
            m_killDescRuleText = m_killDesc.transform.Find("RuleDesc").GetComponent<UILabel>();

            m_killDescText.text = TextManager.GetText_S(TextDef.kuangnu_tips_1);
            m_killDescRuleText.text = TextManager.GetText_S(TextDef.kuangnu_tips_2);

            // The kill label listener is hooked here; row listeners are hooked inside InitData as
            // the rows are filled.
            InitEvent();
            InitData();
            hasLoaded = true;
        }

        private void OnEnable()
        {
            if (hasLoaded)
            {
                InitData();
            }
        }

        private void Start()
        {
            _LoadTexture(m_bg, "Textures/UI/Base_Bg_1");
            _LoadTexture(m_killBg, "Textures/UI/Base_Bg_5");
        }

        /// <summary>
        /// Time accumulates only while m_isPress is true. A release before ShowTipsTime goes
        /// through OnPress and clears the flag, so no tooltip appears.
        /// </summary>
        private void Update()
        {
            if (m_isPress)
            {
                m_pressTime += Time.deltaTime;
                if (m_pressTime > ShowTipsTime)
                {
                    // The kill value label never gets a parameter, so a null result here means the
                    // kill label was pressed.
                    CfgbattlePropInfo item = UIEventListener.Get(m_pressItem).parameter as CfgbattlePropInfo;
                    if (item != null)
                    {
                        UISprite icon = m_itemDesc.transform.Find("Icon").GetComponent<UISprite>();
                        icon.spriteName = "Attribute_" + item.propertyId;
                        UILabel name = m_itemDesc.transform.Find("Name").GetComponent<UILabel>();
                        name.text = item.desc;
                        UILabel desc = m_itemDesc.transform.Find("Desc").GetComponent<UILabel>();
                        desc.text = item.minitips;
                        ShowItemDesc(true);
                    }
                    else
                    {
                        ShowKillDesc(true);
                    }
                    m_isPress = false;
                }
            }
        }

        private void InitEvent()
        {
            UIEventListener.Get(m_killValue.gameObject).onPress = OnPress;
        }

        /// <summary>
        /// Rebuilds the property rows from config on each call. Entries are filtered by
        /// IsBattleShow, sorted by sequence, and then written to rows by index, so existing
        /// children are reused before any are cloned. Nothing happens when role data is null.
        /// </summary>
        private void InitData()
        {
            //基础属性
            RolePropertyComponent props = LPersistentData.props;
            if (props != null)
            {
                List<CfgbattlePropInfo> shownProps = new List<CfgbattlePropInfo>();
                int career = props.GetBaseProp<int>(RolebaseAttribute.Career);

                CfgbattlePropInfo[] allPropInfo = CfgbattlePropInfo.GetAll();
                if (allPropInfo != null)
                {
                    for (int i = 0; i < allPropInfo.Length; i++)
                    {
                        CfgbattlePropInfo info = allPropInfo[i];
                        if (IsBattleShow(info, career))
                        {
                            shownProps.Add(info);
                        }
                    }
                }

                // List.Sort is not stable, so rows with the same sequence may come out in any
                // order.
                shownProps.Sort(SortBattlePropInfo);

                for (int i = 0; i < shownProps.Count; i++)
                {
                    CfgbattlePropInfo info = shownProps[i];
                    LoadExtendAttributeItem(info, props, i, i == (shownProps.Count - 1));
                }
                // The grid is laid out again after all rows, including newly cloned ones, have
                // been filled.
                m_attributList.GetComponent<UIGrid>().Reposition();

                int redKuangValue = props.GetBaseProp<int>(RolebaseAttribute.PubProb_PlayerKillValue);
                
                m_killValue.text = redKuangValue.ToString();
                // Example: with a threshold of 100, a value of 100 is red and 99 uses the grey
                // normal colour.
                m_killValue.color = (redKuangValue >= m_redNameValue) ? killValueRed : killValueNormal;
                
                m_exp.GetComponent<UILabel>().text = string.Format("Lv.{0}",props.GetBaseProp<int>(RolebaseAttribute.Level));
                // Both values are read as int and held as float so the slider ratio is not integer
                // division; for example, 2500 of 10000 gives 0.25.
                float curExp = props.GetBaseProp<int>(RolebaseAttribute.Exp);
                float maxExp = props.GetBaseProp<int>(RolebaseAttribute.MaxExp);
                m_exp.FindChild("slider").GetComponent<UISlider>().value = curExp / maxExp;
                m_exp.FindChild("value").GetComponent<UILabel>().text = string.Format("{0}/{1}",GetExpStirng(curExp),GetExpStirng(maxExp));
            }
        }

        /// <summary>
        /// Values under 10000 print as they are. Larger ones are divided by 10000 and given one
        /// decimal and a W suffix; for example, 123456 becomes 12.3W.
        /// </summary>
        private string GetExpStirng(float para)
        {
            if(para < 10000f)
            {
                return para.ToString();
            }
            else{
                return (para/10000f).ToString("0.0")+"W";
            }
        }

        /// <summary>
        /// Passes the two background textures loaded in Start back to TextureLoader when the
        /// component is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            Texture2D tex = null;
            if (m_bg != null)
            {
                tex = m_bg.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref tex);
            }
            if (m_killBg != null)
            {
                tex = m_killBg.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref tex);
            }
        }

        /// <summary>
        /// Loads asynchronously. If the target has been destroyed before completion or the result
        /// is not a Texture2D, the result goes to UnloadTexture instead of being assigned.
        /// </summary>
        private void _LoadTexture(UITexture bgTexture, string path)
        {
            TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (bgTexture != null && tex!=null)
                {
                    bgTexture.mainTexture = tex;
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }, 0);
        }

        /// <summary>
        /// A null entry returns false. Otherwise only entries with RolePanelShow 0 are candidates,
        /// and of those, Propclass 0 or a Propclass equal to the career are admitted.
        /// </summary>
        private bool IsBattleShow(CfgbattlePropInfo value, int career)
        {
            bool ret = false;
            if (value != null)
            {
                //0全职业可见 
                //1勇士可见
                //2骑士可见
                //3术士可见
                //4牧师可见
                if (value.RolePanelShow == 0)
                {

                    if (value.Propclass == 0 || value.Propclass == career)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Orders ascending by sequence.
        /// </summary>
        private int SortBattlePropInfo(CfgbattlePropInfo a, CfgbattlePropInfo b)
        {
            if(a.sequence <  b.sequence){
                return -1;
            }
            else if(a.sequence > b.sequence){
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// The row index equals the position in the sorted list. Indices past the existing children
        /// clone child 0, so the list needs at least one template row. Each row is named after its
        /// property id, and its listener parameter is set to the config so that OnPress and Update
        /// can tell rows from the kill label.
        /// </summary>
        private void LoadExtendAttributeItem(CfgbattlePropInfo infoItem, RolePropertyComponent props,int index,bool isLastOne)
        {
            if (infoItem != null && props != null)
            {
                GameObject itemObj = null;
                if (index < m_attributList.childCount)
                {
                    itemObj = m_attributList.GetChild(index).gameObject;
                }
                else
                {
                    itemObj = GameObject.Instantiate(m_attributList.GetChild(0).gameObject) as GameObject;
                }

                if (itemObj != null)
                {
                    Transform item = itemObj.transform;
                    itemObj.name = infoItem.propertyId.ToString();
                    item.parent = m_attributList;
                    UnityUtils.Reset(item);
                    UISprite icon = item.Find("Icon").GetComponent<UISprite>();
                    icon.spriteName = "Attribute_" + infoItem.propertyId;
                    // The icon is sized to the atlas sprite's own size; if the sprite is not
                    // found, the previous size stays.
                    UISpriteData atlasSprite = icon.GetAtlasSprite();
                    if (atlasSprite != null)
                    {
                        icon.width = atlasSprite.width;
                        icon.height = atlasSprite.height;
                    }
                    item.Find("Value").GetComponent<UILabel>().text = CalculationBattleValue(infoItem, props.GetBattleProp((AllBattleProp)infoItem.propertyId), props);
                    item.Find("Name").GetComponent<UILabel>().text = infoItem.desc;
                    UIEventListener eventListener = UIEventListener.Get(itemObj);
                    eventListener.parameter = infoItem;
                    eventListener.onPress = OnPress;
                }
            }
        }

        private string CalculationBattleValue(CfgbattlePropInfo info, float value, RolePropertyComponent props)
        {
            string ret = string.Empty;
            if (info != null)
            {
                // Property 147 is not formatted from its own value but through
                // CalculationLifeRecovery; every other property is formatted by its display type.
                if (info.propertyId == 147)
                {
                    ret = CalculationLifeRecovery(props);
                }
                else
                {
                    ret = UIData.GetAttributrInfo(info.display, value, false);
                }
            }
            return ret;
        }

        //生命恢复：回复点数 ＋ 每秒恢复比例 * HP上限
        private string CalculationLifeRecovery(RolePropertyComponent props)
        {
            if (props != null)
            {
                // Example: a recovery of 10, a per-second rate of 0.01 and a max HP of 5000 give
                // 10 + 0.01 × 5000 = 60, which is formatted with display type 0.
                return UIData.GetAttributrInfo(0, props.GetBattleProp(AllBattleProp.PriProp_HPRecover) +
                                                    props.GetBattleProp(AllBattleProp.Hppersec) * props.GetBattleProp(AllBattleProp.PriProp_HP), false);
            }
            return string.Empty;
        }

        //行Tips信息
        private void ShowItemDesc(bool show)
        {
            m_itemDesc.SetActive(show);
        }
        //红名Tips信息
        private void ShowKillDesc(bool show)
        {
            m_killDesc.SetActive(show);
        }


        //行属性列表按下Tips处理 和红名数值按下Tips处理器
        private void OnPress(GameObject go, bool isPress)
        {
            // A press records the start time and the object. A release clears them and hides
            // whichever tooltip belongs to the released object, using the same parameter test that
            // Update uses.
            m_isPress = isPress;
            if (m_isPress)
            {
                m_pressTime = 0.0f;
                m_pressItem = go;
            }
            else
            {
                m_pressItem = null;
                if (UIEventListener.Get(go).parameter is CfgbattlePropInfo)
                {
                    ShowItemDesc(false);
                }
                else
                {
                    ShowKillDesc(false);
                }
            }
        }
    }
}
