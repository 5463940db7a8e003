/*
 * Keeps a character's overlay in step with the character. Construction picks the data type through
 * HUDBase. Only when a scheme exists does it cache the local player, read the character in Init
 * and push its texts in InitHUD. Each Update removes the overlay through HUDManager once the
 * character is gone and skips dead or sleeping characters. Otherwise it repositions the overlay,
 * hides or shows it by range and monster rules, rebuilds it when the friend/team check changes its
 * type, and runs the timers. Attribute hooks rebuild, reposition or fill bars as property events
 * arrive.
 */
using PelnoTra;
using Database;

using UnityEngine;
using Common;

namespace HUDSys
{
	internal class HUDDataCharacter : HUDData
	{
		/// <summary>
		/// Title text, colour and sprite are cached by the SetString and SetSprite overrides, so
		/// InitHUD can reapply them to a rebuilt object.
		/// </summary>
		private string mTitleName;

		private string mTitleSprite;
		private UnityEngine.Color mTitleColor;
		/// <summary>
		/// 是否为当前玩家选择的目标
		/// </summary>
		private bool mIsTarget;
		private bool mIsMonsterBoss;
		private bool mIsMonster;

		private Network.NetMessageReg mMsgReger;

		/// <summary>
		/// Built from HUDBase's maximum kill value and the character's current one. A kill-value
		/// event rebuilds the overlay only when SetCurrent returns true.
		/// </summary>
		private Common.CommonHelper.ThresholdValueTrigger mTVTrigger;

		private float mBloodValue = 1;

        public override PelroTo.Entity Host
        {
            get { return mCharacter; }
        }

		private PelnoTra.Character mCharacter;

		private PelnoTra.Character mLocalPlayer;
		public HUDDataCharacter(PelnoTra.Character character)
			: base(Singleton<HUDBase>.Instance.GetHUDDataType(character))
		{
			// With no character or no scheme the constructor stops here, leaving mCharacter null
			// and mHostCode 0. The first Update then asks HUDManager to remove code 0.
			if (character == null) return;

			if (mHUDObject == null) return;

            mLocalPlayer = GameUtil.GetLocalPlayer();

			Init(character);

			RefrashLocation();
		}

		public override void Release()
		{
			base.Release();
		}

		private void Init(PelnoTra.Character character)
		{
			mCharacter = character;
			mHostCode = mCharacter.code;

			mIsMonster = mCharacter is Monster;

			if (mIsMonster)
			{
				Monster monster = mCharacter as Monster;
				if (monster != null)
				{
					var cfg = Cfgmonster.Get(monster.id);
					// A config MonsterType of 1 marks a boss, which ShowSelectedMonsterHUD keeps
					// visible while in range.
					if (cfg != null)
						mIsMonsterBoss = (cfg.MonsterType == 1);
				}
			}

			mIsTarget = character.code == Singleton<HUDManager>.Instance.PlayerCurTarget;

			mHead = mCharacter.skin.HUDSlot;
			if (mHead == null)
			{
				UnityEngine.Transform root = character.skin.root;
				if (root.childCount > 0)
				{
					root = root.GetChild(0);
				}
			}

			InitHUD();

			mTVTrigger = new Common.CommonHelper.ThresholdValueTrigger(
				Singleton<HUDBase>.Instance.PlayerKillValueMax,
				mCharacter.props.GetBaseProp<int>(RolebaseAttribute.PubProb_PlayerKillValue));
		}

		/// <summary>
		/// The head slot is re-read on each call. Without one, HUDBase supplies a head position.
		/// Either way the fixed offset is added before RefrashHUDPos maps the result to the HUD
		/// position.
		/// </summary>
		public override bool RefrashLocation()
		{
			if (mHUDObject == null) return false;

			mHead = mCharacter.skin.HUDSlot;
			UnityEngine.Vector3 headPos = mHead == null ?
				Singleton<HUDBase>.Instance.GetEntityHeadPos(mCharacter) + HUDConstVariable.HUDHeapOffset
				: mHead.position + HUDConstVariable.HUDHeapOffset;

			mHUDLocation = Singleton<HUDBase>.Instance.RefrashHUDPos(headPos);

			mHUDObject.SetLocation(mHUDLocation);

			return true;
		}

        public override void RefrashHost(PelroTo.Entity entity)
        {
            if (entity is PelnoTra.Character)
            {
                Init(entity as PelnoTra.Character);
            }
        }

