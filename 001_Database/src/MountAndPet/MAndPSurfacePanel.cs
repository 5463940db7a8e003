/*
 * Displays one pet's appearance page: its name, conversion text, reborn level, remaining time for
 * special pets, a rotatable 3D model and the reborn cost button. OnUpdatePet hands the pet in at
 * any time. Before the UI resources load, the pet is only stored, and OnUIResLoaded applies it
 * later through InitPet. DisplayStuffUI works out the reborn material and the bag count that
 * OnButtonReborn checks before it sends the reborn request. The reborn signal is subscribed while
 * the panel is enabled and loaded. When the signal arrives for the shown pet, a reborn effect
 * plays on the model.
 */
using System;
using Common;
using PelroTo;
using PelroTo.VFX;
using UnityEngine;
using UI;
using Locale;
using UICommon;
using Database;
using Goods;

namespace MountAndPet
{
    public class MAndPSurfacePanel : UIScene
    {
        private Transform m_model;//模型
        private UILabel m_name;//名称
        private UILabel m_convertDes;//转换说明
        private UILabel m_reborn;//重生等级
        private UILabel m_restrictTime;//时间限制
        /// <summary>
        /// Holds the label's original text, used as the prefix of the remaining-time text.
        /// </summary>
        private string m_restrictTimeStr;

        private UILabel m_stuffValue;//按钮重生材料数量
        private UISprite m_stuffIcon;//按钮重生材料图标

        private int m_stuffNumberAll;//材料总数
        private int m_stuffNumber;//进阶所需材料数量
        private int m_stuffID;//进阶所需材料ID
        private Transform m_buttonReborn;//重生按钮
        private UILabel m_buttonRebornLabel;//重生按钮
        private string m_rebornStr = string.Empty;//重生按钮
        private MAPNode m_data;//当前显示的坐骑

        /// <summary>
        /// The reborn level and ID from the last InitPet call; m_postID decides whether the model
        /// must be rebuilt.
        /// </summary>
        private byte m_postReBorn;
        private ushort m_postID;
        private PelroTo.EntitySkin m_roleSkinUi;//模型
        private BindVFXContainer m_vfxCont = new BindVFXContainer();

        /// <summary>
        /// 初始化坐骑数据
        /// </summary>
        /// <param name="info"></param>
        private void InitPet(MAPNode info)
        {
            m_name.text = info.Name;
            m_name.color = Goods.GoodsValue.GetColor(info.Quality);
            m_convertDes.text = String.Format(TextManager.GetText_S(TextDef.petConvertDes), UIData.GetAttributrInfo(2, info.ConvertRate));
            if (m_reborn != null)
            {
                m_reborn.text = MAndPInfoPanel.GetRebornDes(info.reBorn);
            }
            m_restrictTime.gameObject.SetActive(info.IsSpecial);
            if (info.IsSpecial)
            {
                // A negative remaining time is clamped to 0. Example: Time 1000 and server time
                // 1200 give -200, so the text shows 0.
                long time = (long)(info.Time - GameTime.GetCurServeTime);
                if (time < 0)
                    time = 0;
                m_restrictTime.text = string.Format("{0}{1}", m_restrictTimeStr, GameTime.GetTimeDescrip((ulong)time));
            }

            DisplayStuffUI(info);
            // Called from OnUpdatePet, m_data is still the previous pet. Called from
            // OnUIResLoaded, m_data is already this pet, so a rebuild there depends on m_postID
            // holding a different ID (0 before the first load).
            if (m_data == null || m_postID != info.ID)
            {
                if (m_roleSkinUi != null)
                {
                    PelroTo.EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
                    m_roleSkinUi = null;
                }
                m_roleSkinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(info.ID, LayerUtils.UIRole);
                Cfgpet cfg = Cfgpet.Get(info.ID);
                m_roleSkinUi.SetSkinPath(SkinComponentsType.Body, cfg.modelPath);
                if (m_roleSkinUi != null && m_roleSkinUi.root != null)
                {
                    // The model is scaled by 100 times the pet's UIModelScale, so 1.2 gives 120,
                    // and turned to -140 degrees around Y before the skin root is reset under it.
                    float scale = 100f* info.UIModelScale;
                    m_model.localScale = scale * Vector3.one;
                    m_model.localRotation = Quaternion.Euler(0, -140, 0);
                    m_roleSkinUi.root.parent = m_model;
                    Common.UnityUtils.Reset(m_roleSkinUi.root);
                }
            }

            m_postReBorn = info.reBorn;
            m_postID = info.ID;
        }

