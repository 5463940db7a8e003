/*
 * Shows one pet's upgrade state (star material, rebirth material, star bar, attribute rows) and
 * sends star-up, rebirth and switch requests for it. Awake caches child nodes, keeps authored
 * label texts as templates, wires the click handlers and subscribes UpdateItem to single-goods
 * updates. OnUpdatePet stores the pet in m_data and runs InitPet, which fills both material slots
 * through GetStuffIDAndNumber, then the attribute list, then the button states. Each goods update
 * reruns InitPet on the same m_data, so bag counts and the rebirth red point follow the bag. The
 * click handlers read the m_stuff* fields left by the last InitPet, so that pass must have run for
 * the current pet.
 */
using UnityEngine;
using Common;
using Database;
using Locale;
using Network;
using Network.Messages;
using Goods;
using UICommon;
using PelroTo;
using Object = UnityEngine.Object;

namespace MountAndPet
{
	public class MAndPAttributePanel : MonoBehaviour
	{
        /// <summary>
        /// Authored text of the BattleValue label, kept in Awake and used as the format string for
        /// the battle value in UpdateAttributeList.
        /// </summary>
        private string m_battleString = string.Empty;
        private string m_rebornStr = string.Empty;
        /// <summary>
        /// Authored caption of the update button; restored whenever the current star row is not a
        /// breakthrough stage.
        /// </summary>
        private string m_updateStr = string.Empty;

		/// <summary>
		/// Sound ids passed to EventSound.play: failure, request sent, and the breakthrough confirm
		/// prompt.
		/// </summary>
		private const int SOUND_FAIL = 14;
		private const int SOUND_ITEM_DROP = 31;
		private const int SOUND_UP = 5;

		UILabel m_name;
		UILabel m_battleValue;
		UILabel m_reborn;//转生
		Transform m_list;
		Transform m_node;

		/// <summary>
		/// Y of the template row; row n is placed at this value minus n row heights.
		/// </summary>
		float m_firstNodeY = 0f;


		UILabel m_stuffValue;
		UISprite m_stuffIcon;
		UILabel m_stuffValue_0;
		UISprite m_stuffIcon_0;
		/// <summary>
		/// Star-up material: count held in the bag, count required and item id, all reset and
		/// refilled by DisplayStuffUI.
		/// </summary>
		int m_stuffNumberAll;
		int m_stuffNumber;
		int m_stuffID;

		/// <summary>
		/// Rebirth material counterparts, reset and refilled by DisplayNeedMaterial.
		/// </summary>
		int m_stuffNumberAll_0;
		int m_stuffNumber_0;
		int m_stuffID_0;

		Transform m_buttonReborn;
		UILabel m_buttonRebornLabel;
		Transform m_buttonChange;
		Transform m_buttonUpdate;
		Transform m_starBar;
		Transform m_buttonRename;
		Transform m_ButtonName1;
		UILabel m_buttonUpdateLabel;
		
		UILabel m_txtPetUp;

		int m_maxreborn;

		/// <summary>
		/// The material slots are filled first because the button handlers later compare the held
		/// and required counts they store; info is dereferenced throughout, so it must not be null.
		/// </summary>
		private void InitPet(MAPNode info)
		{

			DisplayStuffUI(info);

			DisplayNeedMaterial(info);

			MAndPInfoPanel.SetStartUpInfo(info == null ? 0 : info.Star, m_starBar);

			UpdateAttributeList(info);

			// Star-up is allowed only for an owned pet below MaxStarLevel that is not special; the
			// collider is disabled with the gray tint, so OnButtonUpdate cannot be reached
			// otherwise.
			bool isLight = info.IsLight && (info.Star < Singleton<MAndPManager>.Instance.MaxStarLevel) && !info.IsSpecial;
			m_buttonUpdate.GetComponent<UISprite>().color = isLight ? Color.white : Color.gray;
			m_buttonUpdate.GetComponent<BoxCollider>().enabled = isLight;
		
			// Rebirth checks ownership and MaxRebornLevel only; IsSpecial plays no part here.
			bool canReborn = info.IsLight && (info.reBorn < Singleton<MAndPManager>.Instance.MaxRebornLevel);
			m_buttonReborn.GetComponent<UISprite>().color = canReborn ? Color.white : Color.gray;
			m_buttonReborn.GetComponent<BoxCollider>().enabled = canReborn;

			// The battle label gets its text in UpdateAttributeList but is hidden here after every
			// refresh.
			m_battleValue.gameObject.SetActive(false);

			m_txtPetUp.text = ((info.IsLight) ? TextManager.GetText_S(TextDef.pet_add_notice_own) : TextManager.GetText_S(TextDef.pet_add_notice_unown));

		}

