/*
 * Drives a panel for strengthening a pet's attributes. It lists each attribute as a row with a
 * slider, spends a configured material to ask the server for one or ten upgrade rolls, and sends a
 * save request for the rolled result. Open puts the pet node in a static field, and OnUIResLoaded
 * and OnEnable build the view from it. Reflush rebuilds the list, material and buttons when goods,
 * upgrade or save signals fire. When UpdateList finds changed attributes, three chained
 * half-second coroutines animate them: slider fill and a floating delta, then the value label,
 * then the scroll view is re-enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using Game;

namespace MountAndPet
{
    public class PetUpProps : UIScene
    {
        #region 列表控件
        UIScrollView sv = null;
        Transform m_list = null;    //列表ParentTransform
        Transform m_node = null;    //列表Node
        float m_firstNodeY = 0;
        #endregion

        #region 右面板控件
        //需要消耗材料
        UILabel m_stuffValue = null;
        UISprite m_stuffIcon = null;
        /// <summary>
        /// Quantity of the material currently held, refreshed in UpdateStuffUI and compared against
        /// the per-roll cost m_stuffNumber.
        /// </summary>
        ulong m_stuffNumberAll = 0;
        int m_stuffNumber = 0;
        int m_stuffID = 0;
        //保存
        Transform m_buttonSave = null;
        Transform m_buttonUpOne = null;
        Transform m_buttonUpTen = null;

        GameObject arrow = null;

        #endregion

        #region 数据
        /// <summary>
        /// Static so that Open can set it before the scene's resources load; OnUIResLoaded then
        /// reads it on first load.
        /// </summary>
        static MAPNode m_data;
        #endregion

        #region 静态界面接口
        /// <summary>
        /// m_data is assigned before the scene is looked up, so a first-time load sees it in
        /// OnUIResLoaded. An existing scene is only reactivated, and OnEnable then rebuilds it from
        /// m_data.
        /// </summary>
        public static PetUpProps Open(MAPNode info)
        {
            m_data = info;
            PetUpProps petUp = UIManager.Instance.FindUISceneByType<PetUpProps>();
            if (petUp == null)
                petUp = UIManager.Instance.OpenScene<PetUpProps>("UI/Panel/MountAndPet/RidePetUpPanel");
            else
                petUp.rootGameObject.SetActive(true);
            return petUp;
        }

        /// <summary>
        /// Goes through Reflush rather than Init, so changed attributes take the animated path
        /// instead of being set at once.
        /// </summary>
        public void OnUpdatePet(MAPNode info)
        {
            m_data = info;
            this.Reflush(m_data);
        }
        #endregion

        /// <summary>
        /// The 2D camera is switched off here and switched back on in OnPreDestroy. "List/0" is
        /// both the first row and the template that later rows are cloned from.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            UIManager.Instance.ActiveCamera(Common.CameraType.CT_2D, false);
            Transform upTran = rootTransform.Find("Anchor/Offset/Up");
            #region 列表控件
            m_list = upTran.Find("List");
            m_node = upTran.Find("List/0");
            m_firstNodeY = m_node.localPosition.y;
            #endregion

            #region 右面板控件
            //需要消耗材料
            m_stuffValue = upTran.Find("Stuff/Value").GetComponent<UILabel>();
            m_stuffIcon = upTran.Find("Stuff/Icon").GetComponent<UISprite>();
            //保存
            m_buttonSave = upTran.Find("ButtonSave");
            //升级
            m_buttonUpOne = upTran.Find("ButtonUpOne");
            m_buttonUpTen = upTran.Find("ButtonUpTen");
            #endregion
            _LoadTexture(upTran.Find("TittleBack").GetComponent<UITexture>(), "Textures/UI/Base_Bg_0");
            #region 事件
            UIEventListener.Get(m_buttonUpOne.gameObject).onClick += OnButtonUpOne;
            UIEventListener.Get(m_buttonUpTen.gameObject).onClick += OnButtonUpTen;
            UIEventListener.Get(m_buttonSave.gameObject).onClick += OnButtonSave;
            UIEventListener.Get(upTran.Find("Stuff").gameObject).onClick += OnButtonStuff;
            UIEventListener.Get(upTran.Find("Stuff").gameObject).onClick += OnButtonStuff;
            //关闭
            UIEventListener.Get(upTran.Find("ButtonClose").gameObject).onClick += btnClose;
            UIEventListener.Get(upTran.Find("Mask").gameObject).onClick += btnClose;
            #endregion
            arrow = upTran.Find("arrow").gameObject;
            if (m_data != null)
            {
                //默认加载
                Init(m_data);
            }
            // Subscribed here because OnEnable returns early until hasLoaded is set, so the first
            // activation would otherwise leave the signals unbound.
            Sig.goods.slot_GoodsUpdateOne += UpdateItem;
            Sig.MountAndPet.slot_NoticeUpProps += Reflush;
            Sig.MountAndPet.slot_NoticeSaveUpProps += Reflush;

            Singleton<PelroTo.VFXManager>.Instance.PreloadPrefab("ui/vfx_25_47", true);
        }

        /// <summary>
        /// The default parameters let this match the goods signal; the arguments are ignored, and
        /// any bag change refreshes the material count.
        /// </summary>
        void UpdateItem(byte bagType = 0, byte sortId = 0)
        {
            if (m_data != null)
            {
                UpdateStuffUI(m_data);
            }
        }

        protected override void OnPreDestroy()
        {
            m_data = null;
            UIManager.Instance.ActiveCamera(Common.CameraType.CT_2D, true);
            // Stops before index 0, so the template row m_node is kept while every cloned row is
            // destroyed.
            for (int i = m_list.childCount - 1; i > 0; i--) UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);

            OnDisable();
        }

        /// <summary>
        /// Each handler is removed before it is added again, so repeated enable calls never leave
        /// duplicate subscriptions.
        /// </summary>
        void OnEnable()
        {
            if (!hasLoaded) return;
            Sig.goods.slot_GoodsUpdateOne -= UpdateItem;
            Sig.MountAndPet.slot_NoticeUpProps -= Reflush;
            Sig.MountAndPet.slot_NoticeSaveUpProps -= Reflush;
            Sig.goods.slot_GoodsUpdateOne += UpdateItem;
            Sig.MountAndPet.slot_NoticeUpProps += Reflush;
            Sig.MountAndPet.slot_NoticeSaveUpProps += Reflush;
            if (m_data != null)
            {

                UpdateStuffUI(m_data);
                Init(m_data);
            }
        }

        void OnDisable()
        {
            Sig.goods.slot_GoodsUpdateOne -= UpdateItem;
            Sig.MountAndPet.slot_NoticeUpProps -= Reflush;
            Sig.MountAndPet.slot_NoticeSaveUpProps -= Reflush;
        }

        /// <summary>
        /// Does not store data into m_data, so the upgrade and save buttons keep sending the ID
        /// last set by Open, OnUpdatePet or Init.
        /// </summary>
        void Reflush(MAPNode data)
        {
            UpdateList(data);
            UpdateStuffUI(data);
            UpdateButton(data);
        }

        /// <summary>
        /// Passes isInit as true, so sliders and labels are set at once, preview sliders are
        /// cleared and no animation is queued.
        /// </summary>
        public void Init(MAPNode data)
        {
            m_data = data;
            UpdateList(data, true);
            UpdateStuffUI(data);
            UpdateButton(data);
        }

        void OnButtonStuff(GameObject go)
        {
            //材料详细信息
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(m_stuffID, go);
        }

        void OnButtonUpOne(GameObject go)
        {
            // Example: with a cost of 5 and 4 held, the request is not sent and the item-jump
            // panel opens for the material instead.
            if (m_stuffNumberAll >= (ulong)m_stuffNumber)
            {
                // A false result from the cooldown check blocks the click: only the sound plays
                // and no message is sent.
                if (false == OperateCD.OpCdHandle((byte)0, true, 1.5f))
                {
                    EventSound.play(22);//阻滞
                    return;
                }
                U2GS_PetAddAtta msg = new U2GS_PetAddAtta();
                msg.m_petID = m_data.ID;
                msg.m_num = 1;  //1代表强化1次     10代表强化10次
                Networker.Instance.SendMessage(msg);
                EventSound.play(31);//强化宠物
            }
            else
            {
                EventSound.play(22);//阻滞
                ItemJumpPanel.ItemJump(m_stuffID, new UIPanelName[] { UIPanelName.RidePetPanel, UIPanelName.RidePetInfoPanel });
            }
        }

        void OnButtonUpTen(GameObject go)
        {
            // The 10L widens the multiplication before the cast, so a large cost cannot overflow
            // int; a cost of 5 needs at least 50 held.
            if (m_stuffNumberAll >= (ulong)(10L * m_stuffNumber))
            {
                if (false == OperateCD.OpCdHandle((byte)0, true, 1.5f))
                {
                    EventSound.play(22);//阻滞
                    return;
                }
                U2GS_PetAddAtta msg = new U2GS_PetAddAtta();
                msg.m_petID = m_data.ID;
                msg.m_num = 10;     //1代表强化1次     10代表强化10次
                Networker.Instance.SendMessage(msg);
                EventSound.play(31);//强化宠物
            }
            else
            {
                EventSound.play(22);//阻滞
                ItemJumpPanel.ItemJump(m_stuffID, new UIPanelName[] { UIPanelName.RidePetPanel, UIPanelName.RidePetInfoPanel, UIPanelName.PetUpProps });
            }
        }

        /// <summary>
        /// Also called with a null GameObject from UpdateButton whenever the node still has pending
        /// rolled values.
        /// </summary>
        void OnButtonSave(GameObject go)
        {
            U2GS_PetAttaSave msg = new U2GS_PetAttaSave();
            msg.m_petID = m_data.ID;
            Networker.Instance.SendMessage(msg);
        }


        /// <summary>
        /// Filled by UpdateList and read by Delay and Delay2 after their waits; each UpdateList
        /// clears it first.
        /// </summary>
        List<PetUpPropsInfo> petUpPropsInfos = new List<PetUpPropsInfo>();
        //列表 刷新
        void UpdateList(MAPNode data, bool isInit = false)
        {
            petUpPropsInfos.Clear();

            int index = 0;
            // Row height comes from the template's background sprite, and row n is placed at y =
            // -h * n; with h = 40 the third row (index 2) sits at -80.
            int h = ((UISprite)m_node.Find("bg").GetComponent<UISprite>()).height;
            for (int i = 0; i < data.UpPropsList.Count; i++)
            {
                UpPropsNode info = data.UpPropsList[i];
                #region 检查该属性强化后能增加上限

                AddProp upInfo = null;
                // Finds the first pending roll whose property matches this attribute; a null
                // UpTempList leaves upInfo null.
                for (int j = 0; data.UpTempList != null && j < data.UpTempList.Count; j++)
                {
                    if (data.UpTempList[j].m_prop == info.Key)
                    {
                        upInfo = data.UpTempList[j];
                        break;
                    }
                }
                #endregion
                // Attributes without a config entry are skipped and do not advance index, so the
                // visible rows stay contiguous.
                Database.CfgbattlePropInfo bpi = Database.CfgbattlePropInfo.Get(info.Key);
                if (bpi != null)
                {
                    // Rows are found by their index name and reused; only a missing row is cloned
                    // from the template.
                    Transform node = m_list.Find(index.ToString());
                    if (null == node)
                    {
                        node = (Instantiate(m_node.gameObject) as GameObject).transform;
                        node.name = index.ToString();
                        node.parent = m_list;
                        node.localScale = Vector3.one;
                    }
                    node.localPosition = new Vector3(m_node.localPosition.x, -h * index, 0);
                    node.gameObject.SetActive(true);
                    node.Find("Label").GetComponent<UILabel>().text = bpi.desc;
                    UILabel value = node.Find("Value").GetComponent<UILabel>();
                    UISprite up = node.Find("Up").GetComponent<UISprite>();
                    UISprite down = node.Find("Down").GetComponent<UISprite>();
                    bool hasChange = upInfo != null && upInfo.m_value != 0;


                    UISlider previewSlider = node.Find("Slider2").GetComponent<UISlider>();

                    UISlider mSlider = node.Find("Slider").GetComponent<UISlider>();

                    UILabel sliderValue = node.Find("Slider/Value").GetComponent<UILabel>();

                    //不管有没有变化都用上限值。比如从负变为非负

                    float realMaxValue = info.MaxValue * data.StrongRate;

                    // A zero maximum skips the slider update entirely, which avoids dividing by
                    // zero in the ratio.
                    if (realMaxValue != 0)
                    {
                        // Example: Value 30, pending +10, MaxValue 100, StrongRate 0.8 give a
                        // maximum of 80 and a ratio of 40 / 80 = 0.5.
                        float fillRatio = ((upInfo != null) ? (info.Value + upInfo.m_value) / realMaxValue : info.Value / realMaxValue);
                        if (isInit)
                        {
                            previewSlider.value = 0;
                            mSlider.value = fillRatio;
                            sliderValue.text = string.Format("{0}/{1}", UIData.GetAttributrInfo(bpi.display, info.Value, false), UIData.GetAttributrInfo(bpi.display, realMaxValue, false));
                        }
                        else
                        {
                            // Outside init only changed rows are touched: the preview slider jumps
                            // to the new ratio now, the main slider follows in Delay, and
                            // unchanged rows keep their previous values.
                            if (hasChange)
                            {
                                previewSlider.value = fillRatio;
                                petUpPropsInfos.Add(new PetUpPropsInfo(mSlider, fillRatio, hasChange, value, upInfo, bpi, sliderValue, realMaxValue, info));
                            }
                        }
                    }
                    UISprite icon = node.Find("icon").GetComponent<UISprite>();
                    icon.spriteName = "Attribute_" + bpi.propertyId;
                    icon.MakePixelPerfect();
                    #region 背景 隔行显色
                    // Odd-indexed rows show their background, giving alternating row shading.
                    node.Find("bg").gameObject.SetActive((index % 2) != 0);
                    #endregion
                    index++;
                }
            }

            // Destroys rows past the last one used but always keeps at least one; with index 3 and
            // 5 children, children 4 and 3 are removed.
            for (int i = m_list.childCount - 1, childCount = System.Math.Max(index, 1); i >= childCount; i--)
                Destroy(m_list.GetChild(i).gameObject);

            if (sv == null)
                sv = m_list.GetComponent<UIScrollView>();
            sv.ResetPosition();

            // Every UpdateList starts its own chain, including Init; with nothing queued the chain
            // only turns the scroll view off and back on.
            StartCoroutine(Delay());
        }

        /// <summary>
        /// The scroll view is disabled while rows animate so they stay in place until Delay3 turns
        /// it back on.
        /// </summary>
        IEnumerator Delay()
        {
            yield return new WaitForSeconds(0.5f);
            sv.enabled = false;

            PetUpPropsInfo info = null;

            for (int i = 0; i < petUpPropsInfos.Count; i++)
            {
                info = petUpPropsInfos[i];
                info.mSlider.value = info.mValue;
                // The absolute value is formatted and a "+" is added by hand for gains. A loss
                // gets a "-" added the same way.
                string value = UIData.GetAttributrInfo(info.mBpi.display, System.Math.Abs(info.mUpInfo.m_value), false);
                info.mChangeValue.text = info.mUpInfo.m_value > 0 ? "+" + value : "-" + value;
                // Scale one makes the delta label visible; Delay2 hides it again by setting its
                // scale to zero.
                info.mChangeValue.transform.localScale = Vector3.one;
                var alpha = info.mChangeValue.GetComponent<TweenAlpha>();
                alpha.enabled = true;
                alpha.PlayForward();
                var position = info.mChangeValue.GetComponent<TweenPosition>();
                position.enabled = true;
                position.PlayForward();
            }

            StartCoroutine(Delay2());
        }

        /// <summary>
        /// Writes the current value and maximum into the slider label, hides the delta and plays
        /// both tweens back in reverse.
        /// </summary>
        IEnumerator Delay2()
        {
            yield return new WaitForSeconds(0.5f);
            PetUpPropsInfo info = null;

            for (int i = 0; i < petUpPropsInfos.Count; i++)
            {
                info = petUpPropsInfos[i];
                info.mChangeValue.transform.localScale = Vector3.zero;
                info.mValueLabel.text = string.Format("{0}/{1}", UIData.GetAttributrInfo(info.mBpi.display, info.mInfo.Value, false), UIData.GetAttributrInfo(info.mBpi.display, info.mRealMaxValue, false));
                info.mChangeValue.GetComponent<TweenAlpha>().PlayReverse();
                info.mChangeValue.GetComponent<TweenPosition>().PlayReverse();
            }
            StartCoroutine(Delay3());
        }

        IEnumerator Delay3()
        {
            yield return new WaitForSeconds(0.5f);
            sv.enabled = true;
        }

        /// <summary>
        /// Cost comes from the first row of the "pet_stronger" setting as an item ID and a per-roll
        /// count. If that row is missing or not exactly two entries, both stay 0.
        /// </summary>
        void UpdateStuffUI(MAPNode info)
        {
            m_stuffID = 0;
            m_stuffNumber = 0;
            int[][] datasInt = Database.Cfgglobalsetup.GetIntArray_2d("pet_stronger");
            if (datasInt != null)
            {
                int[] intTmp = datasInt[0];
                if (intTmp != null && intTmp.Length == 2)
                {
                    m_stuffID = intTmp[0];
                    m_stuffNumber = intTmp[1];
                }
            }

            m_stuffNumberAll = (ulong)Goods.BackpackInfoManager.GetItemNum(0, m_stuffID);

            Database.Cfgitem cfgitem = Database.Cfgitem.Get(m_stuffID);
            // An item without a config entry gets an empty icon path.
            UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, (cfgitem == null ? "" : cfgitem.iconPath.ToString()));
            UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber);
            // Overrides the material text when the pet is not lit, matching the disabled upgrade
            // buttons.
            if (!info.IsLight)
                m_stuffValue.text = "-/-";
        }

        void UpdateButton(MAPNode info)
        {
            // hasUp is first used to trigger a save for pending rolled values, then reused for the
            // button state.
            bool hasUp = info.UpTempList != null && info.UpTempList.Count > 0;
            if (hasUp) OnButtonSave(null);
            // Upgrading is allowed only for a lit, non-special pet; otherwise both buttons are
            // grayed out and their colliders are disabled so clicks are ignored.
            hasUp = info.IsLight && !info.IsSpecial;
            m_buttonUpOne.GetComponent<UISprite>().color = hasUp ? Color.white : Color.gray;
            m_buttonUpOne.GetComponent<BoxCollider>().enabled = hasUp;
            m_buttonUpTen.GetComponent<UISprite>().color = hasUp ? Color.white : Color.gray;
            m_buttonUpTen.GetComponent<BoxCollider>().enabled = hasUp;
        }

        private void _LoadTexture(UITexture bgTexture, string path)
        {
            // A loaded texture is added to m_dynaUsedTextures; if either the target or the texture
            // is missing, the load result is unloaded instead.
            TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
            {
                Texture2D texture2D = retObject as Texture2D;
                if (bgTexture != null && texture2D != null)
                {
                    bgTexture.mainTexture = texture2D;
                    this.m_dynaUsedTextures.Add(texture2D);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture2D);
                }
            });
        }

        void btnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }

        /// <summary>
        /// Holds one changed row's widgets and values between UpdateList and the delayed
        /// coroutines, which apply them after each wait.
        /// </summary>
        public class PetUpPropsInfo
        {
            public UISlider mSlider;
            public float mValue;
            public bool mIsChange;
            public UILabel mChangeValue;
            public Network.Messages.AddProp mUpInfo;
            public Database.CfgbattlePropInfo mBpi;
            public UILabel mValueLabel;
            public float mRealMaxValue;
            public UpPropsNode mInfo;
            public PetUpPropsInfo(UISlider slider, float value, bool isChange, UILabel changeValue, Network.Messages.AddProp upInfo, Database.CfgbattlePropInfo bpi, UILabel valueLabel, float realMaxValue, UpPropsNode info)
            {
                mSlider = slider;
                mValue = value;
                mIsChange = isChange;
                mChangeValue = changeValue;
                mUpInfo = upInfo;
                mBpi = bpi;
                mValueLabel = valueLabel;
                mRealMaxValue = realMaxValue;
                mInfo = info;
            }
        }
    }
}