        public void OnUpdatePet(MAPNode info)
        {
            // Before the UI resources load, this only stores the data and OnUIResLoaded fills the
            // display. After loading, the display is refreshed at once.
            if (hasLoaded && info != null)
            {
                InitPet(info);
            }
            // Assigned after InitPet, so InitPet can compare the new pet with the one shown
            // before.
            m_data = info;
        }

        /// <summary>
        /// Called after on UI res loaded.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            m_model = rootTransform.Find("Preview/Role");
            m_name = rootTransform.Find("Name").GetComponent<UILabel>();
            m_convertDes = rootTransform.Find("ConvertDes").GetComponent<UILabel>();
            m_restrictTime = rootTransform.Find("TimeRestrict").GetComponent<UILabel>();
            m_restrictTimeStr = m_restrictTime.text;
            m_stuffValue = rootTransform.Find("Stuff/Value").GetComponent<UILabel>();
            m_stuffIcon = rootTransform.Find("Stuff/Icon").GetComponent<UISprite>();
            m_buttonReborn = rootTransform.Find("ButtonReborn");
            m_buttonRebornLabel = m_buttonReborn.Find("Name").GetComponent<UILabel>();
            m_rebornStr = m_buttonRebornLabel.text;

            UIEventListener.Get(m_buttonReborn.gameObject).onClick += OnButtonReborn;
            UIEventListener.Get(rootTransform.Find("Stuff").gameObject).onClick += OnButtonStuff;
            UIEventListener.Get(rootTransform.Find("ButtonDetail").gameObject).onClick += OnButtonDetail;
            // Assigned with = so that this panel's rotation handler is the only drag handler on
            // the preview.
            UIEventListener.Get(rootTransform.Find("Preview/Drag").gameObject).onDrag = OnDragWhirl;

            Transform rebornTrans = rootTransform.Find("reborn");

            // The reborn level label is optional; InitPet checks m_reborn for null before writing
            // to it.
            if (rebornTrans != null)
            {
                m_reborn = rebornTrans.GetComponent<UILabel>();
            }

            if (m_data != null)
            {
                InitPet(m_data);
            }

            // OnEnable returns before loading is done, so the first subscription happens here; the
            // -= before += keeps the handler from being added twice.
            if (isActiveAndEnabled)
            {
                Game.Sig.MountAndPet.slot_PetReborn -= NoticeReborn;
                Game.Sig.MountAndPet.slot_PetReborn += NoticeReborn;
            }
        }

