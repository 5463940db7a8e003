/*
 * Runs a pet territory search screen. While a search is pending it shows a spinning icon; once a
 * reply arrives it shows the found territory's owner, its rewards, the cost of searching again and
 * two countdowns. Open hides the caller's object and records which view to show and which id to
 * search. Each search request reaches the manager only after a 5 second coroutine delay.
 * UpdateSerchPanel stores a find-territory reply in robInfo, which ClickRob hands to the rob panel
 * and ClickChange uses to price a new search. A once-per-second CountDown decrements both timers
 * and calls Back when the search timer runs out; Back restores the caller's object and refreshes
 * the parent territory panel.
 */
using System.Collections;
using Common;
using Database;
using Locale;
using UICommon;
using UnityEngine;
using PelnoTra;
using PelroTo;

namespace MountAndPet
{
	public class PetTerritorySearchPanel : UIScene
	{
		/// <summary>
		/// Uniform local scale that InitModel gives m_Model before the m_modelPath body skin is
		/// parented under it.
		/// </summary>
		private float m_ModelScale = 20.0f;
		private string m_modelPath = "Prefab/role/monster/m_2001";
		/// <summary>
		/// Localized suffix appended to the search countdown in CountDown; it stays empty until the
		/// resources have loaded.
		/// </summary>
		private string secondStr = "";

		/// <summary>
		/// Static, so every instance shares it; each OnUIResLoaded overwrites it with that
		/// instance's root.
		/// </summary>
		private static Transform mTran;
		private MAndPManager mgr;
		private GameObject closeLast;
		private GameObject panel;
		private GameObject searchingPanel;
		private UILabel energyLabel;
		private GameObject energyDesc;
		private UILabel energyDescTitle;
		private UILabel energyDescText;
		private GameObject robBtn;
		private GameObject changeBtn;
		private GameObject backBtn;

		private UILabel playerName;
		private UILabel territoryName;
		private UIGrid itemGrid;
		private GameObject itemTmp;
		private UILabel exploitCountDown;
		private UILabel countDownLabel;

		private UISprite costIcon;
		private UILabel costLabel;

		private PetTerritoryPanel ptp;
		private UITexture bgTex;
		private string bgTexPath = "Textures/UI/PetSign_Bg";

		private Transform point;
		private Transform searchIcon;
		/// <summary>
		/// Orbit state for the searching icon. r is the world distance from the icon to point,
		/// measured once at load; w is the current angle in radians and speed its growth per
		/// second.
		/// </summary>
		private float r;
		private float w;
		private float speed;
		private float x;
		private float y;

		private PelroTo.EntitySkin m_SkinUi = null;
		private Transform m_Model;
		private VFXBase vfx;

		/// <summary>
		/// The last find-territory reply. It is null before UpdateSerchPanel runs and after Back;
		/// ClickRob and ClickChange read it.
		/// </summary>
		private Network.Messages.GS2U_FindTerritory_Ack robInfo;

