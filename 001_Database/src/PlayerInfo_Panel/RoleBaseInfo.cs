/*
 * Shows the left-side role card: name, ID from getShortUID, level, career icon, power, the worn
 * equipment grid and a 3D player model with a fashion toggle. Awake opens the player camera and
 * caches references, OnEnable refreshes everything from the persistent role properties, and
 * OnDestroy closes the camera and drops the signal handlers. The model is built once and
 * afterwards only updated, and whether fashion is shown follows bit 0 of the fashion flag both at
 * load and on change. Goods signals refresh the equipment grid, and attribute change calls from
 * the owning panel update the labels and the model equipment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using Common;
using Goods;
using PelnoTra;
using Database;
using UICommon;
using Fashion;

namespace PlayerInfo_Panel
{
    public class RoleBaseInfo : MonoBehaviour
    {
        private UILabel m_roleName;
        private UILabel m_roleID;
        private UILabel m_roleLevel;
        private UISprite m_roleCareer;
        private UIArrayTexture m_power;
        private UITexture m_bg;
        private UIToggle m_showFashion;

        /// <summary>
        /// Container view for the dress slots; the one already on the object is reused, or a new
        /// one is added in Awake.
        /// </summary>
        private ItemStorage m_dressEquip;
        private Transform m_modelParent;
        private Transform m_modelDrag;

        /// <summary>
        /// Created on the first LoadModel and kept afterwards; while it is still null,
        /// ShowPlayerModel ignores calls.
        /// </summary>
        private PlayerSkinUI m_playerModel = null;

        private bool hasLoaded = false;

        private void Awake()
        {
            // Paired with CloseCamera in OnDestroy, so the camera stays open for this component's
            // lifetime.
            UIManager.Instance.OpenCamera(Common.CameraType.Player);

            m_roleName = transform.Find("Info/RoleName").GetComponent<UILabel>();
            m_roleID = transform.Find("Info/RoleID").GetComponent<UILabel>();
            m_roleLevel = transform.Find("Level/Value").GetComponent<UILabel>();
            m_roleCareer = transform.Find("Level/Icon").GetComponent<UISprite>();
            m_power = transform.Find("Power/Value").GetComponent<UIArrayTexture>();
            m_bg = transform.Find("BG/Texture").GetComponent<UITexture>();
            m_showFashion = transform.Find("ShowFashion").GetComponent<UIToggle>();

            m_modelParent = transform.Find("PlayerModel");
            m_modelDrag = m_modelParent.Find("Drag");

            Transform equipment = transform.Find("Equipment/List");
            m_dressEquip = equipment.GetComponent<ItemStorage>();
            if (m_dressEquip == null)
            {
                m_dressEquip = equipment.gameObject.AddComponent<ItemStorage>();
            }
            // Binds the grid to the dress container before any UpdateAll or UpdateOne call.
            m_dressEquip.Init(2, 440, 115, Goods.ContainerType.Item_Location_Dress, ItemSet.DressShowPageType.RoleBaseInfo, false);
            
            InitEvent();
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
            _LoadTexture(m_bg, "Textures/UI/Base_Bg_8");
        }
        /// <summary>
        /// Runs on every enable after Awake. The labels are filled only when role data exists,
        /// while the equipment grid and the model are refreshed either way.
        /// </summary>
        private void InitData()
        {
            RolePropertyComponent props = LPersistentData.props;
            if (props != null)
            {
                m_roleName.text = props.GetBaseProp<string>(RolebaseAttribute.Name);
                m_roleID.text = "ID:" + FriendsManager.getShortUID((long)props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
                m_roleLevel.text = props.GetBaseProp<int>(RolebaseAttribute.Level).ToString();
                m_roleCareer.spriteName = PlayerCareer.GetCareerIcon(props.GetBaseProp<int>(RolebaseAttribute.Career), false);
                m_power.SetStrContent(props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce).ToString(), Color.white, 'Q');
            }

            m_dressEquip.UpdateAll(false);

            LoadModel();
        }

        /// <summary>
        /// Reads the appearance properties on every call but uses them only when the model is first
        /// created; later calls just Update the existing model.
        /// </summary>
        private void LoadModel()
        {
            RolePropertyComponent props = LPersistentData.props;
            if (props != null)
            {
                int race = props.GetBaseProp<int>(RolebaseAttribute.Race);
                int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
                int sex = props.GetBaseProp<int>(RolebaseAttribute.Sex);
                int headID = props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
                int weapon = props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
                int clothing = props.GetBaseProp<int>(RolebaseAttribute.Breastplate);
                int wingLevel = props.GetBaseProp<int>(RolebaseAttribute.WingLevel);

                if (m_playerModel == null)
                {
                    m_playerModel = new PlayerSkinUI(race, sex, career, headID, weapon, clothing, wingLevel, 15,"");
                    //是否显示时装，0位显示 1为不显示
                    bool isShowFashion = ((props.GetBaseProp<int>(RolebaseAttribute.FashionFlag) & 0x01) == 0);
                    m_showFashion.value = isShowFashion;
                    SetFashion(isShowFashion);
                    m_playerModel.SetModelParent(m_modelParent.gameObject, m_modelDrag.gameObject, new Vector3(0.0f,165.0f,0.0f), 400);
                }
                else
                {
                    m_playerModel.Update();
                }
            }
        }

        /// <summary>
        /// With fashion on, the local player's fashion list is applied. With fashion off, the worn
        /// breastplate, weapon, wing level and base head are restored from the role properties.
        /// </summary>
        private void SetFashion(bool isShow)
        {
            RolePropertyComponent props = LPersistentData.props;
            if (isShow)
            {
                m_playerModel.SetFashion(LPersistentData.localPlayer.GetProp_FashionList());
            }
            else
            {
                m_playerModel.SetEquip(EquipmentDefine.EquipmentType.Breastplate, props.GetBaseProp<int>(RolebaseAttribute.Breastplate));
                m_playerModel.SetEquip(EquipmentDefine.EquipmentType.Weapon, props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin));
                m_playerModel.SetEquip(EquipmentDefine.EquipmentType.Wing, props.GetBaseProp<int>(RolebaseAttribute.WingLevel));
                m_playerModel.SetHead(props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID),0);
            }
        }

        private void InitEvent()
        {
            Game.Sig.goods.slot_GoodsUpdateAll += OnDressEquipUpdateAll;
            Game.Sig.goods.slot_GoodsUpdateOne += OnDressEquipUpdateOne;

            // OnClick_ShowFashion only sends the inverted value to the fashion manager; the model
            // itself changes in the FashionFlag case of CharacterAttributeChanged.
            m_showFashion.onChange.Add(new EventDelegate(OnClick_ShowFashion));
        }

        private void Update()
        {
        }

        public void OnDestroy()
        {
            // Undoes the two subscriptions made in InitEvent.
            Game.Sig.goods.slot_GoodsUpdateAll -= OnDressEquipUpdateAll;
            Game.Sig.goods.slot_GoodsUpdateOne -= OnDressEquipUpdateOne;

            if (m_bg != null)
            {
                Texture2D tex = m_bg.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref tex);
            }

            if (UIManager.Instance != null)
            {
                UIManager.Instance.CloseCamera(Common.CameraType.Player);
            }

        }

        /// <summary>
        /// Same async pattern as in RoleAttribute: the result is unloaded if the target is gone or
        /// the result is not a texture.
        /// </summary>
        private void _LoadTexture(UITexture bgTexture, string path)
        {
            TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (bgTexture != null && tex != null)
                {
                    bgTexture.mainTexture = tex;
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }, 0);
        }

        private void OnDressEquipUpdateAll(byte bagType)
        {
            // Skipped while inactive, because InitData in OnEnable calls UpdateAll again on
            // activation.
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (bagType == (int)ContainerType.Item_Location_Dress)
            {
                m_dressEquip.UpdateAll(false);
            }
        }
        private void OnDressEquipUpdateOne(byte bagType, byte sortId)
        {
            if (bagType == (int)ContainerType.Item_Location_Dress)
            {
                // Refreshes only the slot identified by sortId.
                m_dressEquip.UpdateOne(sortId, true);
            }
        }

        /// <summary>
        /// 隐藏或显示人物模型
        /// </summary>
        public void ShowPlayerModel(bool isShow)
        {
            // Ignored before Awake has finished or before the model exists. Showing the model
            // again also calls Update to refresh it.
            if (!hasLoaded || m_playerModel == null)
            {
                return;
            }
            m_playerModel.skin.hideTransform = !isShow;
            if (isShow)
            {
                m_playerModel.Update();
            }
        }


        /// <summary>
        /// 装备 点击显示
        /// </summary>
        private void OnClick_Equipment(GameObject go)
        {
            // The listener parameter must be a boxed int equipment type, or this cast throws.
            int type = (int)UIEventListener.Get(go).parameter;
            EquipInfo equipinfo = Singleton<BackpackInfoManager>.Instance.GetEquipInfoByType((EquipmentDefine.EquipmentType)type) as EquipInfo;
            Singleton<BaseTips>.Instance.TipsPanelShow(equipinfo, go);
        }

        private void OnClick_ShowFashion()
        {
            // Sends the inverse of the toggle, because a set bit 0 hides fashion.
            Singleton<FashionManager>.Instance.ChangeFashionFlag(!m_showFashion.value);
        }

        public void CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (!hasLoaded)
            {
                return;
            }
            // Only the local player's changes are shown.
            if (owner != null && owner.IsLocalPlayer())
            {
                switch (type)
                {
                    case RolebaseAttribute.Name:
                    {
                        m_roleName.text = value.ToString();   
                        break;
                    }
                    case RolebaseAttribute.Level:
                    {
                        m_roleLevel.text = value.ToString();
                        break;
                    }
                    case RolebaseAttribute.FashionFlag:
                        {
                            bool isShowFashion = ((value & 0x01) == 0);
                            m_showFashion.value = isShowFashion;
                            SetFashion(isShowFashion);
                            break;
                        }
                    // These slots fall through to break, so they change nothing on the model.
                    case RolebaseAttribute.Helmet:
                    case RolebaseAttribute.earrings:
                    case RolebaseAttribute.Necklace:
                    case RolebaseAttribute.Trousers:
                    case RolebaseAttribute.Ring:
                    case RolebaseAttribute.Boot:
                        break;
                    case RolebaseAttribute.__EquipmentIDBegin:
                    case RolebaseAttribute.Breastplate:
                    {
                        // The attribute's enum value minus a fixed offset is cast to
                        // EquipmentType; this mapping is used only for the two cases above.
                        int equipType = (int)type - 20062;
                        m_playerModel.SetEquip((EquipmentDefine.EquipmentType)equipType, value);
                        break;
                    }
                    default:
                        break;
                }
            }    
        }

        public void CharacterAttributeChanged(Character owner, RolebaseAttribute type, ulong value)
        {
            if (!hasLoaded)
            {
                return;
            }
            if (owner != null && owner.IsLocalPlayer())
            {
                if (owner.props != null)
                {
                    // Only power changes are handled; other ulong attributes are ignored.
                    if (type == RolebaseAttribute.PriProp_PlayerForce)
                    {
                        m_power.SetStrContent(value.ToString(), Color.white, 'Q');
                    }
                }
            }
        }
    }
}
