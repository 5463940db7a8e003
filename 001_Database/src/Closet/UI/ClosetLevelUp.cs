/*
 * Shows the closet level-up popup: the current closet level, the score against the experience
 * needed for the next level, and each of five battle stats before and after the level's configured
 * bonus. The constructor finds the highest configured level first, because both refresh methods
 * compare against it. It then subscribes to the manager's level-up event and to the player's
 * attribute and battle-stat signals, and draws the first state. Each redraw ends by invoking
 * RefrashAction so the owning panel can update its own score label. Release removes every
 * subscription made in the constructor.
 */
using Closet.Model;
using Locale;
using UnityEngine;
using Common;

namespace Closet.UI
{
	/// <summary>
	/// Registered in the shared area registry under CpLevelUp, so building a second instance
	/// replaces the first one's entry.
	/// </summary>
	internal class ClosetLevelUp : ClosetUIBase
	{
		/// <summary>
		/// Score and required experience from the last RefrashScore call, read by the level-up
		/// click handler.
		/// </summary>
		private int m_score;

		private int m_exp;

		/// <summary>
		/// Highest Level found in the collection-level config, or 0 when the config has no rows.
		/// </summary>
		private int mMaxLevel;

		public System.Action RefrashAction;

		public ClosetLevelUp(Transform node, ClosetPanelCenter panelCenter, Transform root)
			: base(node, root, eClosetUIType.CpLevelUp)
		{
			// Must run before RefrashLevel and RefrashScore below, since both compare against
			// mMaxLevel.
			ComputeMaxLevel();
			node.gameObject.SetActive(true);
			// Closing hides the popup, brings the center player model back, which the constructor
			// hid, and lets the owner refresh.
			UIEventListener.Get(node.FindChild("close").gameObject).onClick = delegate
			{
				node.gameObject.SetActive(false);
				panelCenter.ShowPlayer(true);
				if (RefrashAction != null)
				{
					RefrashAction();
				}
			};
			UIEventListener.Get(node.FindChild("levelup").gameObject).onClick = delegate
			{
				// A level-up request is sent only when the stored score covers the required
				// experience; otherwise a prompt is shown and a sound is played.
				if (m_score >= m_exp)
				{
					mManager.LevelUp();
				}
				else
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.fashion_string_1));
					EventSound.play(22);
				}
			};
			// Stretches the optional background mask to cover the whole UI screen.
			UISprite mask = GameUtil.GetComponent<UISprite>(node, "Mask");
			if (mask != null)
			{
				mask.width = GameUtil.GetUIScreenWidth();
				mask.height = GameUtil.GetUIScreenHeight();
			}
			panelCenter.ShowPlayer(false);
			mManager.CloseLevelUpEvent += MManager_CloseLevelUpEvent;
			Game.Sig.property.slot_AttributeChange_int += Property_slot_AttributeChange_int;
			Game.Sig.property.slot_BattleProp += Property_slot_BattleProp;
			// At this point RefrashAction is still null when the owner assigns it after
			// construction, so these first draws do not notify the owner.
			RefrashLevel(mLP.props.GetBaseProp<uint>(RolebaseAttribute.PriProp_ClosetLevel));
			RefrashScore(mLP.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetScore));
		}

		protected override void Release()
		{
			mManager.CloseLevelUpEvent -= MManager_CloseLevelUpEvent;
			Game.Sig.property.slot_AttributeChange_int -= Property_slot_AttributeChange_int;
			Game.Sig.property.slot_BattleProp -= Property_slot_BattleProp;
		}

		/// <summary>
		/// Keeps the largest Level seen. For example, config levels 1, 2 and 5 leave mMaxLevel at
		/// 5.
		/// </summary>
		private void ComputeMaxLevel()
		{
			foreach (Database.CfgfashionCollectionLevel all in Database.CfgfashionCollectionLevel.GetAll())
			{
				mMaxLevel = ((mMaxLevel <= all.Level) ? all.Level : mMaxLevel);
			}
		}

		/// <summary>
		/// Called with the new level once a level-up completes; plays a sound and redraws the level
		/// and stat rows.
		/// </summary>
		private void MManager_CloseLevelUpEvent(uint level)
		{
			EventSound.play(31);
			RefrashLevel(level);
		}

		/// <summary>
		/// Ignores changes to any character other than the local player.
		/// </summary>
		private void Property_slot_AttributeChange_int(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
		{
			if (owner != mLP)
			{
				return;
			}
			if (type == RolebaseAttribute.PriProp_ClosetScore)
			{
				RefrashScore(value);
			}
			// A level change also changes the required experience, so the score line is redrawn
			// from the stored score rather than from this event's value.
			if (type == RolebaseAttribute.PriProp_ClosetLevel)
			{
				RefrashLevel((uint)value);
				RefrashScore((int)mLP.props.GetBaseProp<uint>(RolebaseAttribute.PriProp_ClosetScore));
			}
		}

		/// <summary>
		/// Any change to one of the five displayed stats redraws the before and after rows through
		/// RefrashLevel.
		/// </summary>
		private void Property_slot_BattleProp(PelnoTra.Character owner, AllBattleProp type, float value)
		{
			if (type == AllBattleProp.PriProp_HP || type == AllBattleProp.PriProp_PhysicalAttack || type == AllBattleProp.PriProp_MagicAttack || type == AllBattleProp.PriProp_PhysicalDefence || type == AllBattleProp.PriProp_MagicDefence)
			{
				RefrashLevel(mLP.props.GetBaseProp<uint>(RolebaseAttribute.PriProp_ClosetLevel));
			}
		}

		private void RefrashScore(int score)
		{
			// The level is clamped into 0..mMaxLevel before the config lookup. For example, with
			// mMaxLevel 10 and a stored level of 12, level is 10 and level 10's Exp is used.
			int level = Mathf.Clamp((int)mLP.props.GetBaseProp<uint>(RolebaseAttribute.PriProp_ClosetLevel), 0, mMaxLevel);
			// At or above the top level, the score line and the level-up button are hidden and the
			// tips node is shown in their place.
			if (level >= mMaxLevel)
			{
				mRoot.transform.Find("score").gameObject.SetActive(false);
				mRoot.transform.Find("levelup").gameObject.SetActive(false);
				mRoot.transform.Find("tips").gameObject.SetActive(true);
			}
			Database.CfgfashionCollectionLevel cfgfashionCollectionLevel = Database.CfgfashionCollectionLevel.Get(level);
			// A level with no config row needs 0 experience, so any score of 0 or more counts as
			// enough.
			int exp = (cfgfashionCollectionLevel != null) ? cfgfashionCollectionLevel.Exp : 0;
			m_score = score;
			m_exp = exp;
			UILabel scoreLabel = GameUtil.GetComponent<UILabel>(mRoot, "score/score");
			if (scoreLabel != null)
			{
				scoreLabel.text = $"{score}/{exp}";
			}
			if (mRoot != null)
			{
				// The button listener is enabled only while score is at least exp. For example,
				// score 80 with exp 100 gives false.
				GameUtil.GetComponent<UIEventListener>(mRoot, "levelup").enabled = score >= exp;
			}
			if (RefrashAction != null)
			{
				RefrashAction();
			}
		}

		/// <summary>
		/// Below the top level, the stat rows show current and projected values; at exactly
		/// mMaxLevel they show only the current values.
		/// </summary>
		private void RefrashLevel(uint level)
		{
			GameUtil.GetComponent<UILabel>(mRoot, "level").text = level + TextManager.GetText_S(TextDef.level);
			if (mMaxLevel != level)
			{
				ShowFuture();
			}
			else
			{
				ShowNow();
			}
			if (RefrashAction != null)
			{
				RefrashAction();
			}
		}

		/// <summary>
		/// Uses the config row of the stored level. Each "before" label shows the current stat
		/// truncated to an int, and each "after" label shows the current stat plus the bonus that
		/// GetCfgAtt finds for that row's id.
		/// </summary>
		private void ShowFuture()
		{
			Database.CfgfashionCollectionLevel cfgfashionCollectionLevel = Database.CfgfashionCollectionLevel.Get((int)mLP.props.GetBaseProp<uint>(RolebaseAttribute.PriProp_ClosetLevel));
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemA/before").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_HP)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemB/before").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_PhysicalAttack)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemC/before").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_MagicAttack)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemD/before").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_PhysicalDefence)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemE/before").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_MagicDefence)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemA/after").text = ((int)(mLP.props.GetBattleProp(AllBattleProp.PriProp_HP) + GetCfgAtt(cfgfashionCollectionLevel.Attribute, 135f))).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemB/after").text = ((int)(mLP.props.GetBattleProp(AllBattleProp.PriProp_PhysicalAttack) + GetCfgAtt(cfgfashionCollectionLevel.Attribute, 136f))).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemC/after").text = ((int)(mLP.props.GetBattleProp(AllBattleProp.PriProp_MagicAttack) + GetCfgAtt(cfgfashionCollectionLevel.Attribute, 137f))).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemD/after").text = ((int)(mLP.props.GetBattleProp(AllBattleProp.PriProp_PhysicalDefence) + GetCfgAtt(cfgfashionCollectionLevel.Attribute, 138f))).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemE/after").text = ((int)(mLP.props.GetBattleProp(AllBattleProp.PriProp_MagicDefence) + GetCfgAtt(cfgfashionCollectionLevel.Attribute, 139f))).ToString();
		}

		/// <summary>
		/// At the top level only the "after" labels remain, holding the current stats. The "before"
		/// labels, middle sprites and level-up button are hidden, and the tips node is shown.
		/// </summary>
		private void ShowNow()
		{
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemA/after").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_HP)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemB/after").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_PhysicalAttack)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemC/after").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_MagicAttack)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemD/after").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_PhysicalDefence)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemE/after").text = ((int)mLP.props.GetBattleProp(AllBattleProp.PriProp_MagicDefence)).ToString();
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemA/before").gameObject.SetActive(false);
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemB/before").gameObject.SetActive(false);
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemC/before").gameObject.SetActive(false);
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemD/before").gameObject.SetActive(false);
			GameUtil.GetComponent<UILabel>(mRoot, "backB/ItemE/before").gameObject.SetActive(false);
			GameUtil.GetComponent<UISprite>(mRoot, "backB/ItemA/middle").gameObject.SetActive(false);
			GameUtil.GetComponent<UISprite>(mRoot, "backB/ItemB/middle").gameObject.SetActive(false);
			GameUtil.GetComponent<UISprite>(mRoot, "backB/ItemC/middle").gameObject.SetActive(false);
			GameUtil.GetComponent<UISprite>(mRoot, "backB/ItemD/middle").gameObject.SetActive(false);
			GameUtil.GetComponent<UISprite>(mRoot, "backB/ItemE/middle").gameObject.SetActive(false);
			mRoot.transform.Find("levelup").gameObject.SetActive(false);
			mRoot.transform.Find("tips").gameObject.SetActive(true);
		}

		/// <summary>
		/// Reads data as rows of [id, value] and returns the value of the first row whose id equals
		/// attid. For example, rows {135, 20} and {136, 5} with attid 136 give 5. A null, empty or
		/// unmatched table gives 0.
		/// </summary>
		private float GetCfgAtt(float[][] data, float attid)
		{
			if (data == null)
			{
				return 0f;
			}
			if (data.Length == 0)
			{
				return 0f;
			}
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i][0] == attid)
				{
					return data[i][1];
				}
			}
			return 0f;
		}
	}
}