		/// <summary>
		/// Finds child objects by fixed paths and wires the click handlers. Which view is visible
		/// comes from showSearching, which Open may already have set before the resources finished
		/// loading.
		/// </summary>
		protected override void OnUIResLoaded()
		{
			secondStr = Locale.TextManager.GetText_S( TextDef.B_4 );
			mgr = Singleton<MAndPManager>.Instance;
			mTran = rootTransform;
			bgTex = mTran.Find("panel/territory/bgTex").GetComponent<UITexture>();
			InitBgPic();

			searchingPanel = mTran.Find("searchingPanel").gameObject;
			m_Model = mTran.FindChild("model");
			panel = mTran.Find("panel").gameObject;
			searchingPanel.SetActive(showSearching);
			panel.SetActive(!showSearching);
			energyLabel = mTran.Find("panel/energyCount/value").GetComponent<UILabel>();
			energyDesc = mTran.Find("panel/Desc").gameObject;
			
			UIEventListener.Get(energyDesc).onClick = ClickEnergyDesc;
			UIEventListener.Get(mTran.Find("panel/energyCount/bg").gameObject).onClick = ClickEnergy;
			energyDescTitle = energyDesc.transform.Find("Title").GetComponent<UILabel>();
			energyDescText = energyDesc.transform.Find("Text").GetComponent<UILabel>();
			energyDescTitle.text = Locale.TextManager.GetText_S( TextDef.pet_territory_title_movepower );
			energyDescText.text = Locale.TextManager.GetText_S( TextDef.pet_territory_text_movepower );
			robBtn = mTran.Find("panel/btns/robBtn").gameObject;
			UIEventListener.Get(robBtn).onClick = ClickRob;
			changeBtn = mTran.Find("panel/btns/changeBtn").gameObject;
			UIEventListener.Get(changeBtn).onClick = ClickChange;
			backBtn = mTran.Find("panel/btns/backBtn").gameObject;
			UIEventListener.Get(backBtn).onClick = Back;

			playerName = mTran.Find("panel/territory/name/nameLabel").GetComponent<UILabel>();
			territoryName = mTran.Find("panel/territory/name/value").GetComponent<UILabel>();
			itemGrid = mTran.Find("panel/territory/items/grid").GetComponent<UIGrid>();
			// The reward slot template is borrowed from the parent territory panel; if that panel
			// is not open, itemTmp stays null.
			ptp = Common.UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
			if(ptp)
			{
				itemTmp = ptp.GetItemTmp;
			}
			exploitCountDown = mTran.Find("panel/territory/exploitCountDown/value").GetComponent<UILabel>();
			countDownLabel = mTran.Find("panel/countDown").GetComponent<UILabel>();
			costIcon = mTran.Find("panel/btns/changeBtn/cost/icon").GetComponent<UISprite>();
			costLabel = mTran.Find("panel/btns/changeBtn/cost/value").GetComponent<UILabel>();
			point = mTran.Find("searchingPanel/TopPanel/point");
			searchIcon = mTran.Find("searchingPanel/TopPanel/icon");

			// The orbit radius comes from the positions the prefab gives the icon and point, and
			// 0.3 radians is the starting angle.
			r = Vector3.Distance(searchIcon.position, point.position);
			w = 0.3f;
			speed = 3f;

			// OnUIResLoaded starts one search with the id given to the first Open, and Open starts
			// another with its id once searchingPanel exists, so each call to Open queues its own
			// delayed request.
			DelayRequest(searchId);

			// Asks the manager for the vigor value; UpdateEnergy is the method that writes such a
			// value into energyLabel.
			mgr.RequestTerritoryVigor();

			InitModel();
		}

		private void InitBgPic()
		{
			// The callback may run after this panel is destroyed, and Unity's overloaded null
			// check on this detects that. In that case the texture is unloaded; otherwise it is
			// tracked in m_dynaUsedTextures even when bgTex is missing.
			TextureLoader.AsyncLoadTexture(bgTexPath, retObject =>
			{
				Texture2D texture2D = retObject as Texture2D;
				if (this != null)
				{
					if (bgTex != null)
					{
						if(texture2D != null)
                            bgTex.mainTexture = texture2D;
					}

					m_dynaUsedTextures.Add(texture2D);
				}
                else
				{
					TextureLoader.UnloadTexture(ref texture2D);
				}
			});
		}

		public override void	OnUpdate()
		{
			// The angle grows by speed * deltaTime, so at 3 radians per second one full turn of
			// the search icon takes about 2.1 seconds; x and y are world positions on a circle of
			// radius r around point.
			w += speed * Time.deltaTime;
			x = point.position.x + Mathf.Cos(w) * r;
			y = point.position.y + Mathf.Sin(w) * r;
			searchIcon.position = new Vector3(x, y, searchIcon.position.z);
		}

		/// <summary>
		/// Hides closeObj so that Back can show it again. With the defaults the searching view is
		/// shown and the search uses id 0.
		/// </summary>
		public void Open(GameObject closeObj, bool isShowSearching = true, ulong id = 0)
		{
			closeLast = closeObj;
			closeLast.SetActive(false);
			gameObject.SetActive(true);
			showSearching = isShowSearching;
			searchId = id;
			if(searchingPanel != null)
			{
				searchingPanel.SetActive(showSearching);
				// Only reached after the resources have loaded; on the first Open the request is
				// made by OnUIResLoaded with the id passed here.
				DelayRequest(id);
			}
			if(panel != null)
			{
				panel.SetActive(!showSearching);
			}
		}

		private void ClickEnergy(GameObject go)
		{
			energyDesc.SetActive(true);
		}

		private void ClickEnergyDesc(GameObject go)
		{
			energyDesc.SetActive(false);
		}

