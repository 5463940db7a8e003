/*
 * Keeps a role's properties: base attributes stored by the base set under their RolebaseAttribute
 * number, a fixed array of battle props indexed by AllBattleProp, and the hatred, counter-attack
 * and duel state. Server syncs arrive through PropSync, which writes each entry with SetBaseProp,
 * so each synced value is stored and then signalled. The HP methods only clamp an upper bound when
 * the max HP battle prop is above zero, so they depend on battle props having been set first.
 * Tick, run by the owner, prunes hatred for roles its scene no longer finds.
 */
using System;
using System.Collections.Generic;
using Network.Messages;
using Database;

namespace PelnoTra
{
    /// <summary>
    /// 角色属性组件：基础属性（RolebaseAttribute）与战斗属性（AllBattleProp），以及仇恨、决斗、反击的状态。
    /// Every base write is broadcast on Game.Sig.property with the value's own type.
    /// </summary>
    public class RolePropertyComponent : PelroTo.EntityPropertySet
    {
        /// <summary>
        /// Sized to AllBattleProp.Count. The bounds checks below make an out-of-range prop read as
        /// 0 and drop its write.
        /// </summary>
        private float[] m_battleProps = new float[(int)AllBattleProp.Count];

        // 仇恨列表：callers sort it in place, so the top is kept apart.
        private List<ulong> m_hateList = new List<ulong>();
        /// <summary>
        /// 0 means no top. The top is the code added last, not a ranking; it is cleared when that
        /// code is removed or pruned by Tick.
        /// </summary>
        private ulong m_topHatredObject = 0;

        // 反击列表：who killed this role and may be hit back.
        private List<ulong> m_counterAttackList = new List<ulong>();

        /// <summary>
        /// 0 means no duel, which is what IsInDuel tests.
        /// </summary>
        private ulong m_duelCode = 0;
        /// <summary>
        /// Callers set this through the property when they send a request; SetDuelCode clears it
        /// when the answer arrives.
        /// </summary>
        private bool m_isInRequestDuelInterval = false;

        private float m_atkInterval = Character.Default_AttackInterval;
        private int m_atkWeaponId = 0;

        private PetState m_petAttackState = PetState.Active;

        public Character character
        {
            get { return owner as Character; }
        }

        #region 基础属性
        public T GetBaseProp<T>(RolebaseAttribute attr)
        {
            return GetBasePropsValue<T>((int)attr);
        }

        /// <summary>
        /// An attribute never written reads as defaultValue.
        /// </summary>
        public T GetBaseProp<T>(RolebaseAttribute attr, T defaultValue)
        {
            // The default is used only when the attribute has no entry. A stored zero or empty
            // value is returned as stored.
            if (!m_props.ContainsKey((int)attr))
                return defaultValue;
            return GetBasePropsValue<T>((int)attr);
        }

        public void SetBaseProp<T>(RolebaseAttribute attr, T value)
        {
            SetBasePropsValue<T>((int)attr, value);
            // The signal is sent after the value is stored, so listeners that read the property
            // back see the new value.
            Emit(attr, value);
        }

        private void Emit<T>(RolebaseAttribute attr, T value)
        {
            Character ch = character;
            object boxed = value;
            // The signal overload is chosen by the value's runtime type. A uint goes out on the
            // int signal and a long on the UInt64 one. Any other type, such as bool, is stored but
            // sends no signal.
            if (boxed is int)
                Game.Sig.property.emit_AttributeChange_int(ch, attr, (int)boxed, false);
            else if (boxed is uint)
                Game.Sig.property.emit_AttributeChange_int(ch, attr, (int)(uint)boxed, false);
            else if (boxed is float)
                Game.Sig.property.emit_AttributeChange_float(ch, attr, (float)boxed);
            else if (boxed is string)
                Game.Sig.property.emit_AttributeChange_str(ch, attr, (string)boxed);
            else if (boxed is ulong)
                Game.Sig.property.emit_AttributeChange_UInt64(ch, attr, (ulong)boxed);
            else if (boxed is long)
                Game.Sig.property.emit_AttributeChange_UInt64(ch, attr, (ulong)(long)boxed);
        }

