/*
 * Tracks god-weapon levels from server messages and registers weapon skills with the skill
 * component. Initialize binds the handlers for three message types. The init message fills the
 * per-weapon dictionary, and a level-up result updates one entry, re-adds its skill, refreshes
 * WeaponImprovePanel, plays an effect and a sound, and emits a transform-info signal. Queries
 * check whether a weapon can level up from bag counts and pick career-specific skill ids and
 * attributes. Uninitialize disposes the bindings and clears the data.
 */
using System.Collections.Generic;
using Database;
using PelroTo;
using PelnoTra;
using Game;
using Common;

public class WeaponImproveManager : Singleton<WeaponImproveManager>
{
    public static int weaponCount = 6;
    #region Fields

    private const int weaponId = 1;

    /// <summary>
    /// Earliest Time.time for the next level-up effect, so the effect plays at most once every 1.5
    /// seconds.
    /// </summary>
    private float vfxTime = 0;
    #endregion

    #region WeaponLevelUpInfo
    public class WeaponInfo
    {
        public int id = 0;
        public int skillLv = 0;
        public int weaponLv = 0;
        public uint skillId;
        public int expLeft = 0;

        public uint wakeSkillID;
        public ushort wakeSkillLv;
    }

    /// <summary>
    /// Keyed by weapon id; GetWeaponInfoById also adds empty entries here on lookup.
    /// </summary>
    public Dictionary<int, WeaponInfo> m_weaponInfo = new Dictionary<int, WeaponInfo>();
    uint m_wakeSkillExpLeft;
    ushort m_wakeSkillLv;
    private int m_wakeSkillID = 0;

	/// <summary>
	/// The Career prop divided by 100 is a 1-based index into skillIDs. Example: career 201 gives
	/// index 2, so skillIDs[1] is returned. It returns 0 when the scene, player or props are
	/// missing or the index is out of range.
	/// </summary>
	public static int getSkillIDFromSkillIDs (int[] skillIDs){
		PelnoTra.Scene activeScene = WorldState.activeScene;
		if(activeScene == null){
			return 0;
		}

		PelnoTra.LocalPlayer  player = activeScene.GetLocalPlayer();
		if(player == null){
			return 0;
		}

		if(player.props == null){
			return 0;
		}
        int career = player.props.GetBaseProp<int>(RolebaseAttribute.Career) / 100; 

		if(career > 0 && skillIDs.Length >= career){
			return skillIDs[career - 1];
		}else{
			return 0;
		}
	}
    #endregion

    #region Network

    private Network.NetMessageReg m_msgReg;