		public void OnUpdatePet(MAPNode info)
		{
			// Kept so that UpdateItem and the click handlers can act on the last pet shown.
			m_data = info;
			InitPet(info);
		}

		MAPNode m_data;

		void Awake()
		{
            // The texture callback can arrive after the panel is destroyed; the Unity null check
            // on this then unloads the texture instead of assigning it.
            TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_0", delegate( UnityEngine.Object retObject )
            {
				Texture2D texture = retObject as Texture2D;
				if (texture != null)
                {
                    if (this != null && transform != null)
                    {
			            Transform bntpre = transform.FindChild("bntpre");
			            if (bntpre != null)
			            {
				            UITexture utexture = bntpre.GetComponent<UITexture>();
				            if( utexture != null )
					            utexture.mainTexture = texture;
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            }, LoadPriority.Normal );

			m_list = transform.Find("List");
			// Child "0" is the template row; UpdateAttributeList reuses it as row 0 and clones it
			// for later rows, named by index.
			m_node = transform.Find("List/0");
			m_firstNodeY = m_node.localPosition.y;

			m_buttonRename = transform.Find("Up/ButtonName");
			m_ButtonName1 = transform.Find("Up/ButtonName1");
			m_name = transform.Find("Up/ButtonName/Name").GetComponent<UILabel>();
			m_reborn = transform.Find("Up/reborn").GetComponent<UILabel>();
			m_battleValue = transform.Find("Up/BattleValue").GetComponent<UILabel>();

			m_battleString = m_battleValue.text;

			m_stuffValue = transform.Find("Up/Stuff/Value").GetComponent<UILabel>();
			m_stuffIcon = transform.Find("Up/Stuff/Icon").GetComponent<UISprite>();

			m_stuffValue_0 = transform.Find("Up/Stuff_0/Value").GetComponent<UILabel>();
			m_stuffIcon_0 = transform.Find("Up/Stuff_0/Icon").GetComponent<UISprite>();

			m_txtPetUp = transform.Find("Up/text").GetComponent<UILabel>();

			m_buttonUpdate = transform.Find("Up/ButtonUpdate");
			m_buttonChange = transform.Find("Up/ButtonChange");

			m_starBar = transform.Find("Up/Star");
			m_buttonUpdateLabel = m_buttonUpdate.Find("Name").GetComponent<UILabel>();
			m_updateStr = m_buttonUpdateLabel.text;

			m_buttonReborn = transform.Find("Up/ButtonReborn");
			m_buttonRebornLabel = m_buttonReborn.Find("Name").GetComponent<UILabel>();
			m_rebornStr = m_buttonRebornLabel.text;
			// Star bar starts empty until the first OnUpdatePet.
			MAndPInfoPanel.SetStartUpInfo(0, m_starBar);

			UIEventListener.Get(m_buttonUpdate.gameObject).onClick += OnButtonUpdate;
			UIEventListener.Get(m_buttonChange.gameObject).onClick += OnButtonChange;

			stuffStar = transform.Find("Up/Stuff").gameObject;
			UIEventListener.Get(stuffStar).onClick += OnButtonStuff;

            stuffReborn = transform.Find("Up/Stuff_0").gameObject;
			UIEventListener.Get(stuffReborn).onClick += OnButtonStuff_0;
			UIEventListener.Get(m_ButtonName1.gameObject).onClick += OnButtonRename;
			// These two use plain assignment, so they replace any handler already on the button
			// instead of adding to it.
			UIEventListener.Get(transform.Find("Up/ButtonAdd").gameObject).onClick = btnAddHandler;
            UIEventListener.Get(transform.Find("Up/ButtonAdd_0").gameObject).onClick = btnAddMaterialHandler;
			UIEventListener.Get(m_buttonReborn.gameObject).onClick += OnButtonReborn;
			m_maxreborn = Cfgglobalsetup.GetInt("maxreborn");
			maxRebornTip = transform.Find("Up/maxRebornTip").gameObject;
			maxStarTip = transform.Find("Up/maxStarTip").gameObject;

			// Removed again in OnDestroy.
			Game.Sig.goods.slot_GoodsUpdateOne += UpdateItem;
		}

		/// <summary>
		/// The bag arguments are ignored; any single-item change redraws the whole pet, and nothing
		/// happens before OnUpdatePet has set m_data.
		/// </summary>
		void UpdateItem (byte bagType = 0, byte sortId = 0)
		{
			if (m_data == null)
			{
				return;
			}
            InitPet(m_data);
		}
		
		/// <summary>
		/// The material slot and button share visibility, and the max tip takes the opposite state.
		/// </summary>
		void ShowOrHideReborn(bool isShow)
		{
			stuffReborn.SetActive(isShow);
			m_buttonReborn.gameObject.SetActive(isShow);
			maxRebornTip.SetActive(!isShow);
		}
		
		void ShowOrHideStar(bool isShow)
		{
			stuffStar.SetActive(isShow);
			m_buttonUpdate.gameObject.SetActive(isShow);
			maxStarTip.SetActive(!isShow);
		}

		GameObject stuffReborn;
		GameObject stuffStar;
		GameObject maxRebornTip;
		GameObject maxStarTip;

		/// <summary>
		/// 更新红点
		/// </summary>
		/// <param name="type">更新的红点类型</param>
		private void UpdateRedPoint(RedPointType type)
		{
			switch (type)
			{
				case RedPointType.PetRebron:
					{
						UISprite sprite = m_buttonReborn.GetComponent<UISprite>();
						if (sprite != null)
						{
							if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.PetRebron))
							{
								Singleton<RedPointManager>.Instance.AddRedPoint(sprite, 100);
							}
							else
							{
								Singleton<RedPointManager>.Instance.DeletRedPoint(sprite);
							}
						}
					}
					break;
				default:
					break;
			}
		}