        /// <summary>
        /// 服务器同步的属性：each list entry names its attribute by m_index.
        /// </summary>
        public void PropSync(GS2U_PropSync msg)
        {
            // Each list may be null and is then skipped. The lists are applied in a fixed order:
            // ints, int64s, floats, then strings. If one index appears in two lists, the later
            // list's value is the one left stored.
            if (msg.m_ints != null) {
                foreach (PropInt p in msg.m_ints)
                    SetBaseProp((RolebaseAttribute)p.m_index, p.m_value);
            }
            if (msg.m_int64s != null) {
                foreach (PropInt64 p in msg.m_int64s)
                    SetBaseProp((RolebaseAttribute)p.m_index, p.m_value);
            }
            if (msg.m_floats != null) {
                foreach (PropFloat p in msg.m_floats)
                    SetBaseProp((RolebaseAttribute)p.m_index, p.m_value);
            }
            if (msg.m_strs != null) {
                foreach (PropString p in msg.m_strs)
                    SetBaseProp((RolebaseAttribute)p.m_index, p.m_value);
            }
        }
        #endregion

        #region 战斗属性
        public float GetBattleProp(AllBattleProp type)
        {
            int index = (int)type;
            if (index < 0 || index >= m_battleProps.Length)
                return 0f;
            return m_battleProps[index];
        }

        public void SetBattleProp(AllBattleProp type, float value)
        {
            int index = (int)type;
            if (index < 0 || index >= m_battleProps.Length)
                return;
            m_battleProps[index] = value;
            Game.Sig.property.emit_BattleProp(character, type, value);
        }

        /// <summary>
        /// The list is indexed by AllBattleProp; entries past the known props are dropped.
        /// </summary>
        public void SetAllBattleProp(List<float> values)
        {
            // Only the overlap is copied. For example, with 5 values and 3 props, the first 3 are
            // copied; with fewer values than props, the rest keep their old values. One init
            // signal replaces the per-prop signals.
            int count = Math.Min(values.Count, m_battleProps.Length);
            for (int i = 0; i < count; ++i)
                m_battleProps[i] = values[i];
            Game.Sig.property.emit_AllBattlePropInit(character);
        }
        #endregion

        #region 血量表现
        /// <summary>
        /// Applies an HP change to the stored HP, kept within 0 and the max HP (PriProp_HP, when
        /// known): gives the change really applied and the resulting HP.
        /// </summary>
        public void ReCorrectHpChange(int change, out int realChange, out int realHp)
        {
            int hp = GetBaseProp<int>(RolebaseAttribute.Hp);
            // The sum is taken in long so a large change cannot overflow int. For example, hp 80,
            // change -100 and max 100 gives -20, clamped to 0, so realChange is -80. hp 90, change
            // +30 and max 100 gives 100, so realChange is 10. Nothing is written here.
            long newHp = (long)hp + change;
            float maxHp = GetBattleProp(AllBattleProp.PriProp_HP);
            if (maxHp > 0 && newHp > (long)maxHp)
                newHp = (long)maxHp;
            if (newHp < 0)
                newHp = 0;
            realHp = (int)newHp;
            realChange = realHp - hp;
        }

        /// <summary>
        /// Moves the shown HP (PerformanceHp) by change; int.MaxValue shows the stored HP itself.
        /// </summary>
        public void EmitHpMesg(int change = int.MaxValue)
        {
            int hp = GetBaseProp<int>(RolebaseAttribute.Hp);
            int shown = hp;
            if (change != int.MaxValue) {
                // Starts from the shown HP, not the stored HP, and clamps the same way as
                // ReCorrectHpChange. The default change skips all of this and shows the stored Hp.
                long value = (long)GetBaseProp<int>(RolebaseAttribute.PerformanceHp) + change;
                float maxHp = GetBattleProp(AllBattleProp.PriProp_HP);
                if (maxHp > 0 && value > (long)maxHp)
                    value = (long)maxHp;
                if (value < 0)
                    value = 0;
                shown = (int)value;
            }
            SetBaseProp(RolebaseAttribute.PerformanceHp, shown);
        }

        /// <summary>
        /// Moves the shown HP percent (PerformanceHpPer) by change; a change past 100 (callers send
        /// 200) shows the stored percent itself.
        /// </summary>
        public void EmitHpPerMesg(int change = 200)
        {
            int shown = GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
            // A change of 100 or less moves the shown percent and clamps it to 0–100. For example,
            // shown 40 with change -50 gives 0. A larger change copies HpPerecnt.
            if (change <= 100)
                shown = Math.Max(0, Math.Min(100, GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer) + change));
            SetBaseProp(RolebaseAttribute.PerformanceHpPer, shown);
        }
        #endregion