		public override void Refrash()
		{
			Init(mCharacter);
		}

		public override void Update()
		{
			base.Update();
			if (mCharacter == null)
			{
				Singleton<HUDManager>.Instance.RemoveHUD(mHostCode);
				return;
			}

			// Dead or sleeping characters keep their last position and visibility, and their
			// dialogue and pliz timers pause.
			if (mCharacter.IsDeadOrSleep())
				return;

			if (mCharacter.props == null)
				return;

			if (mHUDObject == null)
				return;

			RefrashLocation();

			SysHideControl();

			TriggerCheckFriendAndTeam();

			DetailRefrash();
		}

		/// <summary>
		/// 上次角色是否在可视距离内
		/// </summary>
		/// <returns></returns>
		private bool CharacterInRang()
		{
			if (mCharacter.IsLocal())
				return true;

			if (mLocalPlayer == null)
			{
				mLocalPlayer = GameUtil.GetLocalPlayer();
				if (mLocalPlayer == null)
					return false;
			}

			UnityEngine.Vector2 localPos = mLocalPlayer.position2d;
			UnityEngine.Vector2 targetPos = mCharacter.position2d;
			UnityEngine.Vector2 disPos = targetPos - localPos;
			// Beyond 30 units from the local player on the ground plane, the character counts as
			// out of sight.
			if (disPos.magnitude > 30f)
				return false;

			UnityEngine.Vector3 temp = WorldState.activeScene.camera.transform.forward;
			var dir = new UnityEngine.Vector2(temp.x, temp.z);
			// Angle between the direction to the target and the camera's forward flattened to XZ.
			// A target straight ahead gives 0 and one directly to the side gives 90, past the 60
			// limit. A target at the player's exact position normalizes to zero and also gives 90.
			float ang = UnityEngine.Mathf.Acos(UnityEngine.Vector2.Dot(disPos.normalized, dir)) * UnityEngine.Mathf.Rad2Deg;
			if (ang > 60f)
				return false;

			return true;
		}

		/// <summary>
		/// SysHide is called only when the stored flag differs from the wanted state. In range, the
		/// monster rule is tried before the plain show.
		/// </summary>
		private void SysHideControl()
		{
            if (!CharacterInRang())
            {
                if (!mSysHideProterty)
                {
                    SysHide(true);
                    return;
                }
            }
            else
            {
			    if (ShowSelectedMonsterHUD())
			    {
				    return;
			    }

                if (mSysHideProterty)
                {
				    SysHide(false);
                    return;
                }
            }
		}

		/// <summary>
		/// Returns true for any monster once the character and local player exist, meaning the rule
		/// decided. A stored flag equal to the wanted-visible flag means the state is wrong. A
		/// hidden targeted normal monster (true == true) gets SysHide(false), and a shown
		/// untargeted one (false == false) gets SysHide(true).
		/// </summary>
		private bool ShowSelectedMonsterHUD()
		{
			if (mCharacter == null)
				return false;

			if (mLocalPlayer == null)
				return false;

			if (!mIsMonster)
				return false;

			//Boss战只显示Boss怪的HUD
			if (mIsMonsterBoss)
			{
				if (mSysHideProterty == mIsMonsterBoss)
				{
					SysHide(!mIsMonsterBoss);
				}
			}
			//普通战显示被当前玩家选中的怪的HUD
			else
			{
				if (mSysHideProterty == mIsTarget)
				{
					SysHide(!mIsTarget);
				}
			}
			return true;
		}

		private void TriggerCheckFriendAndTeam()
		{
            // Runs only while HUDBase's trigger flag is set and the scheme type has the Player
            // bit. It rebuilds when the freshly computed type differs or mDataChange is set. The
            // old object is released before Reset, so a type with no scheme leaves none.
            if (Singleton<HUDBase>.Instance.IsTriggerCheckFT && (mHUDObject.Scheme.HUDDataType & eHUDDataType.Player) == eHUDDataType.Player)
			{
				eHUDDataType tempDataType = Singleton<HUDBase>.Instance.GetHUDDataType(mCharacter);
				if (mHUDObject.Scheme.HUDDataType == tempDataType && !mDataChange)
				{
					return;
				}

				if (mHUDObject != null)
				{
					mHUDObject.Release();
					mHUDObject = null;
				}

				Reset(tempDataType);

				InitHUD();
			}
		}