		void OnDestroy()
		{
			// Stops at index 1 so the template row at index 0 is left in place.
			for (int i = m_list.childCount - 1; i > 0; --i)
			{
				Destroy(m_list.GetChild(i).gameObject);
			}

			if (Singleton<RedPointManager>.Instance != null)
			{
				// Unregistered only while the red point manager still exists.
				Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.PetRebron);
			}
			Game.Sig.goods.slot_GoodsUpdateOne -= UpdateItem;
		}
		
		void Start()
        {
            
        }

		void OnEnable()
		{
		}

		private void btnAddHandler(GameObject go)
		{
			// Opens the item jump panel for the current star material; m_stuffID is whatever the
			// last DisplayStuffUI resolved.
			ItemJumpPanel.ItemJump(m_stuffID, Common.UIPanelName.RidePetInfoPanel);
        }

        private void btnAddMaterialHandler(GameObject go)
        {
            ItemJumpPanel.ItemJump(m_stuffID_0, Common.UIPanelName.RidePetInfoPanel);
        }

        private void OnButtonRename(GameObject go)
        {
            if (Singleton<MAndPManager>.Instance.CurBattleInfo != null)
				MAndPReNamePanel.Open(Singleton<MAndPManager>.Instance.CurBattleInfo);
		}


		private void OnButtonStuff(GameObject go)
		{
			Singleton<BaseTips>.Instance.TipsPanelShow(m_stuffID, go, true, null, null, null, true);
		}