        /// <summary>
        /// Called before on destroy.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (m_roleSkinUi != null)
            {
                PelroTo.EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
                m_roleSkinUi = null;
            }
            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
            }
        }

        /// <summary>
        /// MonoBehaviour.Start
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", delegate (UnityEngine.Object retObject)
            {
                var tmpTexture = retObject as Texture2D;
                if (tmpTexture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(tmpTexture);

                        var subRoot = rootTransform.FindChild("Texture");
                        if (subRoot != null)
                        {
                            var uiTexture = subRoot.GetComponent<UITexture>();
                            if (uiTexture != null)
                            {
                                uiTexture.mainTexture = tmpTexture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tmpTexture);
                    }
                }
            }, (int)UISceneTextureType.UISceneCustomTexture);
        }

        /// <summary>
        /// MonoBehaviour.OnEnable
        /// </summary>
        void OnEnable()
        {
            if (!hasLoaded)
                return;

            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
            {
                // Restarts the idle animation as a loop each time the panel is enabled again.
                Animation ani = m_roleSkinUi.root.GetComponent<Animation>();
                if (ani != null)
                {
                    ani.wrapMode = WrapMode.Loop;
                    ani.Play("idle");
                    ani.cullingType = AnimationCullingType.BasedOnRenderers;
                }
            }

            if (m_data != null)
            {
                // Refreshes the material cost and bag count for the current pet each time the
                // panel is enabled.
                DisplayStuffUI(m_data);
            }
            Game.Sig.MountAndPet.slot_PetReborn += NoticeReborn;
        }

        void OnDisable()
        {
            // Pairs with the subscriptions in OnEnable and OnUIResLoaded, so a hidden panel reacts
            // to no reborn events; any running effect is stopped.
            Game.Sig.MountAndPet.slot_PetReborn -= NoticeReborn;
            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
            }
        }

        void OnDragWhirl(GameObject go, Vector2 m)
        {
            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
            {
                // The model turns about Y by the negative of the horizontal drag delta.
                m_roleSkinUi.root.transform.Rotate(0, -m.x, 0);
            }
        }

        //天赋材料详细信息
        void OnButtonStuff(GameObject go)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(m_stuffID, go);
        }

        //重生操作
        void OnButtonReborn(GameObject go)
        {
            // The click is ignored when the operation cooldown check fails.
            if (!OperateCD.OpCdHandle(12, true, 1.5f))
                return;

            // Compares the bag count with the amount DisplayStuffUI computed. When the bag holds
            // too little, ItemJumpPanel opens for that material instead of sending a request.
            if (m_stuffNumberAll >= m_stuffNumber)//材料检查
            {
                if (m_data != null)
                {
                    Network.Messages.U2GS_RawPet msg = new Network.Messages.U2GS_RawPet();
                    msg.m_petID = m_data.ID;
                    Network.Networker.Instance.SendMessage(msg);
                }
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID, new UIPanelName[] { UIPanelName.RidePetInfoPanel });
            }
        }

        //细节
        void OnButtonDetail(GameObject go)
        {
            MAndPDetailPanel.Open(m_data);
        }

        /// <summary>
        /// 坐骑重生所需对象显示
        /// </summary>
        /// <param name="info"></param>
        private void DisplayStuffUI(MAPNode info)
        {
            // Reset first, so a pet with no config or no avatar ends with material ID 0 and a
            // needed amount of 0.
            m_stuffID = 0;
            m_stuffNumber = 0;
            m_stuffNumberAll = 0;

            Cfgpet pit = Cfgpet.Get(info.ID);
            if (pit != null && pit.avatar != null)
            {
                // Fills m_stuffNumber and m_stuffID for the pet's current reborn level.
                MAndPAttributePanel.GetStuffIDAndNumber(0, pit.avatar, info.reBorn, ref m_stuffNumber, ref m_stuffID, 1);
            }

            //按钮所需材料图标
            Cfgitem item = Cfgitem.GetFromDict(m_stuffID);
            // With no matching item, the icon is set from an empty path.
            UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, item != null ? item.iconPath.ToString() : string.Empty);
            m_stuffNumberAll = Goods.BackpackInfoManager.Instance.GetItemCountInBag(m_stuffID);
            //按钮材料数量
            UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber);

            //满级不显示材料
            bool isOver = !info.IsLight || info.reBorn >= MAndPManager.Instance.MaxRebornLevel || info.IsSpecial;
            if (isOver)
            {
                m_stuffValue.text = "-/-";
            }
            m_buttonReborn.GetComponent<UISprite>().color = isOver ? Color.gray : Color.white;
            m_buttonReborn.GetComponent<BoxCollider>().enabled = !isOver;
        }

        private void NoticeReborn(MAPNode info)
        {
            // Events for any other pet are ignored; the effect plays only on the pet being shown.
            if (m_data != null && m_data.ID == info.ID)
            {
                if (m_vfxCont != null)
                {
                    m_vfxCont.StopAll();
                }
                // Any running effect is stopped first, then the container is bound to the model so
                // the effect plays on it.
                m_vfxCont.Bind(m_model);
                m_vfxCont.Play(MAndPInfoPanel.RebornEffectPath, true, m_model, null, LayerUtils.UIRole, 1, 0.6f, new Vector3(0, -3, 0));
            }
        }
    }
}