    public override void Initialize()
    {
        m_msgReg = new Network.NetMessageReg(new KeyValuePair<Network.Messages.MessageType, Network.NetMessageHandler>[]
        {
            Network.NetMessageReg.Bind<Network.Messages.GS2U_InitGodWeapon>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_LevelUpGodWeaponResult>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_LevelUpGodWeaponSkillResult>(OnNetMessage)
        });
    }

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        UninitializeData();
    }
    //解绑协议后，只清除数据，保留协议接口绑定
    public void UninitializeData()
    {
        // m_lastUpdateWeaponInfo is not reset here and keeps its last values.
        m_weaponInfo.Clear();
        vfxTime = 0;
        m_wakeSkillExpLeft = 0;
        m_wakeSkillLv = 0;
        m_wakeSkillID = 0;
    }
    private void OnNetMessage(Network.Messages.GS2U_InitGodWeapon msg)
    {
        if (msg != null && msg.m_infos != null)
        {
            var weaponList = msg.m_infos;
            for (int i = 0; i < weaponList.Count; ++i)
            {
                var info = new WeaponInfo();
                info.id = weaponList[i].m_weaponID;
                info.skillLv = weaponList[i].m_skillLevel;
                info.weaponLv = weaponList[i].m_weaponLevel;

                // An existing entry for the same id is replaced, and its skill is added with isNew
                // false.
                m_weaponInfo[info.id] = info;
                AddSkill(info, false);
            }
        }
    }
    WeaponInfo m_lastUpdateWeaponInfo = new WeaponInfo();
    private void OnNetMessage(Network.Messages.GS2U_LevelUpGodWeaponResult msg)
    {
        if (msg != null)
        {
            // Never null, because a missing id gets a new entry; the skill level is set equal to
            // the weapon level.
            var info = GetWeaponInfoById(msg.m_weaponID);
            info.weaponLv = msg.m_weaponLevel;
            info.skillLv = msg.m_weaponLevel;

            GetWakeSkillLv();
            // GetActiveSkill returns this same object, so it reflects the weapon that leveled up
            // last.
            m_lastUpdateWeaponInfo.id = msg.m_weaponID;
            m_lastUpdateWeaponInfo.wakeSkillID = msg.m_weaponLevel;
            m_lastUpdateWeaponInfo.skillLv = msg.m_weaponLevel;
            AddSkill(info, true);

			WeaponImprovePanel.UpdateWeaponInfo (info);
            // Levels above 1 play g_23 at most once every 1.5 s, lower levels play g_24 every
            // time, and the sound plays in both cases.
            if (msg.m_weaponLevel > 1)
            {
                if (vfxTime < UnityEngine.Time.time)
                {
                    // Example: a level-up at time 10.0 blocks the effect until after 11.5.
                    vfxTime = UnityEngine.Time.time + 1.5f;
                    //特效
                    Singleton<VFXManager>.Instance.PlayAt(
                        "ui/g_23", new UnityEngine.Vector3(0, 0, 0), LayerUtils.UITop, null, 1.0f, 1f, false);
                }
                EventSound.play(EventSound.TEvent.PhaseFinish);
            }
            else
            {
                Singleton<VFXManager>.Instance.PlayAt(
                    "ui/g_24",new UnityEngine.Vector3(0,0,0), LayerUtils.UITop, null, 1.0f, 1f, false);    
                EventSound.play(EventSound.TEvent.PhaseFinish);
            
            
            }
			Sig.player.emit_TransformInfoChanged();
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_LevelUpGodWeaponSkillResult msg)
    {
    }

    #endregion

    public bool SomeWeaponLevelUpAble()
    {
        if(!MainMenuPanel.IsMenuActive(TMenuType.WeaponImprove))
        {
            return false;
        }

        for (int i = 0; i < 6; i++)
        {
            if(WeaponLevelUpAble(i + 1))
            {
                return true;
            }
        }
        return false;
    }

    public bool WeaponLevelUpAble(int weaponId)
    {
        var info = Singleton<WeaponImproveManager>.Instance.GetWeaponInfoById(weaponId);
        if (info == null) return false;

        // Uses the config for the next level; when no such config exists, the weapon cannot level
        // up.
        Cfgshenqi data = Cfgshenqi.GetByIdAndLevel(info.id, info.weaponLv + 1);
        if (data == null) return false;

        // Checks only the first required item (bag 0) and the first money entry (bag 1) against
        // their needed counts.
        if (data.NeedItem.Length != 0 && Goods.BackpackInfoManager.GetItemNum(0, data.NeedItem[0].id, false) < data.NeedItem[0].needNum) return false;
        if (data.NeedMoney.Length != 0 && Goods.BackpackInfoManager.GetItemNum(1, data.NeedMoney[0].id, false) < data.NeedMoney[0].needNum) return false;

        return true;
    }

    private void AddSkill(WeaponInfo info, bool isNew)
    {
        // The skill id comes from the config at the current level and the player's career, and
        // stays unchanged when no config matches.
        Cfgshenqi data = Cfgshenqi.GetByIdAndLevel(info.id, info.weaponLv);
        if (data != null) info.skillId = (uint)getSkillIDFromSkillIDs(data.skill);
        //使用硬编码阻断武器1以外的武器技能加载
        if (info.skillId != 0 && info.id == 1 && info.skillLv > 0)
        {
            SkillComponent skillComp = LPersistentData.skillStatus as SkillComponent;
            if(skillComp != null)
			{
                skillComp.SetSkillInfo(info.skillId,isNew);
				Sig.skill.emit_PreLoadSkill(info.skillId);
			}
        }
    }

    public int GetWakeSkillLv()
    {
        return 0;
    }

    /// <summary>
    /// Fills the shared object with the wake-skill fields and returns it, so every caller sees the
    /// same instance.
    /// </summary>
    public WeaponInfo GetActiveSkill()
    {
        GetWakeSkillLv();
        m_lastUpdateWeaponInfo.wakeSkillID = (uint)m_wakeSkillID;
        m_lastUpdateWeaponInfo.wakeSkillLv = m_wakeSkillLv;
        m_lastUpdateWeaponInfo.expLeft = (int)m_wakeSkillExpLeft;
        return m_lastUpdateWeaponInfo;
    }

    public bool HasActiveGodWeapon()
    {
        // True as soon as any weapon has a level above 0.
        foreach (var p in m_weaponInfo)
        {
            if (p.Value.weaponLv > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates and stores an entry with only the id set when none exists, so later lookups return
    /// that same object.
    /// </summary>
    public WeaponInfo GetWeaponInfoById(int id)
    {
        WeaponInfo info = null;
        if (!m_weaponInfo.TryGetValue(id, out info))
        {
            info = new WeaponInfo();
            info.id = id;
            m_weaponInfo[id] = info;
        }
        return info;
    }


    public static Database.TProperty[] GetAttributeByCareer(Database.Cfgshenqi data, Career career)
    {
        Database.TProperty[] res = null;
        if (data != null)
        {
            // Keeps the hundreds of the career and adds 1. Example: 203 becomes 201. A value with
            // no matching case leaves res null.
            switch((Career)((int)career / 100 * 100 + 1))
            {
                case Career.Warrior:
                    res = data.PaladinAttribute;  break;
                case Career.Magician:
                    res = data.WizardAttribute; break;
                case Career.Bravo:
                    res = data.AssassinAttribute; break;
                case Career.SoulReaper:
                    res = data.SoulReaperAttribute; break;
                case Career.Mechanic:
                    res = data.MechanicAttribute; break;
            }
        }
        return res;
    }
}