		private void OnButtonStuff_0(GameObject go)
		{
			Singleton<BaseTips>.Instance.TipsPanelShow(m_stuffID_0, go, true, null, null, null, true);
		}

		private void OnButtonReborn(GameObject go)
		{
			// Shares the PetLevelUp cooldown of 1.5 seconds with OnButtonUpdate, so a click on
			// either button blocks both until it expires.
			if (!OperateCD.OpCdHandle(OperateID.PetLevelUp, true, 1.5f))
			{
				return;
			}

			// Sounds play only when the clicked button carries a UIButtonDefine.
			UIButtonDefine defin = go.GetComponent<UIButtonDefine>();
			bool soundFlag = false;
			if (defin != null)
			{
				soundFlag = true;
			}
			if (m_data != null)
			{
				Cfgpet ptable = Cfgpet.Get(m_data.ID);
				Cfgpetreborn ptable0 = null;

				if (ptable != null)
				{
					// The level requirement comes from the next rebirth row; e.g. reBorn 2 reads
					// row 3, and with limit_reborn 60 a level 55 pet gets the fail sound, the
					// level prompt, and no request.
					ptable0 = Singleton<MAndPManager>.Instance.GetCfgPetReborn(ptable.EnhCost, m_data.reBorn + 1);
				}

				if (ptable0 != null)
				{
					if (ptable0.limit_reborn > m_data.level)
					{
						if (soundFlag)
						{
							EventSound.play(SOUND_FAIL);
						}

						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.pet_level_limit1),ptable0.limit_reborn), null, null, 0, MsgPriority.Low, true, true);
						return;
					}
				}

				// Compares against the material DisplayNeedMaterial resolved, which may already be
				// the replacement item.
				if (m_stuffNumberAll_0 >= m_stuffNumber_0)
				{
					// When the manager reports this material as a replace item for the pet, the
					// request waits for a confirm dialog naming it; otherwise it is sent at once.
					bool isReplaceItem = Singleton<MAndPManager>.Instance.IsReplaceItem(m_data, m_stuffID_0);
					if(isReplaceItem)
					{
                        ButtonInformation okButton = new ButtonInformation();
                        okButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        okButton.buttonFunc = () => 
						{ 
							U2GS_RawPet message = new U2GS_RawPet();
								message.m_petID = m_data.ID;
								Networker.Instance.SendMessage(message);
								if (soundFlag)
								{
									EventSound.play(SOUND_ITEM_DROP);
								}
						};

                        ButtonInformation cannleButton = new ButtonInformation();
                        cannleButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                        cannleButton.buttonFunc = null;

					    Cfgitem item = Cfgitem.Get(m_stuffID_0);
					    string itemName = "";
					    if(item != null)
					    {
					        itemName = item.name;
					    }
                        string text = string.Format(TextManager.GetText_S(TextDef.pet_reborntext),itemName);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, okButton, cannleButton, 0, MsgPriority.Low, true, true);


                        
					}
					else
					{
						U2GS_RawPet message = new U2GS_RawPet();
                        message.m_petID = m_data.ID;
                        Networker.Instance.SendMessage(message);
                        if (soundFlag)
                        {
                            EventSound.play(SOUND_ITEM_DROP);
                        }
					}
					// 转生成功特效预载
					Singleton<VFXManager>.Instance.PreloadPrefab("ui/vfx_25_65", true); // 这个路径只有一个，不用查ID
				}
				else
				{
					if (soundFlag)
					{
						EventSound.play(SOUND_FAIL);
					}
					// Not enough material: fail sound and the jump panel for the rebirth item.
					ItemJumpPanel.ItemJump(m_stuffID_0, Common.UIPanelName.RidePetInfoPanel);
				}
			}
		}

		/// <summary>
		/// Reads two rows of the pet's group: Star+1 for the level gate (limit_star) and Star for
		/// the cost and the star_up flag. E.g. at Star 4, row 5 gates the level and row 4 decides
		/// whether this is a breakthrough.
		/// </summary>
		private void OnButtonUpdate(GameObject go)
		{
			if (!OperateCD.OpCdHandle(OperateID.PetLevelUp, true, 1.5f))
			{
				return;
			}

			bool soundFlag = false;
			UIButtonDefine defin = go.GetComponent<UIButtonDefine>();
			if (defin != null)
			{
				soundFlag = true;
			}

			if (m_data != null)
			{
				Cfgpet ptable = Cfgpet.Get(m_data.ID);
				Cfgpetreborn ptable0 = null;
				Cfgpetreborn ptable2 = null;

				if (ptable != null)
				{
					ptable2 = Singleton<MAndPManager>.Instance.GetCfgPetReborn(ptable.EnhCost, m_data.Star + 1);
					ptable0 = Singleton<MAndPManager>.Instance.GetCfgPetReborn(ptable.EnhCost, m_data.Star);
				}
				if (ptable2 != null)
				{
					if (ptable2.limit_star > m_data.level)
					{
						if (soundFlag)
						{
							EventSound.play(SOUND_FAIL);
						}

						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.pet_level_limit1),ptable2.limit_star), null, null, 0, MsgPriority.Low, true, true);
						return;
					}
				}

				if (ptable0 != null)
				{

					// Checks only the first item_star entry, the one DisplayStuffUI shows;
					// ComfirmStarUp checks every entry later.
					if (m_stuffNumberAll >= m_stuffNumber)
					{
						if (ptable0.star_up == 1)
						{
							ButtonInformation okButton = new ButtonInformation();
							okButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
							okButton.buttonFunc = ComfirmStarUp;
							
							ButtonInformation cannleButton = new ButtonInformation();
							cannleButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
							cannleButton.buttonFunc = null;

							string item = string.Empty;
							
	                        for (int _idx = 0; ptable0.item_star != null &&  _idx < ptable0.item_star.Length; ++_idx) 
	                        {
	                            int[] _item = ptable0.item_star[_idx];
								if (_item != null && _item.Length >= 2)
								{
									Cfgitem _ptable = Cfgitem.GetFromDict(_item[0]);
							    	if (_ptable != null) 
									{
										// Appends each entry as " nameXcount", e.g. two entries
										// give " A X3 B X5" with a leading space; entries with no
										// item row are left out.
										item = string.Format("{0} {1}X{2}", item, _ptable.name, _item[1]);
							    	}
								} 
	                        }

							string text = string.Format(TextManager.GetText_S(TextDef.petBreakConfirm), item);
							Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, okButton, cannleButton, 0, MsgPriority.Low, true, true);
							if (soundFlag)
							{
								// This sound plays when the dialog opens, before the player
								// confirms.
								EventSound.play(SOUND_UP);
							}
						}
						else
						{
							// Ordinary star steps skip the dialog and send the request directly.
							U2GS_UpStartPet message = new U2GS_UpStartPet();
							message.m_petID = m_data.ID;
							Networker.Instance.SendMessage(message);
							if (soundFlag)
							{
								EventSound.play(SOUND_ITEM_DROP);
							}
						}
					}
					else
					{
						if (soundFlag)
						{
							EventSound.play(SOUND_FAIL);
						}
						ItemJumpPanel.ItemJump(m_stuffID, Common.UIPanelName.RidePetInfoPanel);
					}
				}

			}
		}
		
		/// <summary>
		/// OK callback of the breakthrough dialog; it re-reads m_data and the config at confirm
		/// time and checks every item_star entry against the bag. The first shortfall plays the
		/// fail sound, opens the jump panel for that item and sends nothing.
		/// </summary>
		void ComfirmStarUp()
		{
			if (m_data != null)
            {
				bool soundFlag = false;
				// With no clicked object, the sound flag comes from the update button itself.
				if (m_buttonUpdate.GetComponent<UIButtonDefine>() != null)
				{
					soundFlag = true;
				}
				
				Cfgpet ptable = Cfgpet.Get(m_data.ID);
				Cfgpetreborn ptable0 = null;
				if (ptable != null)
				{
					ptable0 = Singleton<MAndPManager>.Instance.GetCfgPetReborn(ptable.EnhCost, m_data.Star);
				}
				
				if (ptable0 != null)
				{
					for (int _idx = 0; ptable0.item_star != null &&  _idx < ptable0.item_star.Length; ++_idx) 
                    {
                        int[] _item = ptable0.item_star[_idx];
						if (_item != null && _item.Length >= 2)
						{
							int itemId = _item[0];
							int itemNumber = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);
							if (itemNumber < _item[1])
							{
								if (soundFlag)
								{
									EventSound.play(SOUND_FAIL);
								}
								
								// 表示材料不足
								ItemJumpPanel.ItemJump(itemId, Common.UIPanelName.RidePetInfoPanel);
								return;
							}
						} 
                    }
					
					U2GS_UpStartPet message = new U2GS_UpStartPet();
					message.m_petID = m_data.ID;
					Networker.Instance.SendMessage(message);
					if (soundFlag)
					{
						EventSound.play(SOUND_ITEM_DROP);
					}
				}
            }
		}
		
		private void OnButtonChange(GameObject go)
		{
			if (m_data != null)
			{
				Singleton<MAndPManager>.Instance.SwitchPet(m_data.ID);
			}
		}

		public void UpdateAttributeList(MAPNode data)
		{
			// The manager's CalcBaseProps receives the attribute list before the loop below reads
			// it.
			Singleton<MAndPManager>.Instance.CalcBaseProps(data.AttributeList, data.ID, data.Quality, data.Star, data.reBorn);

			m_name.text = data.Name;
			m_name.color = Goods.GoodsValue.GetColor(data.Quality);
			m_battleValue.text = string.Format(m_battleString, Singleton<MAndPManager>.Instance.CalcPVEPetBattle(data));
			m_reborn.text = MAndPInfoPanel.GetRebornDes(data.reBorn);

			int index = 0;
            UISprite headSprite = m_node.Find("bg").GetComponent<UISprite>();
			
			for (int i = 0; i < data.AttributeList.Count; ++i)
			{
			    PropsDefine _p = data.AttributeList[i];
				// Only these six pet attributes get rows; other keys, and keys without a prop
				// table row, do not advance index.
				if (_p.key == (int)CInt_AttType.ATT_PET_HP || _p.key == (int)CInt_AttType.ATT_PET_PHYATT || _p.key == (int)CInt_AttType.ATT_PET_MAGATT
					|| _p.key == (int)CInt_AttType.ATT_PET_PHYDEF || _p.key == (int)CInt_AttType.ATT_PET_MAGDEF || _p.key == ((int)CInt_AttType.ATT_PET_SPEED))
                {
					// 取文本
					CfgbattlePropInfo ptable = CfgbattlePropInfo.Get(_p.key);
                    if (ptable != null)
                    {
						// Rows from a previous pet are reused by name before any new clone is
						// made.
						Transform newNode = m_list.Find(index.ToString());
						if (newNode == null)
						{
							newNode = Instantiate(m_node.gameObject).transform;
							newNode.name = index.ToString();
							newNode.parent = m_list;
							newNode.localScale = Vector3.one;
						}

						float _x = m_node.localPosition.x;
						// Row pitch is the template bg height; e.g. first Y 100 and height 30 put
						// index 2 at Y 40.
						float _y = m_firstNodeY - headSprite.height * index;
						newNode.localPosition = new Vector3(_x, _y, 0);

						newNode.gameObject.SetActive(true);
						UILabel name = newNode.Find("Label").GetComponent<UILabel>();
						if (_p.key == (int)CInt_AttType.ATT_PET_HP)
						{
							name.text = TextManager.GetText_S(TextDef.attribute_life_show);
						}
						else if (_p.key == (int)CInt_AttType.ATT_PET_SPEED)
						{
							name.text = TextManager.GetText_S(TextDef.mount_speed_show);
						}
						else
						{
							name.text = ptable.desc;
						}

					    // Displayed value adds the rune bonus for this pet and attribute to the
					    // list value.
					    float attvalue = _p.value + Singleton<Rune.RuneManager>.Instance.GetPetRuneAtt(data.ID, _p.key);
						newNode.Find("Value").GetComponent<UILabel>().text = UIData.GetAttributrInfo(ptable.display, attvalue, false);
						UISprite attributeSprite = newNode.Find("sprite").GetComponent<UISprite>();
						attributeSprite.spriteName = "Attribute_" + ptable.propertyId;
                        attributeSprite.MakePixelPerfect();
						
						// Only odd rows show the bg, giving alternating stripes.
						newNode.Find("bg").gameObject.SetActive(index % 2 != 0);
						
						++index;
                    }
                }
			}

			// Keeps at least the template row; e.g. six rows left from the last pet and four now
			// leaves children 4 and 5 to be destroyed.
			int keptRows = Mathf.Max(index, 1);
			for (int i = m_list.childCount - 1; i >= keptRows; --i)
			{
				Destroy(m_list.GetChild(i).gameObject);
			}

			m_list.GetComponent<UIScrollView>().ResetPosition();
		}

		/// <summary>
		/// Resets both outputs to 0 first, so an id of 0 means no material. stuffType 0 is star-up:
		/// it reads the first item_star entry of the group's row for level and ignores idTable. Any
		/// other value is rebirth: idTable[level] is either {id, count} or {id, replaceId, count},
		/// and the replacement is used when the bag lacks the main item but holds enough of it,
		/// e.g. {A, B, 5} with 2 A and 7 B yields B and 5. Levels at or above the max leave both at
		/// 0.
		/// </summary>
		public static void GetStuffIDAndNumber(int groupID, int[][] idTable, int level, ref int count, ref int id,int stuffType = 1)
		{
			count = 0;
			id = 0;
			if (stuffType == 0)
			{
				if (level < Singleton<MAndPManager>.Instance.MaxStarLevel)
				{
					Cfgpetreborn ptable = Singleton<MAndPManager>.Instance.GetCfgPetReborn(groupID, level);
					if (ptable == null)
					{
						return;
					}
					int [] _item = ptable.item_star[0];
					if (_item.Length >= 2)
					{
						id = _item[0];
						count = _item[1];
					}
				}
			}
			else 
			{
				if (level < Singleton<MAndPManager>.Instance.MaxRebornLevel)
				{
					int[] _item = idTable[level];
	                if (_item != null && _item.Length == 3) 
	                {
	                    id = _item[0];
						int replaceId = _item[1];
	                    count = _item[2];

						if(Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(id) < count
							&& Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(replaceId) >= count)
						{
							id = replaceId;
						}
	                }
						else if(_item != null && _item.Length == 2 )
						{
								id = _item[0];
								count = _item[1];
						}
				}
			}
		}

		private void DisplayNeedMaterial(MAPNode info)
		{
			m_stuffID_0 = 0;
			m_stuffNumber_0 = 0;
			m_stuffNumberAll_0 = 0;
			Cfgpet tPet = Cfgpet.Get(info.ID);
			Cfgpetreborn _cfgPetReborn = null;
			if (tPet != null && tPet.avatar != null)
			{
				// The group id 0 is unused in the rebirth branch; the pet's avatar table supplies
				// the rows.
				GetStuffIDAndNumber(0, tPet.avatar, info.reBorn, ref m_stuffNumber_0, ref m_stuffID_0,1);
				_cfgPetReborn = Singleton<MAndPManager>.Instance.GetCfgPetReborn(tPet.EnhCost, info.reBorn + 1);
			}
			bool bSatuesIsOk = false;
			if (_cfgPetReborn != null)
			{
				// Level readiness uses the next rebirth row, as OnButtonReborn does.
				if (info.level >= _cfgPetReborn.limit_reborn)
				{
					bSatuesIsOk = true;
				}
			}
			int _itemID = m_stuffID_0;
			Cfgitem t = Cfgitem.GetFromDict(m_stuffID_0);
			UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon_0, t != null ? t.iconPath.ToString() : string.Empty);
			m_stuffNumberAll_0 = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_stuffID_0);
			UILabelTool.SetMaterial(m_stuffValue_0, m_stuffID_0, m_stuffNumber_0, 0);

			// The count text is blanked for unowned, maxed or special pets, while the icon and bar
			// are still set.
			if(!info.IsLight || info.reBorn >= Singleton<MAndPManager>.Instance.MaxRebornLevel || info.IsSpecial)
			{
				m_stuffValue_0.text = "";	
			}

			UISprite sprite = m_buttonReborn.GetComponent<UISprite>();
			if (sprite != null)
			{
				// Red point only when every rebirth gate passes: owned, level reached, enough
				// material and below max.
				if (info.IsLight && bSatuesIsOk && (m_stuffNumberAll_0 >= m_stuffNumber_0) && info.reBorn < Singleton<MAndPManager>.Instance.MaxRebornLevel )
				{
					Singleton<RedPointManager>.Instance.AddRedPoint(sprite, 100);
				}
				else
				{
					Singleton<RedPointManager>.Instance.DeletRedPoint(sprite);
				}
			}

			Transform progressbarNode = base.transform.Find("Up/Stuff_0/progressbar");
			UISprite progressbar = progressbarNode.GetComponent<UISprite>();
			
			// Fill is held over required, capped at 1; e.g. 3 of 10 gives 0.3.
			progressbar.fillAmount = m_stuffNumberAll_0 >= m_stuffNumber_0 ? 1 : (float)m_stuffNumberAll_0 / m_stuffNumber_0;
			// With no material id, as at max rebirth, the slot and button are hidden and the max
			// tip is shown.
			ShowOrHideReborn(_itemID != 0);
		}

		private void DisplayLevel(MAPNode info)
		{
		}

		/// <summary>
		/// Star-up counterpart of DisplayNeedMaterial; it also sets the update button caption.
		/// </summary>
		private void DisplayStuffUI(MAPNode info)
		{
			m_stuffID = 0;
			m_stuffNumber = 0;
			m_stuffNumberAll = 0;
			Cfgpet tPet = Cfgpet.Get(info.ID);
			if (tPet != null)
			{
				GetStuffIDAndNumber(tPet.EnhCost, null, info.Star, ref m_stuffNumber, ref m_stuffID,0);
			}
			int _itemID = m_stuffID;
			Cfgitem t = Cfgitem.GetFromDict(m_stuffID);
			UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, t != null ? t.iconPath.ToString() : string.Empty);
			m_stuffNumberAll = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_stuffID);
			UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber, 0);

			if(!info.IsLight || info.Star >= Singleton<MAndPManager>.Instance.MaxStarLevel || info.IsSpecial)
			{
				m_stuffValue.text = "";	
			}
			Transform progressbarNode = base.transform.Find("Up/Stuff/progressbar");
			UISprite progressbar = progressbarNode.GetComponent<UISprite>();
			
			progressbar.fillAmount = m_stuffNumberAll >= m_stuffNumber ? 1 : (float)m_stuffNumberAll / m_stuffNumber;
			
			string strGet = m_updateStr;
			if (info != null && info.Star < Singleton<MAndPManager>.Instance.MaxStarLevel)
			{
				if (tPet != null)
				{
					Cfgpetreborn cfgPetReborn = Singleton<MAndPManager>.Instance.GetCfgPetReborn(tPet.EnhCost, info.Star);
					// A current star row with star_up 1 marks a breakthrough, and the caption
					// switches to the breach text.
					if (cfgPetReborn != null && cfgPetReborn.star_up == 1)
					{
						strGet = TextManager.GetText_S(TextDef.common_breach);
					}
				}
			}
			m_buttonUpdateLabel.text = strGet;
			ShowOrHideStar(_itemID != 0);
        }
    }  
}
