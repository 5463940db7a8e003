/*
 * Shows the player's own guild and acts as the hub for its guild actions. Open reuses an existing
 * panel or loads the prefab, and OnUIResLoaded then caches the labels, wires each button to a
 * network request, a sub-panel or a confirm box, and fills the labels from the GuildManager
 * singleton through UpdateUI. UpdateUI has to run before the once-a-second CountDown starts,
 * because CountDown decrements recruitCD through the mgr field that UpdateUI assigns. Red point
 * callbacks registered on load are removed with the same delegate and type set in OnPreDestroy.
 */
using Common;
using Daily;
using Database;
using Locale;
using Network;
using Network.Messages;
using PelroTo;
using UnityEngine;

namespace Guild
{
	public class MyGuildPanel : UIScene
	{
		/// <summary>
		/// Assigned nowhere in this class.
		/// </summary>
		private ulong currGuildId;

		private UISprite spIcon;

		private UILabel lblName;

		private UILabel lblMoney;

		private UILabel lblLiveness;

		private UILabel lblNum;

		private UILabel lblDesc;

		private GameObject goBtnJTSJ;

		private UILabel lblLv;

		private UILabel guildBattleTips;

		private GuildManager mgr;

		private Transform godBlessRedpoint;

		private Transform goBtnRYGLHint;

		private Transform goBtnQYHint;

		private VFXBase VFX;

		private uint vfxID;

		/// <summary>
		/// Marks the four guild red point types as changed before showing the panel. An already
		/// open panel is reactivated instead of being loaded a second time.
		/// </summary>
		public static MyGuildPanel Open()
		{
			Singleton<RedPointManager>.Instance.MarkRedPointChange(new RedPointType[]
			{
				RedPointType.GuildGodBless,
				RedPointType.Guild,
				RedPointType.GuildUpgrade,
				RedPointType.GuildPray
			});
			MyGuildPanel myGuildPanel = UIManager.Instance.FindUISceneByType<MyGuildPanel>(true);
			if (myGuildPanel == null)
			{
				myGuildPanel = UIManager.Instance.OpenScene<MyGuildPanel>("UI/Panel/Guild/MyGuildPanel", true, true);
			}
			else
			{
				myGuildPanel.gameObject.SetActive(true);
			}
			return myGuildPanel;
		}

		/// <summary>
		/// Does nothing when no MyGuildPanel scene is found.
		/// </summary>
		public static void Close()
		{
			MyGuildPanel myGuildPanel = UIManager.Instance.FindUISceneByType<MyGuildPanel>(false);
			if (myGuildPanel != null)
			{
				UIManager.Instance.CloseScene(myGuildPanel, true);
			}
		}

		public override UISceneType sceneType
		{
			get
			{
				return UISceneType.Normal;
			}
		}