        #region 攻击间隔
        public float atkInterval
        {
            get { return m_atkInterval; }
        }

        public void SetDefaultAtkInterval()
        {
            m_atkWeaponId = 0;
            m_atkInterval = Character.Default_AttackInterval;
        }

        /// <summary>
        /// The item table gives weapons no interval of their own, so every weapon plays at the
        /// default one.
        /// </summary>
        public void ChangeAtkIntervalByWeapon(int equipId)
        {
            // The reset must come first because it zeroes the weapon id. The id is then recorded
            // and the interval stays at the default.
            SetDefaultAtkInterval();
            m_atkWeaponId = equipId;
        }
        #endregion

        #region 仇恨
        public List<ulong> hatelistProp
        {
            get { return m_hateList; }
        }

        /// <summary>
        /// op above 0 adds code to the hatred list (and makes it the top); otherwise removes it.
        /// </summary>
        public void OperatorHatredList(ulong code, sbyte op)
        {
            // Adding never duplicates an entry, but it always moves the top to this code, even
            // when the code was already listed.
            if (op > 0) {
                if (!m_hateList.Contains(code))
                    m_hateList.Add(code);
                m_topHatredObject = code;
            } else {
                m_hateList.Remove(code);
                if (m_topHatredObject == code)
                    m_topHatredObject = 0;
            }
        }

        public ulong GetTopHatredObject()
        {
            return m_topHatredObject;
        }

        public void ClearTopHatredObject()
        {
            m_topHatredObject = 0;
        }

        public bool IsInCombatState()
        {
            // Combat depends only on whether any hatred entry exists; the top entry plays no part.
            return m_hateList.Count > 0;
        }

        /// <summary>
        /// Drops hatred for roles that have left the owner's scene.
        /// </summary>
        public void Tick(float deltaTime)
        {
            Character ch = character;
            if (ch == null || ch.scene == null)
                return;
            // The loop walks backwards so that RemoveAt does not shift entries that have not been
            // checked yet.
            for (int i = m_hateList.Count - 1; i >= 0; --i) {
                if (ch.scene.Find<Character>(m_hateList[i]) == null) {
                    if (m_topHatredObject == m_hateList[i])
                        m_topHatredObject = 0;
                    m_hateList.RemoveAt(i);
                }
            }
        }
        #endregion

        #region 反击
        public void HandleAddCounterAttack(ulong code)
        {
            if (!m_counterAttackList.Contains(code))
                m_counterAttackList.Add(code);
        }

        public void RemoveCounterAttackList(List<uint> codes)
        {
            // The codes are uint and widen to ulong for the comparison, so only entries below 2^32
            // can match.
            foreach (uint code in codes)
                m_counterAttackList.Remove(code);
        }

        public bool IsInCounterAttack(Character target)
        {
            return target != null && m_counterAttackList.Contains(target.code);
        }
        #endregion

        #region 决斗
        public ulong DuelCode
        {
            get { return m_duelCode; }
        }

        public bool IsInDuel
        {
            get { return m_duelCode != 0; }
        }

        /// <summary>
        /// The duel answer ends the wait on a sent request.
        /// </summary>
        public void SetDuelCode(ulong code)
        {
            m_duelCode = code;
            m_isInRequestDuelInterval = false;
        }

        /// <summary>
        /// Unlike SetDuelCode, this leaves the request-wait flag unchanged.
        /// </summary>
        public void CanelDuelCode()
        {
            m_duelCode = 0;
        }

        public bool IsInRequestDuelInterval
        {
            get { return m_isInRequestDuelInterval; }
            set { m_isInRequestDuelInterval = value; }
        }

        private Cfgmapsetting currentMap
        {
            get
            {
                Character ch = character;
                if (ch == null || ch.scene == null)
                    return null;
                // Gives null when there is no owner or scene. The duel and guild PVP checks
                // receive that null as it is.
                return Cfgmapsetting.Get(ch.scene.mapId);
            }
        }

        public bool IsInDuelPanles()
        {
            return MapUtil.MapIsDuelPlanes(currentMap);
        }

        public bool IsInGuildPVP
        {
            get { return MapUtil.MapIsGuildPVP(currentMap); }
        }
        #endregion

        public PetState petAttackState
        {
            get { return m_petAttackState; }
            set { m_petAttackState = value; }
        }
    }
}
