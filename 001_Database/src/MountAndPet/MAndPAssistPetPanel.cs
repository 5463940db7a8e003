/*
 * Drives an assist-pet tab: a grid of the player's pets whose IsLight is set, and a row of six
 * slots, where slot 0 shows the pet in battle and slots 1 to 5 hold assist pets. When the tab's
 * toggle turns on, UpdateInfo reads a level-to-slot-count table, works out how many slots the
 * player's level opens, fills the grid and the slot row, and subscribes to single-pet updates so
 * both get redrawn. Clicks on grid cells, slots or the one-key button do not edit pet data here;
 * they send U2GS_PetAssistBattle messages and rely on the update signal to redraw. InitComponent
 * must run before the toggle fires, because the refresh uses the roots and slot objects it finds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelroTo;
using Database;
using Locale;
using PelnoTra;

namespace MountAndPet
{
	public class MAndPAssistPetPanel : MonoBehaviour
	{
		public MAndPAssistPetPanel()
		{
		}

		/// <summary>
		/// Number of assist slots the UI has; the slot row holds one more object than this, at
		/// index 0, for the battle pet.
		/// </summary>
		private int m_maxAssist = 5;

		/// <summary>
		/// Slots the player's current level opens, set by InitAssistData; slots above it are drawn
		/// locked and refuse clicks.
		/// </summary>
		private int m_curMaxAssist;

		/// <summary>
		/// How many pets in the manager's list have Assist status, recounted by each
		/// UpdateAssistPetList call and compared with m_curMaxAssist to decide whether a new assist
		/// fits.
		/// </summary>
		private int m_curAssist;

		/// <summary>
		/// Player level to number of open assist slots, filled from the "petMaxAssist" config
		/// table.
		/// </summary>
		public Dictionary<int, int> assistOpenMap = new Dictionary<int, int>();

		private float curHeight = 113f;

		private Transform petListRoot;

		private UIScrollView petListScroll;

		private GameObject petListPrefab;

		/// <summary>
		/// Slot objects in child order: index 0 is the battle slot, 1 to m_maxAssist are the assist
		/// slots, so a slot number sent to the server also indexes this list.
		/// </summary>
		public List<GameObject> assistList = new List<GameObject>();

		/// <summary>
		/// The pets counted in m_curAssist, which the one-key button takes out of their slots.
		/// </summary>
		private List<MAPNode> assist_pets = new List<MAPNode>();

		private int index;

		private int indexX;

		private Transform assistListRoot;

		private MAPNode battlePet;

		private Vector3 pos = new Vector3(0f, 0f, 0f);

		/// <summary>
		/// Empty-slot backgrounds of assist slots 1 to 5, which get a shared texture in Awake.
		/// </summary>
		private UITexture[] nullBgs = new UITexture[5];

		private GameObject oneKeyBtn;

		private const string m_VFXPath = "ui/vfx_25_87";

		private int oneKeyBtnTimer = 0;

		/// <summary>
		/// Timer IDs kept so OnDestroy can cancel pending callbacks; each field holds only the last
		/// timer started for it.
		/// </summary>
		private int timeOutID;

		private int vfxTimeOutID;

		public void InitComponent()
		{
			this.petListRoot = base.transform.Find("Offset/Assist/PetList").gameObject.transform;
			this.petListScroll = this.petListRoot.GetComponent<UIScrollView>();
			// The first child serves as the template for new grid cells and is hidden here;
			// UpdatePetList later reuses it as cell 0 as well.
			this.petListPrefab = ((this.petListRoot != null && this.petListRoot.childCount > 0) ? this.petListRoot.GetChild(0).gameObject : null);
			if (this.petListPrefab != null)
			{
				this.petListPrefab.SetActive(false);
			}
			this.assistListRoot = base.transform.Find("Offset/Assist/AssistPetList/AssistPet").gameObject.transform;
			if (this.assistListRoot != null)
			{
				this.assistList.Clear();
				// Takes m_maxAssist + 1 children (six), so the AssistPet root must have at least
				// that many or GetChild throws.
				for (int i = 0; i < this.m_maxAssist + 1; i++)
				{
					GameObject slotObject = this.assistListRoot.GetChild(i).gameObject;
					this.assistList.Add(slotObject);
				}
			}
			this.oneKeyBtn = base.transform.Find("Offset/Assist/AssistPetList/OneKeyButton").gameObject;
			UIEventListener.Get(this.oneKeyBtn).onClick += this.OneKeyBtn;
		}

		private void OneKeyBtn(GameObject go)
		{
			// The collider is disabled for one second so repeated clicks cannot queue overlapping
			// remove and fill rounds.
			this.oneKeyBtn.GetComponent<BoxCollider>().enabled = false;
			this.oneKeyBtnTimer = TimerUtil.SetTimeOut(1f, delegate()
			{
				if (this.oneKeyBtn != null)
				{
					this.oneKeyBtn.GetComponent<BoxCollider>().enabled = true;
				}
			});
			// First step: every pet counted as assisting is sent out of its slot with status 0.
			for (int i = 0; i < this.m_curAssist; i++)
			{
				this.SendPetAssistMsg(this.assist_pets[i].ID, (byte)Singleton<MAndPManager>.Instance.GetSlotByPetID(this.assist_pets[i].ID), 0);
			}
			// Second step, 0.2 s later: rebuild the assist set from pets that are resting and lit,
			// re-reading the manager's list at that time.
			this.timeOutID = TimerUtil.SetTimeOut(0.2f, delegate()
			{
				List<MAPNode> mApetList = Singleton<MAndPManager>.Instance.MAPetList;
				List<MAPNode> list = new List<MAPNode>();
				if (mApetList == null)
				{
					return;
				}
				for (int j = 0; j < mApetList.Count; j++)
				{
					if (mApetList[j].Status == TState.Rest && mApetList[j].IsLight)
					{
						list.Add(mApetList[j]);
					}
				}
				// Highest BattleValue first, so the strongest pets fill the lowest slots.
				list.Sort(delegate(MAPNode m1, MAPNode m2)
				{
					int battleValue = m2.BattleValue;
					return battleValue.CompareTo(m1.BattleValue);
				});
				// Fills at most the open slot count. For example, with 3 open slots and 5
				// candidates, slots 1 to 3 get the three strongest; with 2 candidates only slots 1
				// and 2 are sent.
				int fillCount = (this.m_curMaxAssist < list.Count) ? this.m_curMaxAssist : list.Count;
				for (int k = 1; k <= fillCount; k++)
				{
					this.SendPetAssistMsg(list[k - 1].ID, (byte)k, 1);
					if (this.assistList[k] != null)
					{
						this.LoadVFX(this.assistList[k].transform.position, "ui/vfx_25_87");
					}
				}
			});
		}

		private void LoadVFX(Vector3 pos, string vfxPath)
		{
			// The position travels through arrObj and is read back in the callback; the effect is
			// dropped if the load fails or RidePetPanel is no longer open.
			Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(vfxPath, true, delegate(VFXffect vfx_halo, object[] arrObj)
			{
				if (vfx_halo == null)
				{
					return;
				}
				if (UIManager.Instance.FindUISceneByType<RidePetPanel>(false) == null)
				{
					Singleton<VFXManager>.Instance.Unload(vfx_halo);
					return;
				}
				if (arrObj == null)
				{
					Singleton<VFXManager>.Instance.Unload(vfx_halo);
					return;
				}
				// Moved to the UITop layer so the effect draws over the panel, and unloaded one
				// second after it appears.
				UnityUtils.SetLayerRecursively(vfx_halo.transform, LayerUtils.UITop, true);
				vfx_halo.transform.position = (Vector3)arrObj[0];
				this.vfxTimeOutID = TimerUtil.SetTimeOut(1f, delegate()
				{
					if (vfx_halo != null)
					{
						Singleton<VFXManager>.Instance.Unload(vfx_halo);
					}
				});
			}, new object[]
			{
				pos
			});
		}

		private int SortPet(MAPNode m1, MAPNode m2)
		{
			return m2.BattleValue.CompareTo(m1.BattleValue);
		}

		private void Awake()
		{
			// The tab toggle lives five parents up, under PublicUI; its onChange drives every
			// refresh of this panel.
			base.transform.parent.parent.parent.parent.parent.Find("PublicUI/TogglesOffset/Toggles/Assist").GetComponent<UIToggle>().onChange.Add(new EventDelegate(new EventDelegate.Callback(this.OnToggleChange)));
			this.AddTextrue("Textures/UI/Base_Bg_37", new UITexture[]
			{
				base.transform.FindChild("Offset/Static/Texture").GetComponent<UITexture>()
			});
			this.nullBgs[0] = base.transform.FindChild("Offset/Assist/AssistPetList/AssistPet/Assist_1/NullBg").GetComponent<UITexture>();
			this.nullBgs[1] = base.transform.FindChild("Offset/Assist/AssistPetList/AssistPet/Assist_2/NullBg").GetComponent<UITexture>();
			this.nullBgs[2] = base.transform.FindChild("Offset/Assist/AssistPetList/AssistPet/Assist_3/NullBg").GetComponent<UITexture>();
			this.nullBgs[3] = base.transform.FindChild("Offset/Assist/AssistPetList/AssistPet/Assist_4/NullBg").GetComponent<UITexture>();
			this.nullBgs[4] = base.transform.FindChild("Offset/Assist/AssistPetList/AssistPet/Assist_5/NullBg").GetComponent<UITexture>();
			this.AddTextrue("Textures/UI/PetSign_24", this.nullBgs);
		}

		private void OnDestroy()
		{
			// Undoes the subscription made in OnToggleChange and cancels the three stored timers,
			// so no callback runs on a destroyed panel.
			global::Game.Sig.MountAndPet.slot_OnUpdateOne -= this.OnUpdateOne;
			TimerUtil.RemoveTimeOut(this.oneKeyBtnTimer);
			TimerUtil.RemoveTimeOut(this.timeOutID);
			TimerUtil.RemoveTimeOut(this.vfxTimeOutID);
		}

		private void AddTextrue(string path, UITexture[] trans)
		{
			// Loads asynchronously, so the callback may run after the panel is gone.
			TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
			{
				Texture2D texture2D = retObject as Texture2D;
				if (texture2D != null)
				{
					// Unity's overloaded comparison makes this false once the component is
					// destroyed; in that case the loaded texture is unloaded, not assigned.
					if (this != null)
					{
						if (trans != null)
						{
							for (int i = 0; i < trans.Length; i++)
							{
								UITexture uitexture = trans[i];
								if (uitexture != null)
								{
									uitexture.mainTexture = texture2D;
								}
							}
						}
					}
					else
					{
						TextureLoader.UnloadTexture(ref texture2D);
					}
				}
			}, 0);
		}

		private void OnToggleChange()
		{
			// Turning the tab on refreshes everything and starts listening for pet updates;
			// turning it off only stops listening.
			if (UIToggle.current.value)
			{
				this.UpdateInfo();
				global::Game.Sig.MountAndPet.slot_OnUpdateOne += this.OnUpdateOne;
				return;
			}
			global::Game.Sig.MountAndPet.slot_OnUpdateOne -= this.OnUpdateOne;
		}

		private void OnUpdateOne(MAPNode info)
		{
			// The info argument is not used: every grid cell is re-read from the manager by the
			// pet ID its listener holds, then the slot row is rebuilt.
			if (this.petListRoot)
			{
				for (int i = 0; i < this.petListRoot.childCount; i++)
				{
					Transform child = this.petListRoot.GetChild(i);
					if (child)
					{
						UIEventListener listener = child.GetComponent<UIEventListener>();
						if (listener != null)
						{
							MAPNode infoByID = Singleton<MAndPManager>.Instance.GetInfoByID((ushort)listener.parameter);
							this.SetupPet(child, infoByID);
						}
					}
				}
			}
			this.UpdateAssistPetList();
		}

		/// <summary>
		/// Must run before UpdateAssistPetList, which indexes petAssistInfoMap for slots 1 to
		/// m_curMaxAssist; the keys missing for those slots are added here with 0, meaning empty.
		/// </summary>
		private void InitAssistData()
		{
			this.assistOpenMap.Clear();
			int[][] levelSlots = Cfgglobalsetup.GetIntArray_2d("petMaxAssist");
			for (int i = 0; i < levelSlots.Length; i++)
			{
				// Each config row is [level, slotCount]; a level repeated in the table makes Add
				// throw.
				this.assistOpenMap.Add(levelSlots[i][0], levelSlots[i][1]);
			}
			this.m_curMaxAssist = this.GetAssistOpenNum();
			for (int j = 1; j <= this.m_curMaxAssist; j++)
			{
				if (!Singleton<MAndPManager>.Instance.petAssistInfoMap.ContainsKey(j))
				{
					Singleton<MAndPManager>.Instance.petAssistInfoMap.Add(j, 0);
				}
			}
		}

		/// <summary>
		/// Finds the last key, in enumeration order, that is not above the player's level and
		/// returns its slot count. For example, with {1:1, 20:2, 40:3} and level 25, openLevel ends
		/// at 20 and the result is 2. With no local player, or no key at or below the level, the
		/// result is 0, unless the map has a key 0.
		/// </summary>
		public int GetAssistOpenNum()
		{
			int openLevel = 0;
			int playerLevel = 0;
			LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
			if (localPlayer != null)
			{
				playerLevel = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level);
			}
			else
			{
				return 0;
			}
			foreach (KeyValuePair<int, int> row in this.assistOpenMap)
			{
				if (row.Key <= playerLevel)
				{
					openLevel = row.Key;
				}
			}
			if (this.assistOpenMap.ContainsKey(openLevel))
			{
				return this.assistOpenMap[openLevel];
			}
			return 0;
		}

		/// <summary>
		/// Returns the first level, in enumeration order, whose slot count is at least slotCount, and 0
		/// if none does. It is used for the "opens at level" text.
		/// </summary>
		private int GetAssistOpenLevelByNum(int slotCount)
		{
			int result = 0;
			using (Dictionary<int, int>.Enumerator enumerator = this.assistOpenMap.GetEnumerator())
			{
				// With {1:1, 20:2, 40:3}, asking for 3 slots stops at level 40; asking for 4 finds
				// nothing and returns 0.
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, int> row = enumerator.Current;
					if (row.Value >= slotCount)
					{
						result = row.Key;
						break;
					}
				}
			}
			return result;
		}

		private void UpdateInfo()
		{
			this.InitAssistData();
			this.UpdatePetList();
			this.UpdateAssistPetList();
		}

		private void UpdatePetList()
		{
			List<MAPNode> list = new List<MAPNode>();
			// Only lit pets appear in the grid, ordered by the manager's own SortPet rule.
			foreach (MAPNode pet in Singleton<MAndPManager>.Instance.MAPetList)
			{
				if (pet.IsLight)
				{
					list.Add(pet);
				}
			}
			list.Sort(delegate(MAPNode a, MAPNode b)
			{
				return Singleton<MAndPManager>.Instance.SortPet(a, b);
			});
			this.index = 0;
			this.indexX = 0;
			this.curHeight = 113f;
			for (int i = 0; i < list.Count; i++)
			{
				GameObject cell;
				// Existing children are reused by position, and new cells are cloned from the
				// template only when the grid runs short.
				if (this.index < this.petListRoot.childCount)
				{
					cell = this.petListRoot.GetChild(this.index).gameObject;
				}
				else
				{
					cell = NGUITools.AddChild(this.petListRoot.gameObject, this.petListPrefab);
					cell.name = this.index.ToString();
					cell.transform.parent = this.petListRoot;
				}
				cell.SetActive(true);
				this.SetupPet(cell.transform, list[i]);
				this.index++;
				if (this.indexX > 2)
				{
					this.indexX = 0;
					this.curHeight -= 140f;
				}
				this.indexX++;
			}
			// Cells left over from a longer earlier list are hidden, not destroyed.
			for (int j = this.index; j < this.petListRoot.childCount; j++)
			{
				this.petListRoot.GetChild(j).gameObject.SetActive(false);
			}
			// The grid is repositioned after cells change and the scroll view is reset so the list
			// starts at the top.
			this.petListScroll.GetComponent<UIGrid>().Reposition();
			this.petListScroll.ResetPosition();
		}

		private void SetupPet(Transform item, MAPNode pet)
		{
			UISprite icon = item.Find("Item/Icon").GetComponent<UISprite>();
			item.Find("Item/Quality").GetComponent<UISprite>().spriteName = "BaseQuality_" + pet.Quality.ToString();
			item.Find("Item/bg").GetComponent<UISprite>().spriteName = "PetFrame" + pet.Quality;
			item.Find("Item/BG_right").GetComponent<UISprite>().spriteName = "PetFrame" + pet.Quality + "_1";
			if (Cfgpet.Get(pet.ID) != null)
			{
				UIResourPath.SetAllIcon(ResourceType.Item, icon, pet.Icon.ToString());
			}
			icon.color = (pet.IsLight ? Color.white : Color.gray);
			item.Find("Battle").gameObject.SetActive(pet.Status >= TState.BattleIn);
			// The cell keeps the pet object for its data and the pet ID as its listener parameter;
			// OnUpdateOne and OnItemClick read these back.
			UICustomDataHolder.Get(item.gameObject).data = pet;
			UIEventListener.Get(item.gameObject).parameter = pet.ID;
			UIEventListener.Get(item.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnItemClick);
			Transform star = item.transform.Find("Star").gameObject.transform;
			GameObject selectMark = item.transform.Find("Select").gameObject;
			int starLevel;
			if (pet == null)
			{
				starLevel = 0;
			}
			else
			{
				starLevel = pet.Star;
			}
			MAndPInfoPanel.SetStartUpInfo(starLevel, star);
			// The select mark shows pets that are already assisting.
			selectMark.SetActive(pet.Status == TState.Assist);
			item.Find("born").GetComponent<UILabel>().text = string.Format("({0})", MAndPInfoPanel.GetRebornDes(pet.reBorn));
			item.Find("lv").GetComponent<UILabel>().text = pet.level.ToString();
		}

		private void OnItemClick(GameObject go)
		{
			if (go == null)
			{
				return;
			}
			MAPNode mAPNode = UICustomDataHolder.Get(go).data as MAPNode;
			ushort petId = (ushort)go.GetComponent<UIEventListener>().parameter;
			// Assisting pets are taken out of their slot; pets in battle and unlit pets only get a
			// prompt.
			if (mAPNode.Status == TState.Assist)
			{
				if (mAPNode != null)
				{
					EventSound.play(14);
					this.SendPetAssistMsg(mAPNode.ID, (byte)Singleton<MAndPManager>.Instance.GetSlotByPetID(mAPNode.ID), 0);
				}
			}
			else if (mAPNode.Status >= TState.BattleIn)
			{
				EventSound.play(22);
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_assistant_unbattle), null, null, 0, MsgPriority.Low, true, true);
			}
			else if (mAPNode.Status == TState.Rest)
			{
				if (mAPNode.IsLight)
				{
					if (this.m_curAssist >= this.m_curMaxAssist)
					{
						EventSound.play(22);
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_assistant_full), null, null, 0, MsgPriority.Low, true, true);
					}
					else if (mAPNode != null)
					{
						EventSound.play(31);
						// The slot comes from the manager's idle-slot lookup and also picks the
						// slot object the effect plays over.
						byte b = (byte)Singleton<MAndPManager>.Instance.GetIdleSlot();
						this.SendPetAssistMsg(mAPNode.ID, b, 1);
						this.LoadVFX(this.assistList[(int)b].transform.position, "ui/vfx_25_87");
					}
				}
				else
				{
					EventSound.play(22);
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_assistant_none), null, null, 0, MsgPriority.Low, true, true);
				}
			}
		}

		public void UpdateAssistPetList()
		{
			this.m_curAssist = 0;
			this.battlePet = null;
			this.assist_pets.Clear();
			List<MAPNode> mAPetList = Singleton<MAndPManager>.Instance.MAPetList;
			for (int i = 0; i < mAPetList.Count; i++)
			{
				// If several pets report Battle or higher, the last one in the list becomes
				// battlePet. battlePet is reset at the start of each call.
				if (mAPetList[i].Status >= TState.BattleIn)
				{
					// Only the last pet in list order with BattleIn or higher status ends up shown
					// in slot 0.
					this.battlePet = mAPetList[i];
				}
				if (mAPetList[i].Status == TState.Assist)
				{
					this.assist_pets.Add(mAPetList[i]);
					this.m_curAssist++;
				}
			}
			// Slot 0 always shows the battle pet; slots up to m_curMaxAssist show the pet ID
			// stored in petAssistInfoMap, where 0 means empty; higher slots are drawn locked.
			for (int j = 0; j <= this.m_maxAssist; j++)
			{
				GameObject slotObject = this.assistList[j];
				if (j == 0)
				{
					this.SetupAssistPet(slotObject.transform, this.battlePet, j);
				}
				else if (j <= this.m_curMaxAssist)
				{
					if (Singleton<MAndPManager>.Instance.petAssistInfoMap[j] != 0)
					{
						MAPNode infoByID = Singleton<MAndPManager>.Instance.GetInfoByID((ushort)Singleton<MAndPManager>.Instance.petAssistInfoMap[j]);
						if (infoByID != null)
						{
							this.SetupAssistPet(slotObject.transform, infoByID, j);
						}
						else
						{
							this.SetupAssistPet(slotObject.transform, null, j);
						}
					}
					else
					{
						this.SetupAssistPet(slotObject.transform, null, j);
					}
				}
				else
				{
					this.SetupAssistPet(slotObject.transform, null, j);
				}
			}
		}

		private void SetupAssistPet(Transform item, MAPNode pet, int index)
		{
			Transform lockedBg = item.Find("LockedBg").transform;
			UILabel lockedText = lockedBg.Find("text").GetComponent<UILabel>();
			Transform nullBg = item.Find("NullBg").transform;
			if (pet != null)
			{
				lockedBg.gameObject.SetActive(false);
				nullBg.gameObject.SetActive(false);
				UISprite icon = item.Find("Item/Icon").GetComponent<UISprite>();
				item.Find("Item/Quality").GetComponent<UISprite>().spriteName = "BaseQuality_" + pet.Quality.ToString();
				item.Find("Item/bg").GetComponent<UISprite>().spriteName = "PetFrame" + pet.Quality;
				item.Find("Item/BG_right").GetComponent<UISprite>().spriteName = "PetFrame" + pet.Quality + "_1";
				if (Cfgpet.Get(pet.ID) != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Item, icon, pet.Icon.ToString());
				}
				icon.color = (pet.IsLight ? Color.white : Color.gray);
				item.Find("Battle").gameObject.SetActive(pet.Status >= TState.BattleIn);
				Transform star = item.transform.Find("Star").gameObject.transform;
				int starLevel;
				if (pet == null)
				{
					starLevel = 0;
				}
				else
				{
					starLevel = pet.Star;
				}
				MAndPInfoPanel.SetStartUpInfo(starLevel, star);
				item.Find("fight/text").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.pet_assistant_fight), pet.BattleValue);
				item.Find("born").GetComponent<UILabel>().text = string.Format("({0})", MAndPInfoPanel.GetRebornDes(pet.reBorn));
				UILabel lvLabel = item.Find("lv").GetComponent<UILabel>();
				lvLabel.text = pet.level.ToString();
				item.Find("Battle").gameObject.SetActive(true);
				lvLabel.gameObject.SetActive(true);
			}
			else
			{
				item.Find("born").GetComponent<UILabel>().text = "";
				item.Find("fight/text").GetComponent<UILabel>().text = "";
				item.Find("lv").gameObject.SetActive(false);
				item.Find("Battle").gameObject.SetActive(false);
				// An empty slot inside the open range shows only the empty background; beyond it
				// the lock and the "opens at level" text from GetAssistOpenLevelByNum are shown
				// too.
				if (index <= this.m_curMaxAssist)
				{
					nullBg.gameObject.SetActive(true);
					lockedBg.gameObject.SetActive(false);
				}
				else
				{
					nullBg.gameObject.SetActive(true);
					lockedBg.gameObject.SetActive(true);
					lockedText.text = string.Format(TextManager.GetText_S(TextDef.pet_assistant_open), this.GetAssistOpenLevelByNum(index));
				}
			}
			UICustomDataHolder.Get(item.gameObject).data = pet;
			// The slot number is stored as a ushort and cast back in OnAssistItemClick.
			UIEventListener.Get(item.gameObject).parameter = (ushort)index;
			UIEventListener.Get(item.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnAssistItemClick);
		}

		private void OnAssistItemClick(GameObject go)
		{
			if (go == null)
			{
				return;
			}
			MAPNode mAPNode = UICustomDataHolder.Get(go).data as MAPNode;
			UIEventListener listener = go.GetComponent<UIEventListener>();
			if (listener)
			{
				ushort index = (ushort)listener.parameter;
				// Three cases: an empty open slot prompts the player to pick a pet, a locked slot
				// prompts that it is closed, and a filled slot sends that pet's change unless it
				// is in battle.
				if (index <= this.m_curMaxAssist && mAPNode == null)
				{
					EventSound.play(14);
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_assistant_battle), null, null, 0, MsgPriority.Low, true, true);
				}
				else if (index > this.m_curMaxAssist)
				{
					EventSound.play(22);
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_assistant_unopen), null, null, 0, MsgPriority.Low, true, true);
				}
				else if (index <= this.m_curMaxAssist && mAPNode != null)
				{
					if (mAPNode.Status >= TState.BattleIn)
					{
						EventSound.play(22);
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_assistant_unwear), null, null, 0, MsgPriority.Low, true, true);
					}
					else
					{
						EventSound.play(14);
						// As the callers use it, status 1 puts a resting pet into this slot and 0
						// takes a pet out.
						this.SendPetAssistMsg(mAPNode.ID, (byte)index, (mAPNode.Status == TState.Rest) ? (byte)1 : (byte)0);
					}
				}
			}
		}

		/// <summary>
		/// Sends one request and nothing more; the displayed state changes only when the update
		/// signal arrives.
		/// </summary>
		private void SendPetAssistMsg(ushort id, byte slot, byte status)
		{
			global::Network.Messages.U2GS_PetAssistBattle u2GS_PetAssistBattle = new global::Network.Messages.U2GS_PetAssistBattle();
			u2GS_PetAssistBattle.m_petID = id;
			u2GS_PetAssistBattle.m_slot = slot;
			u2GS_PetAssistBattle.m_status = status;
			global::Network.Networker.Instance.SendMessage(u2GS_PetAssistBattle);
		}
	}
}
