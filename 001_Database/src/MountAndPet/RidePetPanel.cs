/*
 * Drives the full-screen mount and pet panel: a grid of owned pets, a detail area for the selected
 * pet with its 3D model, and action buttons to deploy, rest, obtain or buy. OnUIResLoaded finds
 * the widgets and subscribes to pet signals, then OnStart picks an initial pet and builds the grid
 * through OnUpdateListAll. Each grid node carries its MAPNode in UICustomDataHolder, so OnSelected
 * and NoticeUpdateOne read the pet back from the clicked or scanned node. m_data holds the pet on
 * show, and UpdataUI skips any pet equal to it, so refresh paths clear m_data first. OnPreDestroy
 * undoes the subscriptions and unloads the model.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using System;
using PelroTo;
using Database;
using Locale;
using PelnoTra;
using Goods;
using Game;
using PelroTo.VFX;

namespace MountAndPet
{
	/// <summary>
	/// A MaximizeBasePanel that also hosts the equip and assist sub-pages, creating them when their
	/// tab is first turned on if they do not exist yet.
	/// </summary>
	public class RidePetPanel : MaximizeBasePanel
	{
		private Transform m_model;
		
		private UIArrayTexture m_battleValue;
		private UILabel m_level;
		private UILabel m_name;
        private UILabel m_reborn;
        private UILabel m_restrictTime;
        private UILabel m_convertDes;
        private UILabel m_convertDes_1;
        /// <summary>
        /// Holds the label's starting text, read in OnUIResLoaded, which UpdataUI puts in front of
        /// the remaining-time description.
        /// </summary>
        private string m_restrictTimeStr = string.Empty;
        /// <summary>
        /// Format string for the buy effect path; OnClickBuy fills the placeholder with the pet's
        /// quality plus 108.
        /// </summary>
        private string m_vfxname = "VFX/ui/vfx_25_{0}";
		/// <summary>
		/// The pet whose details are on show. UpdataUI returns early when handed this same object,
		/// which is why refresh paths set it to null before calling it.
		/// </summary>
		private MAPNode m_data;
		
		private PelroTo.EntitySkin m_petSkinUi;
		
		/// <summary>
		/// Clones of m_node for grid slots 1 and up; slot 0 always uses m_node itself, so this list
		/// stays one entry shorter than the number of pets laid out.
		/// </summary>
		List<Transform> listTransNode = new List<Transform>();
		
		private GameObject goBtnFight;
		private GameObject goBtnRest;
		private GameObject goBtnGet;
		private GameObject goBtnBuy;
		private Transform buyvfxtrans;
		
		private GameObject goBattleValue;
		private GameObject goLevel;
        private GameObject goButtonName1;
		
		private Transform m_list;
        private Transform m_node;
        private Transform m_back;

        private Transform m_VFXTrans;
        private VFXffect vfx;
        private VFXffect buyvfx;

        private Transform transSelectItemBg;
        private Transform transPageEquipRoot;
        private RidePetEquipPanel ridePetEquipPanel;
        public RidePetEquipPanel m_RidePetEquipPanel { get { return ridePetEquipPanel; } }
        
        private GameObject infoObj;
        /// <summary>
        /// Only used in OnPreDestroy, where all of its effects are stopped.
        /// </summary>
        private BindVFXContainer m_vfxCont = new BindVFXContainer();

        string m_vfxStr;

        public MAndPAssistPetPanel ridePetAssistPanel;
        private Transform transPageAssistRoot;
		
		private GameObject btnState;

        private Transform petPageBtnRedPoint;

        /// <summary>
        /// Seconds left before another buy click is accepted; OnClickBuy sets it and OnUpdate
        /// counts it down each frame.
        /// </summary>
        private float clickBuyBtnCD;
		
		/// <summary>
		/// Returns null without opening anything when the active scene's map is an arena, so
		/// callers must handle a null panel. Otherwise it reuses an open instance by reactivating
		/// it, or opens a new one from the prefab path.
		/// </summary>
		public static RidePetPanel Open()
		{
            if (Database.MapUtil.MapIsArena(WorldState.activeScene.mapId))
                return null;

            RidePetPanel panel = UIManager.Instance.FindUISceneByType<RidePetPanel>();
			if(panel == null)
			{
                panel = UIManager.Instance.OpenScene<RidePetPanel>("UI/Panel/MountAndPet/RidePetPanel");
			}
            else
            {
                panel.gameObject.SetActive(true);
            }
			return panel;
		}
		
		/// <summary>
		/// Runs once the prefab is loaded. It caches every widget by hierarchy path, so renaming a
		/// node in the prefab breaks the matching Find here with a null reference.
		/// </summary>
		protected override void OnUIResLoaded()
		{
			base.OnUIResLoaded();

            UIManager.Instance.OpenCamera(CameraType.UICamera0);

            // These two subscriptions are removed in OnPreDestroy. Both handlers rebuild the grid.
            Sig.MountAndPet.slot_ChangePet += OnChangePet;
            Sig.MountAndPet.slot_OnUpdateOne += NoticeUpdateOne;
			transPageEquipRoot = rootTransform.Find("PanelOffset/RidePetPanel/Pages/Equip");
			// The equip page is hidden by zero scale rather than deactivated when the PetEquip
			// menu is not open.
			transPageEquipRoot.localScale = MainMenuPanel.IsMenuActive(TMenuType.PetEquip) ? Vector3.one : Vector3.zero;
			
			Transform transPageRidePetRoot = rootTransform.Find("PanelOffset/RidePetPanel/Pages/RidePet/InfoPanel");
			
			
			infoObj = transPageRidePetRoot.Find("Info").gameObject;
			goBattleValue = transPageRidePetRoot.Find("Info/BattleValue").gameObject;
			goLevel = transPageRidePetRoot.Find("Info/Level").gameObject;
            goButtonName1 = transPageRidePetRoot.Find("Info/ButtonName1").gameObject;
			
			m_battleValue = goBattleValue.GetComponent<UIArrayTexture>();
			m_name = transPageRidePetRoot.Find("Info/PetName").GetComponent<UILabel>();
            m_reborn = transPageRidePetRoot.Find("Info/born").GetComponent<UILabel>();
            m_restrictTime = transPageRidePetRoot.Find("Info/TimeRestrict").GetComponent<UILabel>();
            // Capture the prefab's label text before UpdataUI overwrites it, so it can be reused
            // as a prefix each time.
            m_restrictTimeStr = m_restrictTime.text;
            m_convertDes = transPageRidePetRoot.Find("Info/ConvertDes").GetComponent<UILabel>();
            m_convertDes_1 = transPageRidePetRoot.Find("Info/ConvertDes_1").GetComponent<UILabel>();
			m_level = transPageRidePetRoot.Find("Info/Level/Value").GetComponent<UILabel>();
			
			
			m_list = transPageRidePetRoot.Find("List");
			m_node = transPageRidePetRoot.Find("List/0");
            transSelectItemBg = transPageRidePetRoot.Find("List/SpSelect");
			m_back = m_list.Find("back");
			
			goBtnFight = transPageRidePetRoot.Find("Info/BtnFight").gameObject;
			goBtnRest = transPageRidePetRoot.Find("Info/BtnRest").gameObject;
			goBtnGet = transPageRidePetRoot.Find("Info/BtnGet").gameObject;
			goBtnBuy = transPageRidePetRoot.Find("Info/BtnBuy").gameObject;
			buyvfxtrans = transPageRidePetRoot.Find("Info/BtnBuy/VFX");
			
			
			m_model = transPageRidePetRoot.Find("Preview/Role");
			m_VFXTrans = transPageRidePetRoot.FindChild("Preview/VFX");
			
			btnState = transPageRidePetRoot.Find("Info/BtnState").gameObject;
			
			UIEventListener.Get(rootTransform.Find("PanelOffset/RidePetPanel/ButtonClose").gameObject).onClick += OnClose;
			UIToggle toggle = rootTransform.Find("PublicUI/TogglesOffset/Toggles/RidePet").GetComponent<UIToggle>();
			// Both the RidePet and Assist toggles report to OnMainTabChange, which tells them
			// apart by the toggle's object name.
			toggle.onChange.Add(new EventDelegate(OnMainTabChange));
            petPageBtnRedPoint = rootTransform.Find("PublicUI/TogglesOffset/Toggles/RidePet/Prompt");

            toggle = rootTransform.Find("PublicUI/TogglesOffset/Toggles/Assist").GetComponent<UIToggle>();
            toggle.onChange.Add(new EventDelegate(OnMainTabChange));
			
			// The equip sub-panel already exists in the prefab, so it is wired up here and
			// OnMainTabChange will not instantiate another one.
			ridePetEquipPanel = UnityUtils.RequireComponent<RidePetEquipPanel>(rootTransform.Find("PanelOffset/RidePetPanel/Pages/Equip/RidePetEquipPanel").gameObject);
			ridePetEquipPanel.OnUIResLoaded();
			
			UIEventListener.Get(goButtonName1).onClick += OnButtonRename;
			UIEventListener.Get(transPageRidePetRoot.Find("Preview/Drag").gameObject).onDrag = OnDragWhirl;
			UIEventListener.Get(transPageRidePetRoot.Find("Info/BtnInfo").gameObject).onClick = OnClickInfo;
			UIEventListener.Get(goBtnFight).onClick = OnClickFight;
			UIEventListener.Get(goBtnRest).onClick = OnClickRest;
			UIEventListener.Get(goBtnGet).onClick = OnClickGet;
			UIEventListener.Get(goBtnBuy).onClick = OnClickBuy;
            
            #region 红点
             
            // Registers for both red-point types, but UpdateRedPoint acts only on PetRebron. The
            // direct call sets the tab's red point once without waiting for a change.
            Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint,
                                                                    RedPointType.PetWeaponUp,
                                                                    RedPointType.PetRebron);
            UpdateRedPoint(RedPointType.PetRebron);         

	            #endregion

            transPageAssistRoot = rootTransform.Find("PanelOffset/RidePetPanel/Pages/Assist");

            // The pet status stored on this button by UpdataUI is read back into s, and the
            // attribute panel is opened.
            UIEventListener.Get(btnState).onClick = (GameObject go)=>
            {
                ushort s = (ushort) go.GetComponent<UIEventListener>().parameter;
                RidePetAttributePanel.Open();
            };
            
            
            // Loads the effect shown on the buy button. If the panel has closed by the time the
            // callback runs, the effect is unloaded at once instead of being attached to a panel
            // that is gone.
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_122", false, (_vfx, arrObj) =>
            {
                if (_vfx == null)
                {
                    return;
                }
                if (hasClosed == true)
                {
                    Singleton<VFXManager>.Instance.Unload(_vfx);
                    buyvfx = null;
                    return;
                }

                buyvfx = _vfx as VFXffect;
                UnityUtils.SetLayerRecursively(buyvfx.transform, LayerUtils.UITop);
                buyvfx.transform.parent = buyvfxtrans;

                UnityUtils.Reset(buyvfx.transform);
                buyvfx.ResetScale();
            }, buyvfxtrans);
		}
		
		/// <summary>
		/// Any battle-pet change rebuilds the whole grid and reselects the current pet.
		/// </summary>
		private void OnChangePet(MAPNode pet)
		{
			OnUpdateListAll();
		}
		
		/// <summary>
		/// For a local system pet, clears m_data so that UpdataUI does not skip the pet that was on
		/// show and rebuilds it.
		/// </summary>
		private void OnPetDormancy(PelnoTra.Pet pet)
		{
			if (pet != null && pet.IsLocal() && pet.petType == PelnoTra.PetType.SystemPet)
			{
				MAPNode temp = m_data;
				m_data = null;

				UpdataUI(temp);
			}
		}
		
		/// <summary>
		/// Acts only on the toggle being switched on, because UIToggle also reports when a toggle
		/// turns off. The Equip and Assist branches create their sub-panel from a prefab only when
		/// none exists.
		/// </summary>
		private void OnMainTabChange()
		{
            if (UIToggle.current.value == true)
            {
                string _tabName = UIToggle.current.name;
                if (_tabName == "Equip")
                {
                    if (ridePetEquipPanel == null)
                    {
                        GameObject uiResObj = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/MountAndPet/RidePetEquipPanel");
                        uiResObj = Instantiate(uiResObj) as GameObject;
                        uiResObj.transform.parent = transPageEquipRoot;
                        uiResObj.transform.localPosition = Vector3.zero;
                        uiResObj.transform.localScale = Vector3.one;
                        ridePetEquipPanel = UnityUtils.RequireComponent<RidePetEquipPanel>(uiResObj);
                        //动态添加脚本需要主动调用"OnUIResLoaded"相关方法
                        ridePetEquipPanel.OnUIResLoaded();
                    }
                }
                else if (_tabName == "RidePet")
                {
                    if (m_petSkinUi != null)
                        m_petSkinUi.Play("idle", WrapMode.Loop);

                    // Coming back to this tab restarts the idle loop and reselects the current
                    // pet, which reloads its details.
                    OnUpdateListAll(true);
                }
                else if (_tabName == "Assist")
                {
                    if (ridePetAssistPanel == null)
                    {
                        GameObject uiResObj = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/MountAndPet/RidePetAssistPanel");
                        uiResObj = Instantiate(uiResObj) as GameObject;
                        uiResObj.transform.parent = transPageAssistRoot;
                        uiResObj.transform.localPosition = Vector3.zero;
                        uiResObj.transform.localScale = Vector3.one;

                        ridePetAssistPanel = UnityUtils.RequireComponent<MAndPAssistPetPanel>(uiResObj);
                        ridePetAssistPanel.InitComponent();
                    }
                }
            }
		}

        /// <summary>
        /// Only PetRebron is handled here; the PetWeaponUp notifications fall through the switch
        /// with no effect.
        /// </summary>
        private void UpdateRedPoint(RedPointType type)
        {
            switch (type)
            {
                case RedPointType.PetRebron:
                    //此界面仅处理转身红点。装备红点留给equipPanel自己处理
                    petPageBtnRedPoint.localScale = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.PetRebron) ? Vector3.one : Vector3.zero;
                    break;
            }
        }

		/// <summary>
		/// Does nothing when no pet is selected.
		/// </summary>
		private void OnButtonRename(GameObject go)
		{
			if(m_data != null)
				MAndPReNamePanel.Open(m_data);
		}
		
		/// <summary>
		/// Spins the model about its vertical axis by the negative horizontal drag delta, so a
		/// 5-unit drag to the right turns it 5 degrees the other way.
		/// </summary>
		private void OnDragWhirl(GameObject go, Vector2 m)
		{
            if (m_petSkinUi != null && m_petSkinUi.root != null)
            {
                m_petSkinUi.root.transform.Rotate(0f, -m.x, 0f);
            }
		}
		
		/// <summary>
		/// The model is hidden before the info panel opens. ShowModel also refuses to show it again
		/// while the info panel is found.
		/// </summary>
		private void OnClickInfo(GameObject go)
		{
			ShowModel(false);
			RidePetInfoPanel.Open(m_data);
		}
		
		/// <summary>
		/// Either switches the battle pet or sends the request to show the mount pet. Both are
		/// blocked while the local system pet is in combat.
		/// </summary>
		private void OnClickFight(GameObject go)
		{
            PelnoTra.LocalPlayer player = GameUtil.GetLocalPlayer();
            if (player != null)
            {
                Pet sysPet = player.FindSystemPet();
                // A system pet whose props are null counts as not in combat.
                if (sysPet != null && (sysPet.props == null ? false : sysPet.props.IsInCombatState()))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                        Locale.TextManager.GetText_S(TextDef.pet_warning_2),
                        null, null, 0, MsgPriority.Low, true, true);				

                    return;
                }
            }


            MAPNode info = Singleton<MAndPManager>.Instance.CurBattleInfo;
			
			// Switches only when a battle pet exists and differs from the selection. With no
			// battle pet, the selection already deployed, or no selection, it falls to the show
			// request instead.
			if (info != null && m_data != null && info.ID != m_data.ID)
			{
				Singleton<MAndPManager>.Instance.SwitchPet(m_data.ID);
			}
			else
			{
				U2GS_ShowMountPet msg = new U2GS_ShowMountPet();
				Network.Networker.Instance.SendMessage(msg);
                if (player != null)
                {
                    // Saves a per-role pet state under "PetState" plus the role id: 1 after a
                    // deploy request and 3 after a rest request.
                    PlayerPrefs.SetInt("PetState" + player.GetProp_RoleID(), 1);
                }
			}
		}
		
		private void OnClickRest(GameObject go)
		{
			U2GS_HideMountPet msg = new U2GS_HideMountPet();
			Networker.Instance.SendMessage(msg);
            LocalPlayer player = GameUtil.GetLocalPlayer();
            if (player != null)
            {
                PlayerPrefs.SetInt("PetState" + player.GetProp_RoleID(), 3);
            }
		}

		/// <summary>
		/// Finds the item needed for the pet's current reborn level and opens the item-source panel
		/// for it, with this panel passed in the array. If the config or avatar is missing, item id
		/// 0 is passed.
		/// </summary>
		private void OnClickGet(GameObject go)
		{
            int petItemId = 0;
            int petQuality = 0;
            Cfgpet cfg = Cfgpet.Get(m_data.ID);
			if (cfg != null && cfg.avatar != null)
            {
                MAndPAttributePanel.GetStuffIDAndNumber(0, cfg.avatar, m_data.reBorn, ref petQuality, ref petItemId, 1);
            }
            ItemJumpPanel.ItemJump(petItemId, new UIPanelName[] { UIPanelName.RidePetPanel });
		}
        /// <summary>
        /// Counts the buy cooldown down by frame time. It may go slightly below zero, which
        /// OnClickBuy treats the same as zero.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if(clickBuyBtnCD > 0)
            {
                clickBuyBtnCD -= Time.deltaTime;
            }
        }
        /// <summary>
        /// Rejects clicks within 3 seconds of the last accepted one. The cooldown is set before any
        /// other work, so a click that goes through always restarts the full 3 seconds.
        /// </summary>
        private void OnClickBuy(GameObject go)
		{
            if (clickBuyBtnCD > 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    Locale.TextManager.GetText_S(TextDef.trade_opCD),
                    null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            else
            {
                clickBuyBtnCD = 3f;
            }
            // Unloads the previous buy effect so that quick repeat purchases do not stack effects
            // under m_VFXTrans.
            if (vfx != null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx);
                UnityUtils.Reset(vfx.transform);
                vfx = null;
            }
            // Quality selects the effect: a pet of quality 2 gives "VFX/ui/vfx_25_110".
            m_vfxStr = string.Format(m_vfxname, (m_data.Quality+108).ToString());

            // The load callback drops the effect if the panel has closed. Otherwise it places the
            // effect on the UIRole layer under the preview at ten times scale and plays it.
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(m_vfxStr, false, (_vfx, arrObj) =>
            {
                if (_vfx == null)
                {
                    return;
                }
                if (hasClosed == true)
                {
                    Singleton<VFXManager>.Instance.Unload(_vfx);
                    vfx = null;
                    return;
                }

                vfx = _vfx as VFXffect;
                UnityUtils.SetLayerRecursively(_vfx.transform, LayerUtils.UIRole);
                vfx.transform.parent = m_VFXTrans;

                vfx.transform.localPosition = Vector3.zero;
                vfx.transform.localScale = new Vector3(10, 10, 10);
                vfx.Play(true);
            }, m_VFXTrans);
			
			// The buy request is sent in this same click, whatever the effect load later does.
			U2GS_RawPet msg = new U2GS_RawPet();
			msg.m_petID = m_data.ID;
            Networker.Instance.SendMessage(msg);
		}
		
		private void SendBuyMessage()
		{
			
		}
		
		/// <summary>
		/// Lays out every sorted pet in a grid and redraws each node. When the pet in m_data is
		/// found, it either reselects that pet fully (isNeedSelectGo) or only moves the highlight
		/// behind it.
		/// </summary>
		public void OnUpdateListAll(bool isNeedSelectGo = true)
		{
            // Grid layout: three columns at x = 173*(col-1), that is -173, 0 and 173. Rows start
            // at y 136 and step down 229, so the fifth pet (i=4) lands at x 0, y -93.
            float y = 136;
			int laidOutCount = 0;		//temp value;used to judge wether need clone a new one
            int col = 0;
			List<MAPNode> petDatas = Singleton<MAndPManager>.Instance.GetSortPet();
			GameObject selectorGo = null;
			for(int i=0; i<petDatas.Count; i++)
			{
				MAPNode item = petDatas[i];
                // A time-limited pet is lit only while the server time has not passed its expiry
                // time.
                if (item.IsSpecial)
                    item.IsLight = GameTime.GetCurServeTime <= item.Time;
				Transform node = m_node;

                if (laidOutCount != 0)
                {

                    // When laidOutCount != 0, i >= 1, so Count >= i means slot i already has a clone at
                    // listTransNode[i - 1]; otherwise one clone is appended, keeping listTransNode
                    // one entry shorter than the pet count because m_node itself serves pet 0.
                    if (listTransNode.Count >= i)
                    {
                        node = listTransNode[i - 1];
                    }
                    else
                    {
                        // New clones copy m_node, including its components, are named after their
                        // slot index, and get the pet's Index. Index is set only on this creation
                        // path.
                        node = (UnityEngine.GameObject.Instantiate(m_node.gameObject) as GameObject).transform;
                        node.name = i.ToString();
                        item.Index = i;
                        node.parent = m_list;
                        node.localScale = Vector3.one;
                        listTransNode.Add(node);
                        UICustomDataHolder.Get(node.gameObject).data = item;
                    }
                }



                if (col > 2)
                {
                    col = 0;
                    y -= 229;
                }
                node.localPosition = new Vector3(173 * (col - 1), y);
				laidOutCount++;
                col ++;
				DisplayOne(item, node);

				if(m_data != null && m_data.ID == item.ID)
				{
					selectorGo = node.gameObject;
				}
			}
			// Hides the template node when there are no pets, since it would otherwise show stale
			// content.
			m_node.gameObject.SetActive(laidOutCount > 0);
            m_list.GetComponent<UIScrollView>().ResetPosition();
			if(selectorGo != null)
			{
                if(isNeedSelectGo)
                {
                    // Clearing m_data makes OnSelected treat this as a new selection rather than a
                    // repeat click, which would open the info panel, and stops UpdataUI skipping
                    // the pet.
                    m_data = null;
                    OnSelected(selectorGo);
                }
                else
                {
                    // 等待执行更新进来的属性数据
                    transSelectItemBg.localPosition = selectorGo.transform.localPosition;
                }
			}
		}

		/// <summary>
		/// Shows the clicked pet's details. Clicking the pet already on show opens its info panel
		/// instead. A click sound plays only when the node has a UIButtonDefine, which separates
		/// real clicks from calls made in code.
		/// </summary>
		private void OnSelected(GameObject go)
		{
            if (go == null)
                return;
			
			bool isAutoUpdate = go.GetComponent<UIButtonDefine>() != null;
			MAPNode itemInfo = UICustomDataHolder.Get(go).data as MAPNode;
			// Sound 5 marks a repeat click on the shown pet and sound 13 a new selection.
			if(m_data != null && itemInfo.ID == m_data.ID)
			{
                OnClickInfo(null);
                if (isAutoUpdate)
                    EventSound.play(5);
				return;
			}
            if (isAutoUpdate)
                EventSound.play(13);
			UpdataUI(itemInfo);
			transSelectItemBg.localPosition = go.transform.localPosition;

            // The new-pet flag is cleared on the manager's copy as well as on the node's copy. The
            // node's red point is then recomputed, and the global PetRebron point is marked for a
            // recount.
            if (itemInfo.isNewGetPet)
            {
                MAPNode info = Singleton<MAndPManager>.Instance.GetInfoByID(itemInfo.ID);
                if (info != null)
                {
                    info.isNewGetPet = false;
                    UpdateRebornRedPoint(info, go.transform);
                }

                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.PetRebron);
            }

            itemInfo.isNewGetPet = false;
		}
		
		/// <summary>
		/// Draws one grid node from a pet. Lit pets show level, reborn text and stars. Unlit pets
		/// show fragment progress toward obtaining them. The node's data and click handler are
		/// reset each time, because nodes are reused across refreshes.
		/// </summary>
		private void DisplayOne(MAPNode info, Transform node)
		{
            UISprite iconSprite = node.Find("Item/Icon").GetComponent<UISprite>();

            // Frame sprites are chosen by quality: quality 3 selects "BaseQuality_3", "PetFrame3"
            // and "PetFrame3_1".
            node.Find("Item/Quality").GetComponent<UISprite>().spriteName = "BaseQuality_" + info.Quality;
            node.Find("Item/bg").GetComponent<UISprite>().spriteName = "PetFrame" + info.Quality;
            node.Find("Item/BG_right").GetComponent<UISprite>().spriteName = "PetFrame" + info.Quality + "_1";

            Cfgpet pet = Cfgpet.Get(info.ID);
            if (pet != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, iconSprite, info.Icon.ToString());
            }

            // Unlit pets, either not owned or timed pets past expiry, have a grayed icon.
            iconSprite.color = info.IsLight ? Color.white : Color.gray;
			node.Find("Battle").gameObject.SetActive(info.Status==TState.BattleIn);
			
			UICustomDataHolder.Get(node.gameObject).data = info;
			// Removing any earlier OnSelected before adding avoids subscribing it twice on reused
			// nodes; either branch ends with exactly one OnSelected.
			if(UIEventListener.Get(node.gameObject).onClick != null)
			{
				UIEventListener.Get(node.gameObject).onClick -= OnSelected;
				UIEventListener.Get(node.gameObject).onClick += OnSelected;
			}
			else
			{
				UIEventListener.Get(node.gameObject).onClick = OnSelected;
			}
			
			Transform transProgress = node.Find("progress");
			Transform callNode = transProgress.Find("Call");
            UILabel progresstext = node.Find("progress/text").GetComponent<UILabel>();
            UISprite progressbar = transProgress.Find("progressbar").GetComponent<UISprite>();

            Transform transStar = node.transform.Find("Star");
            UILabel txtLevel = node.Find("lv").GetComponent<UILabel>();

            node.Find("Assist").gameObject.SetActive(info.Status == TState.Assist);

            // The lit and unlit branches each switch on one of the star row and the progress block
            // and switch off the other, so a reused node shows no leftovers from another pet.
            if (info.IsLight)
            {
                txtLevel.gameObject.SetActive(true);
                txtLevel.text = info.level.ToString();
                node.Find("born").GetComponent<UILabel>().text = "(" + MAndPInfoPanel.GetRebornDes( info.reBorn ) + ")";
                transProgress.gameObject.SetActive(false);
                transStar.gameObject.SetActive(true);
                MAndPInfoPanel.SetStartUpInfo(info == null ? 0 : info.Star, transStar);
            }
            else
            {
                txtLevel.gameObject.SetActive(false);
                node.Find("born").GetComponent<UILabel>().text = "";
                int[] fragment = pet.need_fragment;
                int stuffID = 0;
                int needNum = 0;
                // need_fragment is read as [item id, count]. A positive id is a main-bag item. A
                // negative id stands for the currency whose wealth type is the negated id, and
                // stuffID is then replaced by that currency's item id.
                if (fragment != null && fragment.Length >= 2)
                {
                    stuffID = fragment[0];
                    needNum = fragment[1];

                    long haveNum = 0;
                    if (stuffID > 0)
                        haveNum = BackpackInfoManager.GetItemNum(Pkg.EPackageType.Main, stuffID);
                    else if (stuffID < 0)
                    {
                        haveNum = BackpackInfoManager.GetItemNum(Pkg.EPackageType.Currency, -stuffID, true);
                        stuffID = ItemSet.GetWealthyItemId((WealthType)(-stuffID));
                    }
                    if (progresstext != null)
                    {
                        // Count text is green when enough is held, otherwise red. For example, 12
                        // held of 30 needed shows a red "12/30", and the Call marker appears only
                        // once the held count reaches 30.
                        progresstext.text = string.Format("[{0}]{1}[-]/{2}", haveNum >= needNum ? "00ff00" : "ff0000",
                            UIData.GetStrNum((ulong)haveNum, 4), UIData.GetStrNum((ulong)needNum, 4));
                        if (haveNum >= needNum)
                        {
                            callNode.gameObject.SetActive(true);
                        }
                        else
                        {
                            callNode.gameObject.SetActive(false);
                        }
                    }
                    // The bar re-reads the count from the main bag using stuffID, which after the
                    // currency branch is the currency's item id. With 12 of 30 the fill is 0.4,
                    // and it is capped at 1.
                    long fragNum = BackpackInfoManager.GetItemNum(Pkg.EPackageType.Main, stuffID);
                    progressbar.fillAmount = fragNum >= needNum ? 1 : ((float)fragNum) / needNum;
                }
                transStar.gameObject.SetActive(false);
                transProgress.gameObject.SetActive(true);
            }

            UpdateRebornRedPoint(info, node);
		}

        /// <summary>
        /// Shows a node's "point" marker when a lit pet can be reborn or an unlit pet has all its
        /// fragments, and always while the pet is flagged as newly obtained.
        /// </summary>
        public void UpdateRebornRedPoint(MAPNode info, Transform node)
        {
            Transform pointRed = node.Find("point");
            Cfgpet pet = Cfgpet.Get(info.ID);
            if (pet == null)
                return;
            // Looks up the config for the next reborn level; reborn is possible only if that level
            // exists and the pet's level reaches its limit_reborn.
            Cfgpetreborn cfgreborn = Singleton<MAndPManager>.Instance.GetCfgPetReborn(pet.EnhCost, info.reBorn + 1);
            bool canReborn = (cfgreborn != null && info.level >= cfgreborn.limit_reborn);
            int stuffNum = 0;
            int haveNum = 0;
            bool isRedpoint = false;

            if (info.IsLight)
            {
                int itemId = 0;
                MAndPAttributePanel.GetStuffIDAndNumber(0, pet.avatar, info.reBorn, ref stuffNum, ref itemId, 1);
                haveNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);
                // Both counts must be nonzero, so a zero cost never lights the point. Pets already
                // at MaxRebornLevel never do either.
                isRedpoint = canReborn && haveNum >= stuffNum && haveNum != 0 && stuffNum != 0 && info.reBorn < Singleton<MAndPManager>.Instance.MaxRebornLevel;
            }
            else
            {
                // For unlit pets the count comes from the bag by the raw fragment id, without the
                // currency conversion that DisplayOne does.
                haveNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(pet.need_fragment[0]);
                stuffNum = pet.need_fragment[1];
                isRedpoint = haveNum >= stuffNum && haveNum != 0 && stuffNum != 0;
            }

            if (pointRed)
            {
                // A Transform in a condition means the Unity object exists, so nodes without a
                // "point" child are skipped.
                pointRed.localScale = (isRedpoint || info.isNewGetPet) ? Vector3.one : Vector3.zero;
            }
        }

        /// <summary>
        /// Handles an update for one pet. If it is the pet on show, it clears m_data to force a
        /// full redraw. It then refreshes stars and red points on every list child and redraws the
        /// matching node with the new data.
        /// </summary>
        private void NoticeUpdateOne(MAPNode info)
        {
            if (m_data.ID == info.ID)
            {
                m_data = null;
                UpdataUI(info);
            }
            // Walks all children of m_list, including non-node ones such as the highlight and back
            // sprites. Those carry no MAPNode and are skipped by the null check.
            for (int i = 0; i < m_list.childCount; i++)
            {
                MAPNode itemInfo = UICustomDataHolder.Get(m_list.GetChild(i).gameObject).data as MAPNode;

                if (itemInfo != null)
                {
                    MAndPInfoPanel.SetStartUpInfo(itemInfo == null ? 0 : itemInfo.Star, m_list.GetChild(i).Find("Star"));
                    UpdateRebornRedPoint(itemInfo, m_list.GetChild(i));
                    if (itemInfo.ID == info.ID)
                    {
                        UICustomDataHolder.Get(m_list.GetChild(i).gameObject).data = info;
                        itemInfo = info;

                        DisplayOne(info, m_list.GetChild(i));
                    }
                }
            }
            // Passing false keeps the current pet selected and only moves the highlight, since its
            // details were already redrawn above.
            OnUpdateListAll(false);
		}

        /// <summary>
        /// Shows the battle pet, or the first sorted pet when none is deployed, and then builds the
        /// grid. That build finds the same pet and reselects it.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            if (Singleton<MAndPManager>.Instance.CurBattleInfo == null)
            {
                UpdataUI(Singleton<MAndPManager>.Instance.GetSortPet()[0]);
            }
            else
            {
                UpdataUI(Singleton<MAndPManager>.Instance.CurBattleInfo);
            }

            OnUpdateListAll();
        }
		
		/// <summary>
		/// Callback from the model skin once its parts change. It re-parents the model under the
		/// preview anchor, faces it at -140 degrees yaw, positions it by body height (9 when there
		/// is no body) and starts the idle loop.
		/// </summary>
		private void OnSkinChange(int type, object param)
		{
			if (m_petSkinUi != null && m_petSkinUi.root != null)
			{
				m_petSkinUi.root.parent = m_model;
				m_petSkinUi.root.localScale = Vector3.one;
				m_petSkinUi.root.localRotation = Quaternion.Euler(0f, -140f, 0f);
				float h = 9f;
				if (m_petSkinUi.body != null)
				{
					h = m_petSkinUi.body.height;
				}
				m_petSkinUi.root.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_model.position, h);
				m_petSkinUi.Play("idle", WrapMode.Loop);

                // For any change other than StopAll, param is cast to the component type; when it
                // is the reborn hit effect, the effect is scaled for the current pet's reborn
                // level.
                if (type != (int)PelroTo.SkinChangeType.StopAll)
                {
                    if ((SkinComponentsType)param == SkinComponentsType.VFXPetRebornHit)
                    {
                        Singleton<MAndPManager>.Instance.SetPetRebornEffectScale(m_data.ID, m_data.reBorn, m_petSkinUi);
                    }
                }
            }
		}
		
		/// <summary>
		/// Fills the detail area and rebuilds the 3D model for info. It returns at once for null or
		/// for the pet already in m_data.
		/// </summary>
		private void UpdataUI(MAPNode info)
		{
			if(info == null || info == m_data)
			{
				return;
			}
			m_data = info;
			
			// The level label is set from the player role's level, not from the pet's.
			int roleLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
			m_level.text = roleLevel.ToString();
			m_name.text = info.Name;
            m_reborn.text = "(" + MAndPInfoPanel.GetRebornDes(info.reBorn) + ")";
            m_convertDes.text = UIData.GetAttributrInfo((int)BaseAttribute.PhisicalDefence, Database.Cfgglobalsetup.GetFloat("petleader_for_lord"), false);
            Database.Cfgpet petcfg = Cfgpet.Get(info.ID);
            if (petcfg != null)
            {
                m_convertDes_1.text = UIData.GetAttributrInfo((int)BaseAttribute.PhisicalDefence, petcfg.MasterAdd, false);
            }

            Transform transStar = rootTransform.Find("PanelOffset/RidePetPanel/Pages/RidePet/InfoPanel/Info/Star");
            MAndPInfoPanel.SetStartUpInfo(info == null ? 0 : info.Star, transStar);
			
			m_restrictTime.gameObject.SetActive(info.IsSpecial);
			if (info.IsSpecial)
			{
				// Remaining time is expiry minus server time, floored at zero: an expiry of 1000
				// with server time 1300 gives -300, which shows as 0.
				long t = (long)(info.Time - GameTime.GetCurServeTime);
				if (t < 0)
				{
					t = 0;
				}
				m_restrictTime.text = string.Format("{0}{1}", m_restrictTimeStr, GameTime.GetTimeDescrip((ulong)t));
			}
			// The previous skin is unloaded before a new one is created, so only one preview model
			// exists at a time.
			if(m_petSkinUi != null)
			{
				EntitySkinManager.Instance.UnLoad(m_petSkinUi);
				m_petSkinUi = null;
			}

            // The model anchor is scaled to 270 times the pet's UI scale, so a UIModelScale of 1.2
            // gives 324.
            float localScale = 270f * info.UIModelScale;
			m_model.localScale = Vector3.one * localScale; 
			m_petSkinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.UIRole, false);
            m_petSkinUi.SetChangeCallback(OnSkinChange);
			Database.Cfgpet cfg = Database.Cfgpet.Get(info.ID);
			if (cfg != null)
			{
				m_petSkinUi.SetSkinPath(SkinComponentsType.Body, cfg.modelPath);
                // The reborn effect is attached at the configured bone, with its path suffixed by
                // the reborn level, for example "_2" at reborn 2.
                m_petSkinUi.SetSkinPath(m_petSkinUi.GetSkinComponentsTypeBySlot((SlotTool.Slot)cfg.reborn_effect_bone), "VFX/" + cfg.reborn_effect + "_" + info.reBorn);
            }
			
			
			m_battleValue.SetStrContent(UIResourPath.GetNumberStr((ulong)info.BattleValue), Color.white, '1');



			// Stores the status on the state button; the click handler set up in OnUIResLoaded
			// reads it back.
			UIEventListener.Get(btnState).parameter = (ushort)info.Status;
			btnState.GetComponent<UISprite>().spriteName = Singleton<MAndPManager>.Instance.GetBtnStateIconByStatus(info.Status);
			
			int fragment =  cfg.need_fragment[0];
			int needNum =  cfg.need_fragment[1];



            long haveNum = 0;
            // Same id rule as DisplayOne: positive ids are main-bag items and negative ids are
            // currencies.
            if (fragment > 0)
                haveNum = BackpackInfoManager.GetItemNum(Pkg.EPackageType.Main, fragment);
			else if(fragment < 0)
			{
				haveNum = BackpackInfoManager.GetItemNum(Pkg.EPackageType.Currency, -fragment, true);
                fragment = ItemSet.GetWealthyItemId((WealthType)(-fragment));
			}
			
			// A lit pet gets deploy or rest controls only while some battle pet exists. Otherwise
			// this falls to the obtain branch, where Get shows while fragments are short and Buy
			// once there are enough.
			if(info.IsLight && Singleton<MAndPManager>.Instance.CurBattleInfo != null)
			{
				MAPNode finfo = Singleton<MAndPManager>.Instance.CurBattleInfo;
				// Deploy shows unless this pet is the battle pet and in battle; Rest shows only in
				// exactly that case, so at most one of the two is visible.
				goBtnFight.SetActive(finfo == null || finfo.ID != info.ID || (finfo.ID == info.ID && info.Status == TState.BattleOut));
				goBtnRest.SetActive(finfo != null && finfo.ID == info.ID && info.Status == TState.BattleIn);
				
				goBtnGet.SetActive(false);
                goBtnBuy.SetActive(false);
				
				goBattleValue.SetActive(true);
				goLevel.SetActive(true);
                goButtonName1.SetActive(true);
				btnState.SetActive(info.Status == TState.BattleOut ? false : true);

                UpdateBattleState(info);
			}
			else
			{
				goBtnFight.SetActive(false);
				goBtnRest.SetActive(false);
				
				goBtnGet.SetActive(haveNum < needNum);
                goBtnBuy.SetActive(haveNum >= needNum);
				
				goBattleValue.SetActive(false);
				goLevel.SetActive(false);
                goButtonName1.SetActive(false);
				btnState.SetActive(false);
			}

            //判断info是否打开
            RidePetInfoPanel infoPanel = UIManager.Instance.FindUISceneByType<RidePetInfoPanel>(false);
            MAndPUpStarPanel upStarPanel = UIManager.Instance.FindUISceneByType<MAndPUpStarPanel>(false);
            MAndPRebornPanel rebornPanel = UIManager.Instance.FindUISceneByType<MAndPRebornPanel>(false);
            // A Unity object in a condition means it exists. While any of these three panels is
            // open, the model and info block stay hidden.
            if (infoPanel || upStarPanel || rebornPanel)
            {
                ShowModel(false);
            }
		}

        /// <summary>
        /// Redraws the cloned node holding this pet and stops at the first match. It searches only
        /// listTransNode, so the template node holding the first pet is not among them.
        /// </summary>
        private void UpdateBattleState(MAPNode info)
        {
            MAPNode data;
            for (int i = 0; i < listTransNode.Count; i++)
            {
                data = UICustomDataHolder.Get(listTransNode[i].gameObject).data as MAPNode;
                if (data != null && data.ID == info.ID)
                {
                    DisplayOne(info, listTransNode[i]);
                    return;
                }
            }
        }
		
		/// <summary>
		/// Undoes the setup from OnUIResLoaded: removes both signal handlers, closes the UI camera,
		/// marks both red-point types for a recount and then unregisters the callback. It also
		/// unloads the model and stops container effects.
		/// </summary>
		protected override void OnPreDestroy()
		{
            Sig.MountAndPet.slot_ChangePet -= OnChangePet;
            if (UIManager.Instance != null)
            {
                UIManager.Instance.CloseCamera(Common.CameraType.UICamera0);
            }
            Sig.MountAndPet.slot_OnUpdateOne -= NoticeUpdateOne;
            if (Singleton<RedPointManager>.Instance != null)
            {
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.PetWeaponUp,
                                                                       RedPointType.PetRebron);

                Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint,
                                                                           RedPointType.PetWeaponUp,
                                                                           RedPointType.PetRebron);
            }
			if (m_petSkinUi != null)
			{
				EntitySkinManager.Instance.UnLoad(m_petSkinUi);
				m_petSkinUi = null;
			}

            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
            }
		}
		
		/// <summary>
		/// Closing goes through UIManager, which leads to OnPreDestroy for the cleanup.
		/// </summary>
		private void OnClose(GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}

        /// <summary>
        /// Showing is refused while the info panel is open. The model object is toggled only when a
        /// skin exists, while the info block is always toggled.
        /// </summary>
        public void ShowModel(bool isShow)
        {
            //判断info是否打开
            if (isShow && UIManager.Instance.FindUISceneByType<RidePetInfoPanel>(false) != null)
            {
                return;
            }
            // The idle loop restarts on show so the model does not come back frozen in a pose.
            if (m_petSkinUi != null)
            {
                m_model.gameObject.SetActive(isShow);
                if (isShow)
                {
                    m_petSkinUi.Play("idle", WrapMode.Loop);
                }
            }
            infoObj.SetActive(isShow);

        }

	}
}