		public void Back(GameObject obj = null)
		{
			// Stopping the countdown first keeps a pending tick from calling Back again once the
			// panel is hidden.
			CancelInvoke("CountDown");
			exploitTime = 0;
			searchTime = 0;
			robInfo = null;
			// Resets the views to the searching state so the next Open starts from it.
			searchingPanel.SetActive(true);
			panel.SetActive(false);
			closeLast.SetActive(true);
			gameObject.SetActive(false);
			PetTerritoryPanel ptp = Common.UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
			if(ptp)
			{
				// Each sub-panel of the parent is sent back only when its component exists and the
				// matching object is active.
				if(ptp.TerritoryRobPanel != null && ptp.RobPanel.activeSelf)
				{
					ptp.TerritoryRobPanel.Back2();
				}
				if (ptp.EditPetPanel != null && ptp.EditePet.activeSelf)
				{
					ptp.EditPetPanel.Back2();
				}
				ptp.updateModel();
			}
		}

		/// <summary>
		/// The rob panel component is added to RobPanel on the first click. Later clicks reuse it,
		/// calling Open and then Init with the model object and the current robInfo.
		/// </summary>
		private void ClickRob(GameObject obj)
		{
			PetTerritoryPanel ptp = Common.UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
			if(ptp != null)
			{
				if(ptp.TerritoryRobPanel == null)
				{
					ptp.TerritoryRobPanel = Common.UnityUtils.RequireComponent<PetTerritoryRobPanel>(ptp.RobPanel);
					ptp.TerritoryRobPanel.Open(m_Model.gameObject, robInfo);
				}
				else
				{
					ptp.TerritoryRobPanel.Open(m_Model.gameObject, robInfo);
					ptp.TerritoryRobPanel.Init();
				}
			}
		}