		/// <summary>
		/// Labels must be cached before UpdateUI runs at the end, since UpdateUI writes to them
		/// without null checks.
		/// </summary>
		protected override void OnUIResLoaded()
		{
			this.InitBgPic();
			this.spIcon = base.rootTransform.Find("Top/SpLogo").GetComponent<UISprite>();
			this.lblName = base.rootTransform.Find("Top/LblName").GetComponent<UILabel>();
			this.lblMoney = base.rootTransform.Find("Top/LblMoney").GetComponent<UILabel>();
			this.lblLv = base.rootTransform.Find("Top/LblLV").GetComponent<UILabel>();
			this.lblLiveness = base.rootTransform.Find("Top/LblLiveness").GetComponent<UILabel>();
			this.lblNum = base.rootTransform.Find("Top/LblNum").GetComponent<UILabel>();
			this.lblDesc = base.rootTransform.Find("Top/LblDesc").GetComponent<UILabel>();
			this.goBtnJTSJ = base.rootTransform.Find("BtnJTSJ").gameObject;
			this.goBtnRYGLHint = base.rootTransform.Find("BtnRYGL/Hint");
			this.goBtnQYHint = base.rootTransform.Find("BtnQY/Hint");
			this.guildBattleTips = base.rootTransform.Find("BtnZC/tips").GetComponent<UILabel>();
			this.godBlessRedpoint = base.rootTransform.Find("BtnNSZF/point");
			// Opening the notice editor is limited to members whose guildTitle is exactly 9; all
			// other titles get no reaction on tap.
			UIEventListener.Get(base.rootTransform.Find("Top/LblDesc").gameObject).onClick = delegate(GameObject _go)
			{
				if (Singleton<GuildManager>.Instance.guildTitle != 9)
				{
					return;
				}
				ChangeGuildNoticePanel.Open();
			};
			// Tapping the flag lets the patriarch pick another one (icons 1 to 6, as the icon panel lists them).
			UIEventListener.Get(this.spIcon.gameObject).onClick = delegate(GameObject _go)
			{
				if (Singleton<GuildManager>.Instance.guildTitle != 9)
				{
					return;
				}
				// The picker reports a zero-based index and the message sends index + 1, so
				// picking the first icon sends denoter 1.
				ChangeGuildIconPanel.OpenWith(Vector3.zero, delegate(int index)
				{
					Networker.Instance.SendMessage(new U2GS_ChangeDenoter { m_guildID = Singleton<GuildManager>.Instance.guildID, m_denoter = (byte)(index + 1) });
				});
			};
			GameObject enterButton = base.rootTransform.Find("BtnEnter").gameObject;
			// Hides the enter button while the current map is one that DailyManager counts as a
			// guild facilities map. With no active scene the button stays visible.
			if (WorldState.activeScene != null)
			{
				Cfgmapsetting cfgmapsetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
				if (cfgmapsetting != null && Singleton<DailyManager>.Instance.IsGuildFacilitiesMap(cfgmapsetting))
				{
					enterButton.SetActive(false);
				}
			}
			// A map whose type is not 0 first shows a confirm box with the territory transfer
			// text, and only the confirm button requests entry. Type 0, or a map with no config,
			// requests entry straight away.
			UIEventListener.Get(enterButton).onClick = delegate(GameObject _go)
			{
				Cfgmapsetting cfgmapsetting2 = Cfgmapsetting.Get(WorldState.activeScene.mapId);
				if (cfgmapsetting2 != null && cfgmapsetting2.type != 0)
				{
					ButtonInformation bt_yes = new ButtonInformation
					{
						buttonName = TextManager.GetText_S(TextDef.C_4),
						buttonDelegate = delegate(GameObject o2)
						{
							Singleton<GuildManager>.Instance.RequestFairgroundEnter(Singleton<GuildManager>.Instance.guildID);
						}
					};
					ButtonInformation bt_no = new ButtonInformation
					{
						buttonName = TextManager.GetText_S(TextDef.D_4)
					};
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.guild_territory_transfer), bt_yes, bt_no, 0, MsgPriority.Low, true, true);
				}
				else
				{
					Singleton<GuildManager>.Instance.RequestFairgroundEnter(Singleton<GuildManager>.Instance.guildID);
				}
			};
			UIEventListener.Get(base.rootTransform.Find("BtnFB").gameObject).onClick = delegate(GameObject _go)
			{
				Singleton<GuildBossManganer>.Instance.RequestGuildBossInfo();
			};
			UIEventListener.Get(base.rootTransform.Find("BtnZC").gameObject).onClick = delegate(GameObject _go)
			{
				Singleton<GuildManager>.Instance.OpenGuildBattleSignUpPanel();
			};
			UIEventListener.Get(base.rootTransform.Find("BtnSC").gameObject).onClick = delegate(GameObject _go)
			{
				// Example: with guild_shop_limit set to 3 and a level 2 guild, the prompt names
				// level 3 and the shop stays closed; at level 3 or higher it opens.
				int shopMinLevel = Cfgglobalsetup.GetInt("guild_shop_limit");
				if (Singleton<GuildManager>.Instance.guildLevel < shopMinLevel)
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.guild_shop_open), shopMinLevel), null, null, 0, MsgPriority.Low, true, true);
				}
				else
				{
					GuildShopPanel.Open();
				}
			};
			// A missing config for the next level counts as the maximum level. The cost shown
			// comes from the current level's row, not the next one: at level 4 the dialog shows
			// level 4's need_liv and need_res and names level 5 as the target.
			UIEventListener.Get(this.goBtnJTSJ).onClick = delegate(GameObject _go)
			{
				int guildLevel = Singleton<GuildManager>.Instance.guildLevel + 1;
				Cfgguild cfgguild = Cfgguild.Get(guildLevel);
				Cfgguild cfgguild2 = Cfgguild.Get(Singleton<GuildManager>.Instance.guildLevel);
				if (cfgguild == null)
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_level_max), null, null, 0, MsgPriority.Low, true, true);
					return;
				}
				int need_liv = cfgguild2.need_liv;
				int need_res = cfgguild2.need_res;
				ButtonInformation bt_yes = new ButtonInformation
				{
					buttonName = TextManager.GetText_S(TextDef.C_4),
					buttonDelegate = delegate(GameObject o2)
					{
						U2GS_Upgrade u2GS_Upgrade = new U2GS_Upgrade();
						u2GS_Upgrade.m_guildID = Singleton<GuildManager>.Instance.guildID;
						Networker.Instance.SendMessage(u2GS_Upgrade);
					}
				};
				ButtonInformation bt_no = new ButtonInformation
				{
					buttonName = TextManager.GetText_S(TextDef.D_4)
				};
				string msg = string.Format(TextManager.GetText_S(TextDef.guild_level_up), need_liv, need_res, guildLevel);
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, bt_yes, bt_no, 0, MsgPriority.Low, true, true);
			};
			UIEventListener.Get(base.rootTransform.Find("BtnNSZF").gameObject).onClick = delegate(GameObject _go)
			{
				GuildGodPanel.Open();
			};
			UIEventListener.Get(base.rootTransform.Find("BtnQTSL").gameObject).onClick = delegate(GameObject _go)
			{
				// Browsing other guilds always starts with a request for page 1.
				U2GS_GuildList u2GS_GuildList = new U2GS_GuildList();
				u2GS_GuildList.m_requestPageNumber = 1u;
				Networker.Instance.SendMessage(u2GS_GuildList);
			};
			UIEventListener.Get(base.rootTransform.Find("BtnRYGL").gameObject).onClick = delegate(GameObject _go)
			{
				MyGuildMemberPanel.Open(MemberOptionType.Member);
			};
			UIEventListener.Get(base.rootTransform.Find("BtnQY").gameObject).onClick = delegate(GameObject _go)
			{
				MyGuildMemberPanel.Open(MemberOptionType.Pray);
			};
			UIEventListener.Get(base.rootTransform.Find("BtnGH").gameObject).onClick = delegate(GameObject _go)
			{
				TaskManager.GetInstance().RequestGuildTask();
			};
			UIEventListener.Get(base.rootTransform.Find("Static/ButtonClose").gameObject).onClick = delegate(GameObject _go)
			{
				UIManager.Instance.CloseScene(this, true);
			};
			// UpdateUI sets mgr, so it must come before the repeating CountDown call that reads
			// it.
			this.UpdateUI();
			base.InvokeRepeating("CountDown", 0f, 1f);
			this.SetGuildBattleTips();
			Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(new RedPointManager.UpdateRedPointUI(this.UpdateRedPoint), new RedPointType[]
			{
				RedPointType.GuildGodBless,
				RedPointType.Guild,
				RedPointType.GuildUpgrade,
				RedPointType.GuildPray
			});
			// Each type is applied once here, so the hints match the current state as soon as the
			// panel opens.
			this.UpdateRedPoint(RedPointType.GuildGodBless);
			this.UpdateRedPoint(RedPointType.Guild);
			this.UpdateRedPoint(RedPointType.GuildUpgrade);
			this.UpdateRedPoint(RedPointType.GuildPray);
			this.AddVFX("VFX/other/vfx_26_123", base.rootTransform.FindChild("vfx"), Vector3.zero, new Vector3(300f, 300f, 1f), Vector3.zero);
		}

		/// <summary>
		/// Loads the effect asynchronously. A result that arrives after the panel has closed is
		/// unloaded rather than attached, and a new result replaces and unloads any effect already
		/// held in VFX. The loaded effect is parented under trans, moved to the UITop layer with
		/// all its children, and given the local position, scale and rotation passed in.
		/// </summary>
		private void AddVFX(string name, Transform trans, Vector3 pos, Vector3 scale, Vector3 rotation)
		{
			Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(name, false, delegate(VFXffect _vfx, object[] arrObj)
			{
				if (_vfx == null)
				{
					return;
				}
				if (base.hasClosed)
				{
					Singleton<VFXManager>.Instance.Unload(_vfx);
					return;
				}
				if (this.VFX != null)
				{
					Singleton<VFXManager>.Instance.Unload(this.VFX);
					this.VFX = null;
				}
				this.VFX = _vfx;
				_vfx.transform.parent = trans;
				UnityUtils.SetLayerRecursively(_vfx.transform, LayerUtils.UITop, true);
				_vfx.transform.localPosition = pos;
				_vfx.transform.localScale = scale;
				_vfx.transform.localEulerAngles = rotation;
			}, new object[]
			{
				trans
			});
		}

		/// <summary>
		/// A hint is shown by scale one and hidden by scale zero. Guild and GuildUpgrade share the
		/// member-management hint, which is set from a single state query covering both types. Each
		/// transform is looked up again if its field is null.
		/// </summary>
		private void UpdateRedPoint(RedPointType type)
		{
			RedPointType redPointType = type;
			switch (redPointType)
			{
			case RedPointType.GuildGodBless:
				if (this.godBlessRedpoint == null)
				{
					this.godBlessRedpoint = base.rootTransform.Find("BtnNSZF/point");
				}
				this.godBlessRedpoint.localScale = ((!Singleton<RedPointManager>.Instance.GetRedPointState(new RedPointType[]
				{
					RedPointType.GuildGodBless
				})) ? Vector3.zero : Vector3.one);
				break;
			default:
				if (redPointType != RedPointType.Guild && redPointType != RedPointType.GuildUpgrade)
				{
					if (redPointType == RedPointType.GuildPray)
					{
						if (this.goBtnQYHint == null)
						{
							this.goBtnQYHint = base.rootTransform.Find("BtnQY/Hint");
						}
						this.goBtnQYHint.localScale = ((!Singleton<RedPointManager>.Instance.GetRedPointState(new RedPointType[]
						{
							RedPointType.GuildPray
						})) ? Vector3.zero : Vector3.one);
					}
				}
				else
				{
					if (this.goBtnRYGLHint == null)
					{
						this.goBtnRYGLHint = base.rootTransform.Find("BtnRYGL/Hint");
					}
					this.goBtnRYGLHint.localScale = ((!Singleton<RedPointManager>.Instance.GetRedPointState(new RedPointType[]
					{
						RedPointType.Guild,
						RedPointType.GuildUpgrade
					})) ? Vector3.zero : Vector3.one);
				}
				break;
			}
		}

		/// <summary>
		/// recruitCD is unsigned, so it is held at 0 instead of being decremented; decrementing 0u
		/// would wrap around to uint.MaxValue.
		/// </summary>
		private void CountDown()
		{
			if (this.mgr.recruitCD <= 0u)
			{
				this.mgr.recruitCD = 0u;
			}
			else
			{
				this.mgr.recruitCD--;
			}
		}

		/// <summary>
		/// Reassigns mgr from the singleton on every call before reading from it.
		/// </summary>
		public void UpdateUI()
		{
			this.mgr = Singleton<GuildManager>.Instance;
			// Example: denoter 2 selects the sprite "ArmySign_2".
			this.spIcon.spriteName = "ArmySign_" + this.mgr.denoter;
			this.lblName.text = this.mgr.guildName;
			this.lblMoney.text = this.mgr.resource.ToString();
			this.lblLiveness.text = this.mgr.liveness.ToString();
			// Shown as current over maximum, for example "12/30".
			this.lblNum.text = this.mgr.memberNumber + "/" + this.mgr.maxMemberNumber;
			// An empty or null notice shows the tap-to-change prompt in its place.
			this.lblDesc.text = (string.IsNullOrEmpty(this.mgr.notice) ? TextManager.GetText_S(TextDef.guild_taptochange) : this.mgr.notice);
			UILabel levelLabel = this.lblLv;
			int level = this.mgr.guildLevel;
			levelLabel.text = level.ToString();
			// The upgrade button is shown only for guildTitle 9 or 3.
			this.goBtnJTSJ.SetActive(this.mgr.guildTitle == 9 || this.mgr.guildTitle == 3);
		}

		/// <summary>
		/// vfxID 0 means no effect is playing. Any earlier effect is unloaded before the new one
		/// starts, so at most one of these is held at a time.
		/// </summary>
		public void ShowImproveVfx()
		{
			if (this.vfxID != 0u)
			{
				Singleton<VFXManager>.Instance.Unload(this.vfxID);
			}
			this.vfxID = Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_82", new Vector3(0.3f, 0f, 0f), LayerUtils.UITop, null, 1f, 0.4f, false, true);
		}

		/// <summary>
		/// The texture loads asynchronously. When the tPanel check passes, the texture is applied,
		/// if both it and the UITexture exist, and recorded in m_dynaUsedTextures; otherwise the
		/// texture is unloaded right away.
		/// </summary>
		private void InitBgPic()
		{
			MyGuildPanel tPanel = this;
			TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_30", delegate(UnityEngine.Object retObject)
			{
				Texture2D retTex = retObject as Texture2D;
				if (tPanel != null)
				{
					UITexture uITexture = base.rootTransform.FindChild("Texture").GetComponent<UITexture>();
					if (uITexture != null && retTex != null)
					{
						uITexture.mainTexture = retTex;
					}
					m_dynaUsedTextures.Add(retTex);
				}
				else
				{
					TextureLoader.UnloadTexture(ref retTex);
				}
				tPanel = null;
			}, 0);
		}

		/// <summary>
		/// Stops the repeating CountDown and unregisters UpdateRedPoint with the same four types it
		/// was registered with. The guard skips unregistering when the RedPointManager instance is
		/// already gone.
		/// </summary>
		protected override void OnPreDestroy()
		{
			base.CancelInvoke("CountDown");
			if (Singleton<RedPointManager>.Instance != null)
			{
				Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(new RedPointManager.UpdateRedPointUI(this.UpdateRedPoint), new RedPointType[]
				{
					RedPointType.GuildGodBless,
					RedPointType.Guild,
					RedPointType.GuildUpgrade,
					RedPointType.GuildPray
				});
			}
		}

		/// <summary>
		/// Phase 1 and phase 3 of the NewGuildBattle activity each have their own tip text; every
		/// other phase clears the label.
		/// </summary>
		public void SetGuildBattleTips()
		{
			GS2U_ActivityState activityState = Singleton<DailyManager>.Instance.GetActivityState(ActivityType.NewGuildBattle);
			if (activityState.m_phase == 1u)
			{
				this.guildBattleTips.text = TextManager.GetText_S(TextDef.GuildBattle_strings_1);
			}
			else if (activityState.m_phase == 3u)
			{
				this.guildBattleTips.text = TextManager.GetText_S(TextDef.GuildBattle_strings_2);
			}
			else
			{
				this.guildBattleTips.text = "";
			}
		}
	}
}