		private void InitHUD()
		{
			if (mHUDObject == null)
				return;

			string name = mCharacter.props.GetBaseProp<string>(RolebaseAttribute.Name);

			mHUDObject.SetString(mCharacter.props.GetBaseProp<string>(RolebaseAttribute.GuildName), eHUDElement.guildName);
            mHUDObject.SetString(Singleton<HUDBase>.Instance.GetNameStr(mCharacter), Singleton<HUDBase>.Instance.GetNameColor(mCharacter), eHUDElement.nameplate);
			mHUDObject.SetString(mTitleName, mTitleColor, eHUDElement.title);
			mHUDObject.SetSprite(mTitleSprite, eHUDElement.title);
			mHUDObject.SetName(name);
            Singleton<HUDBase>.Instance.RefrashTitle(mCharacter, RolebaseAttribute.TitleSlot1);

			RefrashLocation();

			ForceHide(mHUDObject.Scheme.Hide);
		}

		internal override void Property_slot_AttributeChange_float(Character owner, RolebaseAttribute type, float value)
		{
			if (mHUDObject == null)
				return;

			if (owner != mCharacter)
				return;

			switch (type)
			{
				case RolebaseAttribute.PubProp_SkillImerSpd:
				case RolebaseAttribute.PubProp_BreakIsCntSpd:
					RefrashLocation();
					break;

				default:
					break;
			}
		}

		internal override void Property_slot_AttributeChange_int(Character owner, RolebaseAttribute type, int value, bool relativeValue)
		{
			if (mHUDObject == null)
				return;

			if (owner != mCharacter)
				return;

			switch (type)
			{
				case RolebaseAttribute.PubProp_HeadEmoticonIcon://头顶动作
					if (!mCharacter.skin.hideTransform)//不是在变身状态
						SetPliz(value, 0);
					break;
				// Rebuilds with a freshly computed data type only when the trigger reports a
				// threshold crossing.
				case RolebaseAttribute.PubProb_PlayerKillValue:
					if (!mTVTrigger.SetCurrent(value))
						break;
					Reset(Singleton<HUDBase>.Instance.GetHUDDataType(mCharacter));
					InitHUD();
					break;
				case RolebaseAttribute.Camp:
					Reset(Singleton<HUDBase>.Instance.GetHUDDataType(mCharacter));
					InitHUD();
					break;
                case RolebaseAttribute.PerformanceHp:
                    // Reads the stored HP percent rather than the event value and divides it by
                    // 100, so 45 becomes 0.45.
                    int hpPercent = mCharacter.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
                    mHUDObject.SetFloat(((float)hpPercent / 100), eHUDElement.bloodBar);
                    break;
				case RolebaseAttribute.MpPerecnt:
					mHUDObject.SetFloat(((float)value / 100), eHUDElement.skinBar);
					break;
				default:break;
			}
		}

		internal override void Property_slot_AttributeChange_str(Character owner, RolebaseAttribute type, string value)
		{
			if (mHUDObject == null)
				return;

			if (owner != mCharacter)
				return;

			// A name change redraws the nameplate. A guild change raises HUDBase's trigger flag so
			// the next Update runs the friend/team check. Every string change sets mDataChange, so
			// the next run of that check rebuilds even when the type is the same.
			if (type == RolebaseAttribute.Name)
			{
                mHUDObject.SetString(Singleton<HUDBase>.Instance.GetNameStr(mCharacter), Singleton<HUDBase>.Instance.GetNameColor(mCharacter), eHUDElement.nameplate);
			}
			else if (type == RolebaseAttribute.GuildName)
			{
				Singleton<HUDBase>.Instance.IsTriggerCheckFT = true;
			}

			mDataChange = true;
		}

		internal override void Player_slot_PlayerTargetChanged(ulong targetCode)
		{
			if (mCharacter != null)
			{
				// Only the flag changes here; ShowSelectedMonsterHUD applies it on the next
				// Update.
				mIsTarget = mCharacter.code == targetCode;
			}
		}

        public override void SetString(string var, Color color, eHUDElement element)
		{
			base.SetString(var, color, element);
			if (element == eHUDElement.title)
			{
				mTitleName = var;
				mTitleColor = color;
			}
		}

        public override void SetSprite(string var, eHUDElement element)
		{
			base.SetSprite(var, element);
			if (element == eHUDElement.title)
			{
				mTitleSprite = var;
			}
		}
	}
}