		private void ClickChange(GameObject obj)
		{
			Database.Cfgpet_territory_search cfg = null;
			// The price comes from the config row for the search count plus one; for example,
			// m_count 2 reads row 3. Affordability is checked here, before the dialog opens, so
			// pressing OK acts on the balance at the time of this click.
			bool isEnough = CostIsEnough(robInfo.m_count, ref cfg);
			if(cfg != null)
			{
				int coinType = cfg.coinUseType;
				int serchCount = (int)cfg.coinUseCount;
				// A configured count of zero searches at once, without a confirmation dialog.
				if(serchCount == 0)
				{
					RequestSearch();
					return;
				}
				string coinName = "";
				// Type 100 is named as gold, and types 103 and 105 as diamond; any other type
				// leaves the coin name empty in the messages.
				if (coinType == 100)
				{
					coinName = Locale.TextManager.GetText_S( TextDef.role_gold );
				}
				else if (coinType == 103 || coinType == 105)
				{
					coinName = Locale.TextManager.GetText_S( TextDef.role_diamond );
				}
				ButtonInformation okButton = new ButtonInformation();
				ButtonInformation cancelButton = new ButtonInformation();
				okButton.buttonName = Locale.TextManager.GetText_S( TextDef.C_4 );
				okButton.buttonFunc = () => 
				{
					if(!isEnough)
					{
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S( TextDef.notEnough ), coinName));
					}
					else
					{
						RequestSearch();
					}
				};
				cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(Locale.TextManager.GetText_S( TextDef.pet_territory_text_search ), serchCount + coinName), okButton, cancelButton);
			}
		}

		/// <summary>
		/// Switches back to the searching view and stops CountDown so it cannot call Back while the
		/// new request is pending; the request uses id 0.
		/// </summary>
		private void RequestSearch()
		{
			panel.SetActive(false);
			searchingPanel.SetActive(true);
			CancelInvoke("CountDown");
			DelayRequest(0);
		}

		public void UpdateSerchPanel(Network.Messages.GS2U_FindTerritory_Ack msg)
		{
			// The result view is shown even when msg is null, in which case nothing else is
			// updated.
			panel.SetActive(true);
			searchingPanel.SetActive(false);
			robInfo = msg;
			if (robInfo == null)
				return;
			// Both timers are unsigned, so an end time already in the past is taken as zero.
			exploitTime = robInfo.m_info.m_timeEnd > (uint)GameTime.GetCurTime ? robInfo.m_info.m_timeEnd - (uint)GameTime.GetCurTime : 0;
			searchTime = robInfo.m_info.m_timeSearch > (uint)GameTime.GetCurTime ? robInfo.m_info.m_timeSearch - (uint)GameTime.GetCurTime : 0;
			// The guard keeps a second reply from starting a second repeating tick that would
			// count twice as fast.
			if (!IsInvoking("CountDown"))
				InvokeRepeating("CountDown", 0, 1.0f);
			
			playerName.text = robInfo.m_roleName;
			territoryName.text = robInfo.m_roleName + " 领地" + robInfo.m_info.m_territoryID;
			UpdateCost(robInfo.m_count);
			UpdateItem(robInfo.m_info);
		}

		private void DelayRequest(ulong id)
		{
			StartCoroutine(DelayRequestSearch(id));
		}

		/// <summary>
		/// The 5 second wait runs on this component, so deactivating the panel's GameObject, as
		/// Back does, stops a request that has not yet been sent.
		/// </summary>
		private IEnumerator DelayRequestSearch(ulong id)
		{
			yield return new WaitForSeconds(5f);
            mgr.RequestFindTerritory(id);
		}

		/// <summary>
		/// Uses the same row rule as CostIsEnough: row count + 1, falling back to the last row. For
		/// example, count 0 shows row 1, and a count beyond the table shows the final row.
		/// </summary>
		private void UpdateCost(uint serchCount)
		{
			Cfgpet_territory_search costCfg = Cfgpet_territory_search.Get((int)(serchCount + 1));
			if(costCfg == null)
			{
				costCfg = Cfgpet_territory_search.Get(Cfgpet_territory_search.rowCount);
			}
			if(costCfg == null)
			{
				return;
			}
			costIcon.spriteName = PetTerritoryPanel.GetCoinIcon(costCfg.coinUseType);
			costLabel.text = costCfg.coinUseCount.ToString();
		}

		/// <summary>
		/// Item ids come from the first value of each reward entry of the config row, and the
		/// counts from the two reward count fields. Slots are grid children named "0" and "1",
		/// reused if present or cloned from itemTmp.
		/// </summary>
		private void UpdateItem(Network.Messages.TerritoryInfo m_info)
		{
			if(m_info == null)
			{
				return;
			}
			Database.Cfgpet_territory_reward configData = Database.Cfgpet_territory_reward.Get((int)m_info.m_cfgReward);
			int[] itemId = new int[configData.reward.Length];
			uint[] itemNum = { m_info.m_rewardCount1, m_info.m_rewardCount2 };
			for (int i = 0; i < itemId.Length; i++)
			{
				itemId[i] = configData.reward[i][0];
			}
			Transform tran = null;
			Goods.ItemInfo itemInfo = null;
			Database.Cfgitem cfgItem = null;
			for (int i = 0; i < itemNum.Length; i++)
			{
				itemInfo = new Goods.ItemInfo();
				itemInfo.m_id = (uint)itemId[i];
				tran = itemGrid.transform.Find(i.ToString());
				if(tran == null)
				{
					tran = NGUITools.AddChild(itemGrid.gameObject, itemTmp).transform;
					tran.name = i.ToString();
					
				}
				tran.gameObject.SetActive(true);
				cfgItem = Database.Cfgitem.Get((int)itemInfo.m_id);
				UISprite icon = tran.Find("Icon").GetComponent<UISprite>();
				UIResourPath.SetAllIcon(ResourceType.Item, icon, cfgItem.iconPath.ToString());
				UIResourPath.SetQualityBgGrid(tran.Find("QualityBg").GetComponent<UISprite>(), cfgItem.quality);
				tran.Find("Num").GetComponent<UILabel>().text = itemNum[i].ToString();
				// Stores the item info on the slot so that ClickItem can read it back to open the
				// tips panel.
				UICustomDataHolder.Get(tran.gameObject).data = itemInfo;
				UIEventListener.Get(tran.gameObject).onClick = ClickItem;
			}
			itemGrid.repositionNow = true;
		}

		private void ClickItem(GameObject obj)
		{
			Goods.GoodsInfoBase goodsInfo = UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;

			if (goodsInfo != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)goodsInfo.m_id, obj);
            }
		}

		/// <summary>
		/// Sets cfg even when it returns false, so callers can still read the price. Type 103
		/// compares against diamonds plus bound diamonds, 105 against diamonds only and 100 against
		/// gold; any other type leaves the balance at 0.
		/// </summary>
		public static bool CostIsEnough(uint serchCount, ref Database.Cfgpet_territory_search cfg)
		{
			Cfgpet_territory_search costCfg = Cfgpet_territory_search.Get((int)(serchCount + 1)); 
			if(costCfg == null)
			{
				costCfg = Cfgpet_territory_search.Get(Cfgpet_territory_search.rowCount);
			}
			cfg = costCfg;
			if(costCfg == null)
			{
				return false;
			}
			int curCoin = 0;
			if(costCfg.coinUseType == 100)
			{
				curCoin = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
			}
			else if(costCfg.coinUseType == 103)
			{
				curCoin = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) + 
					PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
			}
			else if (costCfg.coinUseType == 105)
			{
				curCoin = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
			}
			return costCfg.coinUseCount <= curCoin;
		}

		/// <summary>
		/// Each label shows the value before it is decremented. For example, a searchTime of 3
		/// displays 3, 2 and 1 on successive ticks, and the fourth tick calls Back. The
		/// greater-than-zero checks keep the unsigned timers from wrapping.
		/// </summary>
		private void CountDown()
		{
			if (exploitTime > 0)
			{
				exploitCountDown.text = PetTerritoryPanel.TransTimeFormat(exploitTime);
				exploitTime--;
			}
			if (searchTime > 0)
			{
				countDownLabel.text = searchTime + secondStr;
				searchTime--;
			}
			else
				Back(null);
		}

		public void UpdateEnergy(uint energyCount)
		{
			// Shows the value as count over maximum, with the maximum taken from the first entry
			// of the petTerritory_vigorMax setting; for example, 5 with a maximum of 10 reads
			// "5/10".
			energyLabel.text = energyCount + "/" + Database.Cfgglobalsetup.GetIntArray("petTerritory_vigorMax")[0];
		}

		private uint exploitTime;
		private uint searchTime;

		/// <summary>
		/// Set by Open and read by OnUIResLoaded, which lets a call to Open made before loading
		/// finishes still choose the view and the search id.
		/// </summary>
		private bool showSearching = false;
		private ulong searchId = 0;

		/// <summary>
		/// Any previous skin is unloaded before a new one is created on the UIRole layer, and the
		/// UI role camera is opened so that layer is drawn.
		/// </summary>
		private void InitModel()
		{
			if (m_SkinUi != null)
			{
				PelroTo.EntitySkinManager.Instance.UnLoad(m_SkinUi);
				m_SkinUi = null;
			}

			m_SkinUi = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(0, PelroTo.LayerUtils.UIRole, false);

			Common.UIManager.Instance.OpenCamera(Common.CameraType.UI_Role);

			m_SkinUi.SetSkinPath(PelroTo.SkinComponentsType.Body, m_modelPath);

			if (m_SkinUi != null && m_SkinUi.root != null)
			{
				m_Model.localScale = m_ModelScale * Vector3.one;
				m_Model.localRotation = Quaternion.Euler(0, 0, 0);
				m_SkinUi.root.parent = m_Model;
				Common.UnityUtils.Reset(m_SkinUi.root);

				// If the panel has closed by the time the effect arrives, the effect is unloaded
				// at once. Otherwise it replaces any earlier effect and is moved onto the UIRole
				// layer so the same camera renders it above the model.
				Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_91", false, delegate(VFXffect _vfx, object[] arrObj) 
				{
					if (_vfx == null)
					{
						return;
					}

					if (this.hasClosed)
                    {
						Singleton<VFXManager>.Instance.Unload(_vfx);
						return;
					}

					if (vfx != null)
					{
						Singleton<VFXManager>.Instance.Unload(vfx);
					}

					vfx = _vfx;
					vfx.transform.parent = m_Model;
					Common.UnityUtils.SetLayerRecursively(vfx.transform, PelroTo.LayerUtils.UIRole, true);
					_vfx.transform.localPosition = new Vector3(0, 3.5f, 0);
					_vfx.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				}, m_Model);
			}
		}

		/// <summary>
		/// Stops the countdown and unloads the search effect when the panel is destroyed.
		/// </summary>
		protected override void OnPreDestroy()
		{
			CancelInvoke("CountDown");

			if (vfx != null)
			{
				Singleton<VFXManager>.Instance.Unload(vfx);
			}

			vfx = null;
		}
	}
}
