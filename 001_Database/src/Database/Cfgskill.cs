/*
 * Holds the skill table as rows that are decoded on demand from a shared binary buffer. FillBinary
 * reads only the header: the row count, where the string pool sits, and an index of row IDs, each
 * with its row's offset into the table data. It then skips past both data blocks. Get, GetAll and
 * CacheAll turn index entries into Cfgskill objects through ReadRow, which moves
 * ConfigManager.baAll to the row and reads every column in a fixed order. Many string columns are
 * kept as offsets into the pool and are decoded only the first time their property is read; rows
 * can be read only after FillBinary has run.
 */
using System;
using System.Collections.Generic;

namespace Database
{
	/// <summary>
	/// One instance is one decoded row. Its fields are filled only by ReadRow and exposed through
	/// read-only properties. m_moveTime and m_skillMoveDistance are the only public writable
	/// fields.
	/// </summary>
	public class Cfgskill
	{
        public const string fileName = "skill";

		/// <summary>
		/// Row cache with one slot per index entry, in the same order as arrID. A null slot means
		/// the row has not been decoded yet. Clear sets the array to null and FillBinary allocates
		/// it again.
		/// </summary>
		static Cfgskill[] arrData;

        /// <summary>
        /// Number of rows in the index, taken from the first int of the header. Every loop over
        /// arrID, arrRowDataPosition and arrData stops at this count.
        /// </summary>
        static int _rowCount;
        /// <summary>
        /// Header flag, true only when the stored int equals 1.
        /// </summary>
        static bool hasKeyColumn;
        /// <summary>
        /// Row IDs in index order. Get searches this array from the start, so lookup time grows
        /// with the number of rows.
        /// </summary>
        static int[] arrID;
        /// <summary>
        /// Offset of each row relative to tableDataOffset, parallel to arrID.
        /// </summary>
        static int[] arrRowDataPosition;

        /// <summary>
        /// Counts ReadRow calls since the last Clear. CacheAll takes reaching _rowCount as meaning
        /// that every row is already decoded.
        /// </summary>
        static int readedRowCount = 0;
        /// <summary>
        /// Absolute positions of the table data block and of the string pool, recorded by
        /// FillBinary. The value -1 means FillBinary has not run, and ReadRow then returns without
        /// doing anything.
        /// </summary>
        static int tableDataOffset = -1, stringDataOffset = -1;

		
		/// <summary>
		/// Filled from the ID in the index, not from the row bytes.
		/// </summary>
		int m_SkillID = 0;
		string m_SkillName;
		string m_SkillInfo;
		string m_SkillInfo_sp;
		/// <summary>
		/// Jagged arrays like this one are read whole in ReadRow and handed out by reference
		/// through their properties.
		/// </summary>
		float[][] m_SkillData;
		int m_SkillIcon = 0;
		string m_skill_shortdesc;
		int m_ComboID = 0;
		int m_Hiden = 0;
		int m_BossAlert = 0;
		int m_cast_shake = 0;
		int m_hit_shake = 0;
		float m_hit_away = (float)0.0;
		/// <summary>
		/// Each string column that has a paired _ba_pos int is decoded lazily. The int holds the
		/// string's offset inside the pool, -1 for an empty value, or -2 once the string field has
		/// been filled.
		/// </summary>
		string m_weaponSfxSlots;
		int m_weaponSfxSlots_ba_pos;
		string m_weaponSfx;
		int m_weaponSfx_ba_pos;
		string m_ChargeSound;
		int m_ChargeSound_ba_pos;
		int m_ChargeDelay = 0;
		string m_ChargeAction;
		int m_ChargeAction_ba_pos;
		string m_ChargeSfx;
		int m_ChargeSfx_ba_pos;
		float m_ChargeSfxScal = (float)0.0;
		string m_ChargeSfxSlots;
		int m_ChargeSfxSlots_ba_pos;
		int m_ChargeSfxBind = 0;
		string m_ActionSound;
		int m_ActionSound_ba_pos;
		int m_ActionDelay = 0;
		string m_SkillAction;
		int m_SkillAction_ba_pos;
		string m_SkillAttackSfx;
		int m_SkillAttackSfx_ba_pos;
		int m_AttackSfxDur = 0;
		float m_AttackSfxScal = (float)0.0;
		string m_SkillAttackSfxSlots;
		int m_SkillAttackSfxSlots_ba_pos;
		int m_AttackSfxBind = 0;
		string m_PrepareSound;
		int m_PrepareSound_ba_pos;
		int m_PrepareDelay = 0;
		string m_SkillPrepareAction;
		int m_SkillPrepareAction_ba_pos;
		string m_SkillPrepareSfx;
		int m_SkillPrepareSfx_ba_pos;
		float m_PrepareSfxScal = (float)0.0;
		string m_SkillPrepareSfxSlots;
		int m_SkillPrepareSfxSlots_ba_pos;
		string m_MissileSound;
		int m_MissileSound_ba_pos;
		int m_MissileDelay = 0;
		string m_SkillMissileSfx;
		int m_SkillMissileSfx_ba_pos;
		float m_MissileSfxScal = (float)0.0;
		string m_SkillMissileSfxSlot;
		int m_SkillMissileSfxSlot_ba_pos;
		int m_SkillMissileSfxType = 0;
		int m_SkillMissileSfxMode = 0;
		int m_SkillMissileSpeed = 0;
		string m_BeAtkSound;
		int m_BeAtkSound_ba_pos;
		int m_BeAtkDelay = 0;
		string m_SkillBeAtkSfx;
		int m_SkillBeAtkSfx_ba_pos;
		float m_BeAtkSfxScal = (float)0.0;
		string m_SkillBeAtkSlots;
		int m_SkillBeAtkSlots_ba_pos;
		int m_SkillBeAtkSfxNum = 0;
		string m_AbsorbSound;
		int m_AbsorbSound_ba_pos;
		int m_AbsorbDelay = 0;
		string m_SkillAbsorbSfx;
		int m_SkillAbsorbSfx_ba_pos;
		float m_AbsorbSfxScal = (float)0.0;
		string m_SkillAbsorbSfxSlot;
		int m_SkillAbsorbSfxSlot_ba_pos;
		int m_SkillClass = 0;
		int m_BaseLevel = 0;
		int m_NextLevelPlus = 0;
		int m_StudySkill = 0;
		int m_MaxLevel = 0;
		int m_Aggressivity = 0;
		int m_MaxCount = 0;
		int m_CountTime = 0;
		int m_Skill_GlobeCoolDown = 0;
		int m_SkillCoolDown = 0;
		int m_SkillCoolDownGroup = 0;
		int m_CostEnergy = 0;
		int m_CostCourage = 0;
		int m_WeaponNeed = 0;
		int m_SkillSchool = 0;
		int m_Use_Spec = 0;
		int m_TargetSearch = 0;
		int m_TriggerTarget = 0;
		int m_TargetType = 0;
		float m_Ranger = (float)0.0;
		int m_Aoe = 0;
		float m_AoeAngle = (float)0.0;
		float m_AoeRange = (float)0.0;
		int m_MaxEffectCount = 0;
		int m_SkillType = 0;
		int m_MoveBreak = 0;
		/// <summary>
		/// Read as a float array. ParseEx splits a two-element value into m_moveTime and
		/// m_skillMoveDistance.
		/// </summary>
		float[] m_MoveDistance;
        /// <summary>
        /// Runs after all columns of a row have been read. Only a MoveDistance of exactly two
        /// entries is used: for example, [0.5, 3] gives m_moveTime 0.5 and m_skillMoveDistance 3.
        /// Any other length leaves both at 0.
        /// </summary>
        private static void ParseEx(Cfgskill data)
        {
            if (data != null && data.MoveDistance.Length == 2)
            {
                data.m_moveTime = data.MoveDistance[0];
                data.m_skillMoveDistance = data.MoveDistance[1];
            }
        }

        /// <summary>
        /// Called by Clear. Its body is empty, so Clear resets only the static cache fields.
        /// </summary>
        private static void ClearEx()
        {
        }
		string m_ChannalBuff;
		int m_ChannalBuff_ba_pos;
		float[][] m_SkillEx;
		int[][] m_TriggerSkill;
		float[] m_TriggerChance;
		int m_TriggerAggressi = 0;
		int m_Triggercondition = 0;
		int m_CastDuration = 0;
		int m_AfterCast = 0;
		int m_HasteCast = 0;
		int m_Combatcast = 0;
		int m_DurationTimes = 0;
		int m_CastStep = 0;
		float m_CritOther = (float)0.0;
		float m_BreakOther = (float)0.0;
		float m_HitOther = (float)0.0;
		int m_EffectTimes = 0;
		int m_DamageType = 0;
		int m_HealProperty = 0;
		float[][] m_DamageMultiply;
		int[][] m_DamagePlus;
		int[][] m_FightSkill;
		float m_SecTarget = (float)0.0;
		int m_Skill_Hate = 0;
		int m_Hit_Spec = 0;
		int m_ShakeType = 0;
		float m_TriggerFactor = (float)0.0;
		int m_DamFactor = 0;
		int m_CDFactor = 0;
		int m_CostFactor = 0;
		int m_CastFactor = 0;
		int[] m_Effects;
		int m_Misc = 0;
		int m_MiscP1 = 0;
		int m_ConflictSkill = 0;
		int m_Getitem = 0;
		/// <summary>
		/// This string array is read straight from the row bytes, not through the pool offsets that
		/// the lazily decoded strings use.
		/// </summary>
		string[] m_atk_sound;
		int m_LowestPriority = 0;
		float[] m_AutoSkillCondition;
		float m_PveskillMult = (float)0.0;
		int m_Nouse = 0;
		int m_Unnormal = 0;
		int m_ManaCost = 0;
		int[] m_skill_release_trigger;

		
        public int SkillID { get { return m_SkillID; } }

		
        /// <summary>
        /// Localized text columns like this one are read at once in ReadRow through Read_localize,
        /// unlike the pool-offset strings further down.
        /// </summary>
        public string SkillName { get { return m_SkillName; } }

		
        public string SkillInfo { get { return m_SkillInfo; } }

		
        public string SkillInfo_sp { get { return m_SkillInfo_sp; } }

		
        /// <summary>
        /// Returns the row's own array. Callers share it, so any change they make is seen by every
        /// later reader of this row.
        /// </summary>
        public float[][] SkillData { get { return m_SkillData; } }

		
        public int SkillIcon { get { return m_SkillIcon; } }

		
        public string skill_shortdesc { get { return m_skill_shortdesc; } }

		
        public int ComboID { get { return m_ComboID; } }

		
        public int Hiden { get { return m_Hiden; } }

		
        public int BossAlert { get { return m_BossAlert; } }

		
        public int cast_shake { get { return m_cast_shake; } }

		
        public int hit_shake { get { return m_hit_shake; } }

		
        public float hit_away { get { return m_hit_away; } }

		
        /// <summary>
        /// The first read resolves the stored offset. The value -1 gives an empty string; any other
        /// value is added to stringDataOffset, so a pool at 100 and an offset of 12 read from 112.
        /// </summary>
        public string weaponSfxSlots {
			get {
				if (m_weaponSfxSlots_ba_pos != -2)
				{
					if (m_weaponSfxSlots_ba_pos == -1)
						m_weaponSfxSlots = "";
					else
					{
						// Moves the position of the shared ConfigManager.baAll buffer. Code that
						// reads from the buffer afterwards has to set the position again, as
						// ReadRow does.
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_weaponSfxSlots_ba_pos;
						m_weaponSfxSlots = ba.Read_string();
					}
					// Setting -2 after either branch marks the value as resolved, so later reads
					// return the cached string without touching the buffer.
					m_weaponSfxSlots_ba_pos = -2;
				}
				return m_weaponSfxSlots;
			}
		}

        /// <summary>
        /// Uses the same lazy decode as weaponSfxSlots: -1 gives an empty string, -2 gives the
        /// cached value, and any other value is read from the pool.
        /// </summary>
        public string weaponSfx {
			get {
				if (m_weaponSfx_ba_pos != -2)
				{
					if (m_weaponSfx_ba_pos == -1)
						m_weaponSfx = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_weaponSfx_ba_pos;
						m_weaponSfx = ba.Read_string();
					}
					m_weaponSfx_ba_pos = -2;
				}
				return m_weaponSfx;
			}
		}

        public string ChargeSound {
			get {
				if (m_ChargeSound_ba_pos != -2)
				{
					if (m_ChargeSound_ba_pos == -1)
						m_ChargeSound = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_ChargeSound_ba_pos;
						m_ChargeSound = ba.Read_string();
					}
					m_ChargeSound_ba_pos = -2;
				}
				return m_ChargeSound;
			}
		}

        public int ChargeDelay { get { return m_ChargeDelay; } }

        public string ChargeAction {
			get {
				if (m_ChargeAction_ba_pos != -2)
				{
					if (m_ChargeAction_ba_pos == -1)
						m_ChargeAction = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_ChargeAction_ba_pos;
						m_ChargeAction = ba.Read_string();
					}
					m_ChargeAction_ba_pos = -2;
				}
				return m_ChargeAction;
			}
		}

        public string ChargeSfx {
			get {
				if (m_ChargeSfx_ba_pos != -2)
				{
					if (m_ChargeSfx_ba_pos == -1)
						m_ChargeSfx = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_ChargeSfx_ba_pos;
						m_ChargeSfx = ba.Read_string();
					}
					m_ChargeSfx_ba_pos = -2;
				}
				return m_ChargeSfx;
			}
		}

        public float ChargeSfxScal { get { return m_ChargeSfxScal; } }

        public string ChargeSfxSlots {
			get {
				if (m_ChargeSfxSlots_ba_pos != -2)
				{
					if (m_ChargeSfxSlots_ba_pos == -1)
						m_ChargeSfxSlots = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_ChargeSfxSlots_ba_pos;
						m_ChargeSfxSlots = ba.Read_string();
					}
					m_ChargeSfxSlots_ba_pos = -2;
				}
				return m_ChargeSfxSlots;
			}
		}

        public int ChargeSfxBind { get { return m_ChargeSfxBind; } }

        public string ActionSound {
			get {
				if (m_ActionSound_ba_pos != -2)
				{
					if (m_ActionSound_ba_pos == -1)
						m_ActionSound = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_ActionSound_ba_pos;
						m_ActionSound = ba.Read_string();
					}
					m_ActionSound_ba_pos = -2;
				}
				return m_ActionSound;
			}
		}

        public int ActionDelay { get { return m_ActionDelay; } }

        public string SkillAction {
			get {
				if (m_SkillAction_ba_pos != -2)
				{
					if (m_SkillAction_ba_pos == -1)
						m_SkillAction = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillAction_ba_pos;
						m_SkillAction = ba.Read_string();
					}
					m_SkillAction_ba_pos = -2;
				}
				return m_SkillAction;
			}
		}

        public string SkillAttackSfx {
			get {
				if (m_SkillAttackSfx_ba_pos != -2)
				{
					if (m_SkillAttackSfx_ba_pos == -1)
						m_SkillAttackSfx = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillAttackSfx_ba_pos;
						m_SkillAttackSfx = ba.Read_string();
					}
					m_SkillAttackSfx_ba_pos = -2;
				}
				return m_SkillAttackSfx;
			}
		}

        public int AttackSfxDur { get { return m_AttackSfxDur; } }

        public float AttackSfxScal { get { return m_AttackSfxScal; } }

        /// <summary>
        /// This text is also the source that m_attackSfxSlots splits into a list.
        /// </summary>
        public string SkillAttackSfxSlots {
			get {
				if (m_SkillAttackSfxSlots_ba_pos != -2)
				{
					if (m_SkillAttackSfxSlots_ba_pos == -1)
						m_SkillAttackSfxSlots = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillAttackSfxSlots_ba_pos;
						m_SkillAttackSfxSlots = ba.Read_string();
					}
					m_SkillAttackSfxSlots_ba_pos = -2;
				}
				return m_SkillAttackSfxSlots;
			}
		}

        public int AttackSfxBind { get { return m_AttackSfxBind; } }

        public string PrepareSound {
			get {
				if (m_PrepareSound_ba_pos != -2)
				{
					if (m_PrepareSound_ba_pos == -1)
						m_PrepareSound = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_PrepareSound_ba_pos;
						m_PrepareSound = ba.Read_string();
					}
					m_PrepareSound_ba_pos = -2;
				}
				return m_PrepareSound;
			}
		}

        public int PrepareDelay { get { return m_PrepareDelay; } }

        public string SkillPrepareAction {
			get {
				if (m_SkillPrepareAction_ba_pos != -2)
				{
					if (m_SkillPrepareAction_ba_pos == -1)
						m_SkillPrepareAction = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillPrepareAction_ba_pos;
						m_SkillPrepareAction = ba.Read_string();
					}
					m_SkillPrepareAction_ba_pos = -2;
				}
				return m_SkillPrepareAction;
			}
		}

        public string SkillPrepareSfx {
			get {
				if (m_SkillPrepareSfx_ba_pos != -2)
				{
					if (m_SkillPrepareSfx_ba_pos == -1)
						m_SkillPrepareSfx = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillPrepareSfx_ba_pos;
						m_SkillPrepareSfx = ba.Read_string();
					}
					m_SkillPrepareSfx_ba_pos = -2;
				}
				return m_SkillPrepareSfx;
			}
		}

        public float PrepareSfxScal { get { return m_PrepareSfxScal; } }

        public string SkillPrepareSfxSlots {
			get {
				if (m_SkillPrepareSfxSlots_ba_pos != -2)
				{
					if (m_SkillPrepareSfxSlots_ba_pos == -1)
						m_SkillPrepareSfxSlots = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillPrepareSfxSlots_ba_pos;
						m_SkillPrepareSfxSlots = ba.Read_string();
					}
					m_SkillPrepareSfxSlots_ba_pos = -2;
				}
				return m_SkillPrepareSfxSlots;
			}
		}

        public string MissileSound {
			get {
				if (m_MissileSound_ba_pos != -2)
				{
					if (m_MissileSound_ba_pos == -1)
						m_MissileSound = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_MissileSound_ba_pos;
						m_MissileSound = ba.Read_string();
					}
					m_MissileSound_ba_pos = -2;
				}
				return m_MissileSound;
			}
		}

        public int MissileDelay { get { return m_MissileDelay; } }

        public string SkillMissileSfx {
			get {
				if (m_SkillMissileSfx_ba_pos != -2)
				{
					if (m_SkillMissileSfx_ba_pos == -1)
						m_SkillMissileSfx = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillMissileSfx_ba_pos;
						m_SkillMissileSfx = ba.Read_string();
					}
					m_SkillMissileSfx_ba_pos = -2;
				}
				return m_SkillMissileSfx;
			}
		}

        public float MissileSfxScal { get { return m_MissileSfxScal; } }

        public string SkillMissileSfxSlot {
			get {
				if (m_SkillMissileSfxSlot_ba_pos != -2)
				{
					if (m_SkillMissileSfxSlot_ba_pos == -1)
						m_SkillMissileSfxSlot = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillMissileSfxSlot_ba_pos;
						m_SkillMissileSfxSlot = ba.Read_string();
					}
					m_SkillMissileSfxSlot_ba_pos = -2;
				}
				return m_SkillMissileSfxSlot;
			}
		}

        public int SkillMissileSfxType { get { return m_SkillMissileSfxType; } }

        public int SkillMissileSfxMode { get { return m_SkillMissileSfxMode; } }

        public int SkillMissileSpeed { get { return m_SkillMissileSpeed; } }

        public string BeAtkSound {
			get {
				if (m_BeAtkSound_ba_pos != -2)
				{
					if (m_BeAtkSound_ba_pos == -1)
						m_BeAtkSound = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_BeAtkSound_ba_pos;
						m_BeAtkSound = ba.Read_string();
					}
					m_BeAtkSound_ba_pos = -2;
				}
				return m_BeAtkSound;
			}
		}

        public int BeAtkDelay { get { return m_BeAtkDelay; } }

        public string SkillBeAtkSfx {
			get {
				if (m_SkillBeAtkSfx_ba_pos != -2)
				{
					if (m_SkillBeAtkSfx_ba_pos == -1)
						m_SkillBeAtkSfx = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillBeAtkSfx_ba_pos;
						m_SkillBeAtkSfx = ba.Read_string();
					}
					m_SkillBeAtkSfx_ba_pos = -2;
				}
				return m_SkillBeAtkSfx;
			}
		}

        public float BeAtkSfxScal { get { return m_BeAtkSfxScal; } }

        public string SkillBeAtkSlots {
			get {
				if (m_SkillBeAtkSlots_ba_pos != -2)
				{
					if (m_SkillBeAtkSlots_ba_pos == -1)
						m_SkillBeAtkSlots = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillBeAtkSlots_ba_pos;
						m_SkillBeAtkSlots = ba.Read_string();
					}
					m_SkillBeAtkSlots_ba_pos = -2;
				}
				return m_SkillBeAtkSlots;
			}
		}

        public int SkillBeAtkSfxNum { get { return m_SkillBeAtkSfxNum; } }

        public string AbsorbSound {
			get {
				if (m_AbsorbSound_ba_pos != -2)
				{
					if (m_AbsorbSound_ba_pos == -1)
						m_AbsorbSound = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_AbsorbSound_ba_pos;
						m_AbsorbSound = ba.Read_string();
					}
					m_AbsorbSound_ba_pos = -2;
				}
				return m_AbsorbSound;
			}
		}

        public int AbsorbDelay { get { return m_AbsorbDelay; } }

        public string SkillAbsorbSfx {
			get {
				if (m_SkillAbsorbSfx_ba_pos != -2)
				{
					if (m_SkillAbsorbSfx_ba_pos == -1)
						m_SkillAbsorbSfx = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillAbsorbSfx_ba_pos;
						m_SkillAbsorbSfx = ba.Read_string();
					}
					m_SkillAbsorbSfx_ba_pos = -2;
				}
				return m_SkillAbsorbSfx;
			}
		}

        public float AbsorbSfxScal { get { return m_AbsorbSfxScal; } }

        public string SkillAbsorbSfxSlot {
			get {
				if (m_SkillAbsorbSfxSlot_ba_pos != -2)
				{
					if (m_SkillAbsorbSfxSlot_ba_pos == -1)
						m_SkillAbsorbSfxSlot = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_SkillAbsorbSfxSlot_ba_pos;
						m_SkillAbsorbSfxSlot = ba.Read_string();
					}
					m_SkillAbsorbSfxSlot_ba_pos = -2;
				}
				return m_SkillAbsorbSfxSlot;
			}
		}

        public int SkillClass { get { return m_SkillClass; } }

        public int BaseLevel { get { return m_BaseLevel; } }

        public int NextLevelPlus { get { return m_NextLevelPlus; } }

        public int StudySkill { get { return m_StudySkill; } }

        public int MaxLevel { get { return m_MaxLevel; } }

        public int Aggressivity { get { return m_Aggressivity; } }

        public int MaxCount { get { return m_MaxCount; } }

        public int CountTime { get { return m_CountTime; } }

        public int Skill_GlobeCoolDown { get { return m_Skill_GlobeCoolDown; } }

        public int SkillCoolDown { get { return m_SkillCoolDown; } }

        public int SkillCoolDownGroup { get { return m_SkillCoolDownGroup; } }

        public int CostEnergy { get { return m_CostEnergy; } }

        public int CostCourage { get { return m_CostCourage; } }

        public int WeaponNeed { get { return m_WeaponNeed; } }

        public int SkillSchool { get { return m_SkillSchool; } }

        public int Use_Spec { get { return m_Use_Spec; } }

        public int TargetSearch { get { return m_TargetSearch; } }

        public int TriggerTarget { get { return m_TriggerTarget; } }

        public int TargetType { get { return m_TargetType; } }

        public float Ranger { get { return m_Ranger; } }

        public int Aoe { get { return m_Aoe; } }

        public float AoeAngle { get { return m_AoeAngle; } }

        public float AoeRange { get { return m_AoeRange; } }

        public int MaxEffectCount { get { return m_MaxEffectCount; } }

        public int SkillType { get { return m_SkillType; } }

        public int MoveBreak { get { return m_MoveBreak; } }

        /// <summary>
        /// The same array is read by ParseEx when the row is decoded, so m_moveTime and
        /// m_skillMoveDistance reflect its contents at that moment only.
        /// </summary>
        public float[] MoveDistance { get { return m_MoveDistance; } }

        /// <summary>
        /// Its pool offset is read right after MoveDistance in ReadRow and decoded on first access
        /// like the other lazy strings.
        /// </summary>
        public string ChannalBuff {
			get {
				if (m_ChannalBuff_ba_pos != -2)
				{
					if (m_ChannalBuff_ba_pos == -1)
						m_ChannalBuff = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_ChannalBuff_ba_pos;
						m_ChannalBuff = ba.Read_string();
					}
					m_ChannalBuff_ba_pos = -2;
				}
				return m_ChannalBuff;
			}
		}

        public float[][] SkillEx { get { return m_SkillEx; } }

        public int[][] TriggerSkill { get { return m_TriggerSkill; } }

        public float[] TriggerChance { get { return m_TriggerChance; } }

        public int TriggerAggressi { get { return m_TriggerAggressi; } }

        public int Triggercondition { get { return m_Triggercondition; } }

        public int CastDuration { get { return m_CastDuration; } }

        public int AfterCast { get { return m_AfterCast; } }

        public int HasteCast { get { return m_HasteCast; } }

        public int Combatcast { get { return m_Combatcast; } }

        public int DurationTimes { get { return m_DurationTimes; } }

        public int CastStep { get { return m_CastStep; } }

        public float CritOther { get { return m_CritOther; } }

        public float BreakOther { get { return m_BreakOther; } }

        public float HitOther { get { return m_HitOther; } }

        public int EffectTimes { get { return m_EffectTimes; } }

        public int DamageType { get { return m_DamageType; } }

        public int HealProperty { get { return m_HealProperty; } }

        public float[][] DamageMultiply { get { return m_DamageMultiply; } }

        public int[][] DamagePlus { get { return m_DamagePlus; } }

        public int[][] FightSkill { get { return m_FightSkill; } }

        public float SecTarget { get { return m_SecTarget; } }

        public int Skill_Hate { get { return m_Skill_Hate; } }

        public int Hit_Spec { get { return m_Hit_Spec; } }

        public int ShakeType { get { return m_ShakeType; } }

        public float TriggerFactor { get { return m_TriggerFactor; } }

        public int DamFactor { get { return m_DamFactor; } }

        public int CDFactor { get { return m_CDFactor; } }

        public int CostFactor { get { return m_CostFactor; } }

        public int CastFactor { get { return m_CastFactor; } }

        public int[] Effects { get { return m_Effects; } }

        public int Misc { get { return m_Misc; } }

        public int MiscP1 { get { return m_MiscP1; } }

        public int ConflictSkill { get { return m_ConflictSkill; } }

        public int Getitem { get { return m_Getitem; } }

        /// <summary>
        /// Unlike the lazy strings, this array is already fully read when the row is decoded.
        /// </summary>
        public string[] atk_sound { get { return m_atk_sound; } }

        public int LowestPriority { get { return m_LowestPriority; } }

        public float[] AutoSkillCondition { get { return m_AutoSkillCondition; } }

        public float PveskillMult { get { return m_PveskillMult; } }

        public int Nouse { get { return m_Nouse; } }

        public int Unnormal { get { return m_Unnormal; } }

        public int ManaCost { get { return m_ManaCost; } }

        public int[] skill_release_trigger { get { return m_skill_release_trigger; } }



        /// <summary>
        /// Scans the index for the first row whose ID equals v and decodes that row on first
        /// access. Later calls return the same object. Returns null when no ID matches, including
        /// when _rowCount is 0.
        /// </summary>
        public static Cfgskill Get(int v)
        {
            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrID[i] == v)
                {
                    // ReadRow stores the new object in arrData[i], which is why the next line can
                    // return it directly.
                    if (arrData[i] == null)
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    return arrData[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Decodes every row first, then returns the internal cache array itself, so every caller
        /// sees and shares the same array instance.
        /// </summary>
        public static Cfgskill[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        /// <summary>
        /// Count from the header. It is available before any row has been decoded.
        /// </summary>
        public static int rowCount
        {
        	get{
        		return _rowCount;
        	}
        }

		#region 内部操作函数
        /// <summary>
        /// Decodes every row that is not yet cached. It returns true on both paths.
        /// </summary>
        public static bool CacheAll()
        {
            // Skips the scan once ReadRow has run at least _rowCount times since the last Clear.
            if (readedRowCount >= _rowCount)
                return true;

            // Decodes only slots that are still null, so rows already fetched through Get keep
            // their instances.
            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i] == null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }

            return true;
        }

        /// <summary>
        /// Drops the decoded rows and resets the read counter, but keeps _rowCount, the index
        /// arrays and both offsets. FillBinary allocates arrData again, so it has to run before
        /// rows are read again.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
            ClearEx();
        }

        /// <summary>
        /// Reads the header in this order: row count, string pool size followed by the pool,
        /// key-column flag, one more int, then _rowCount pairs of ID and row offset, then the table
        /// data size followed by the data. Row contents are not parsed here; they are read on
        /// demand later.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();

            int stringDataSize = ba.Read_int();
            // Remembers where the pool starts and jumps over it. The lazy string getters later add
            // their own offset to this value.
            stringDataOffset = ba.position;
            ba.position += stringDataSize;

            hasKeyColumn = ba.Read_int() == 1;
            // This int is read to keep the position in step, but its value is not used.
            ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgskill[_rowCount];

            // Each entry is an ID followed by its row offset, and both arrays are filled at the
            // same index.
            for (int i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            // Size of the table data block. After the skip below, ba is left just past the table
            // data.
            int tableDataZize = ba.Read_int();

            // Row offsets in arrRowDataPosition are relative to this position. Both recorded
            // offsets are positions in the buffer passed in here, and they are later applied to
            // ConfigManager.baAll.
            tableDataOffset = ba.position;
            ba.position += tableDataZize;
        }

        /// <summary>
        /// Looks up the ID and offset by row index. Unlike Get and CacheAll, it does not check the
        /// cache first, so it always builds a new object and increments readedRowCount.
        /// </summary>
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Moves to the row and reads every column in the exact order of the binary layout. Adding,
        /// removing or reordering a read shifts every later column and corrupts the row.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1) return;

            // Counted before decoding, and CacheAll's early exit relies on this count matching the
            // number of rows decoded.
            readedRowCount++;

            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            Cfgskill obj = new Cfgskill();
            // The object goes into the cache before its fields are filled.
            arrData[rowIndex] = obj;

            obj.m_SkillID = id;
            // Localized columns are resolved here at once instead of being stored as offsets.
            obj.m_SkillName = ba.Read_localize();
            obj.m_SkillInfo = ba.Read_localize();
            obj.m_SkillInfo_sp = ba.Read_localize();
            // Two-dimensional columns are read in full here, whatever their length.
            obj.m_SkillData = ba.Read_float_array_2d();
            obj.m_SkillIcon = ba.Read_int();
            obj.m_skill_shortdesc = ba.Read_localize();
            obj.m_ComboID = ba.Read_int();
            obj.m_Hiden = ba.Read_int();
            obj.m_BossAlert = ba.Read_int();
            obj.m_cast_shake = ba.Read_int();
            obj.m_hit_shake = ba.Read_int();
            obj.m_hit_away = ba.Read_float();
            // From here, many string columns are stored only as pool offsets. Their properties
            // decode them on first use, so the buffer must still hold the pool then.
            obj.m_weaponSfxSlots_ba_pos = ba.Read_int();
            obj.m_weaponSfx_ba_pos = ba.Read_int();
            obj.m_ChargeSound_ba_pos = ba.Read_int();
            obj.m_ChargeDelay = ba.Read_int();
            obj.m_ChargeAction_ba_pos = ba.Read_int();
            obj.m_ChargeSfx_ba_pos = ba.Read_int();
            obj.m_ChargeSfxScal = ba.Read_float();
            obj.m_ChargeSfxSlots_ba_pos = ba.Read_int();
            obj.m_ChargeSfxBind = ba.Read_int();
            obj.m_ActionSound_ba_pos = ba.Read_int();
            obj.m_ActionDelay = ba.Read_int();
            obj.m_SkillAction_ba_pos = ba.Read_int();
            obj.m_SkillAttackSfx_ba_pos = ba.Read_int();
            obj.m_AttackSfxDur = ba.Read_int();
            obj.m_AttackSfxScal = ba.Read_float();
            obj.m_SkillAttackSfxSlots_ba_pos = ba.Read_int();
            obj.m_AttackSfxBind = ba.Read_int();
            obj.m_PrepareSound_ba_pos = ba.Read_int();
            obj.m_PrepareDelay = ba.Read_int();
            obj.m_SkillPrepareAction_ba_pos = ba.Read_int();
            obj.m_SkillPrepareSfx_ba_pos = ba.Read_int();
            obj.m_PrepareSfxScal = ba.Read_float();
            obj.m_SkillPrepareSfxSlots_ba_pos = ba.Read_int();
            obj.m_MissileSound_ba_pos = ba.Read_int();
            obj.m_MissileDelay = ba.Read_int();
            obj.m_SkillMissileSfx_ba_pos = ba.Read_int();
            obj.m_MissileSfxScal = ba.Read_float();
            obj.m_SkillMissileSfxSlot_ba_pos = ba.Read_int();
            obj.m_SkillMissileSfxType = ba.Read_int();
            obj.m_SkillMissileSfxMode = ba.Read_int();
            obj.m_SkillMissileSpeed = ba.Read_int();
            obj.m_BeAtkSound_ba_pos = ba.Read_int();
            obj.m_BeAtkDelay = ba.Read_int();
            obj.m_SkillBeAtkSfx_ba_pos = ba.Read_int();
            obj.m_BeAtkSfxScal = ba.Read_float();
            obj.m_SkillBeAtkSlots_ba_pos = ba.Read_int();
            obj.m_SkillBeAtkSfxNum = ba.Read_int();
            obj.m_AbsorbSound_ba_pos = ba.Read_int();
            obj.m_AbsorbDelay = ba.Read_int();
            obj.m_SkillAbsorbSfx_ba_pos = ba.Read_int();
            obj.m_AbsorbSfxScal = ba.Read_float();
            obj.m_SkillAbsorbSfxSlot_ba_pos = ba.Read_int();
            obj.m_SkillClass = ba.Read_int();
            obj.m_BaseLevel = ba.Read_int();
            obj.m_NextLevelPlus = ba.Read_int();
            obj.m_StudySkill = ba.Read_int();
            obj.m_MaxLevel = ba.Read_int();
            obj.m_Aggressivity = ba.Read_int();
            obj.m_MaxCount = ba.Read_int();
            obj.m_CountTime = ba.Read_int();
            obj.m_Skill_GlobeCoolDown = ba.Read_int();
            obj.m_SkillCoolDown = ba.Read_int();
            obj.m_SkillCoolDownGroup = ba.Read_int();
            obj.m_CostEnergy = ba.Read_int();
            obj.m_CostCourage = ba.Read_int();
            obj.m_WeaponNeed = ba.Read_int();
            obj.m_SkillSchool = ba.Read_int();
            obj.m_Use_Spec = ba.Read_int();
            obj.m_TargetSearch = ba.Read_int();
            obj.m_TriggerTarget = ba.Read_int();
            obj.m_TargetType = ba.Read_int();
            obj.m_Ranger = ba.Read_float();
            obj.m_Aoe = ba.Read_int();
            obj.m_AoeAngle = ba.Read_float();
            obj.m_AoeRange = ba.Read_float();
            obj.m_MaxEffectCount = ba.Read_int();
            obj.m_SkillType = ba.Read_int();
            obj.m_MoveBreak = ba.Read_int();
            // ParseEx uses this value at the end of this method.
            obj.m_MoveDistance = ba.Read_float_array();
            obj.m_ChannalBuff_ba_pos = ba.Read_int();
            obj.m_SkillEx = ba.Read_float_array_2d();
            obj.m_TriggerSkill = ba.Read_int_array_2d();
            obj.m_TriggerChance = ba.Read_float_array();
            obj.m_TriggerAggressi = ba.Read_int();
            obj.m_Triggercondition = ba.Read_int();
            obj.m_CastDuration = ba.Read_int();
            obj.m_AfterCast = ba.Read_int();
            obj.m_HasteCast = ba.Read_int();
            obj.m_Combatcast = ba.Read_int();
            obj.m_DurationTimes = ba.Read_int();
            obj.m_CastStep = ba.Read_int();
            obj.m_CritOther = ba.Read_float();
            obj.m_BreakOther = ba.Read_float();
            obj.m_HitOther = ba.Read_float();
            obj.m_EffectTimes = ba.Read_int();
            obj.m_DamageType = ba.Read_int();
            obj.m_HealProperty = ba.Read_int();
            obj.m_DamageMultiply = ba.Read_float_array_2d();
            obj.m_DamagePlus = ba.Read_int_array_2d();
            obj.m_FightSkill = ba.Read_int_array_2d();
            obj.m_SecTarget = ba.Read_float();
            obj.m_Skill_Hate = ba.Read_int();
            obj.m_Hit_Spec = ba.Read_int();
            obj.m_ShakeType = ba.Read_int();
            obj.m_TriggerFactor = ba.Read_float();
            obj.m_DamFactor = ba.Read_int();
            obj.m_CDFactor = ba.Read_int();
            obj.m_CostFactor = ba.Read_int();
            obj.m_CastFactor = ba.Read_int();
            obj.m_Effects = ba.Read_int_array();
            obj.m_Misc = ba.Read_int();
            obj.m_MiscP1 = ba.Read_int();
            obj.m_ConflictSkill = ba.Read_int();
            obj.m_Getitem = ba.Read_int();
            // Read in full here, since this column has no _ba_pos field.
            obj.m_atk_sound = ba.Read_string_array();
            obj.m_LowestPriority = ba.Read_int();
            obj.m_AutoSkillCondition = ba.Read_float_array();
            obj.m_PveskillMult = ba.Read_float();
            obj.m_Nouse = ba.Read_int();
            obj.m_Unnormal = ba.Read_int();
            obj.m_ManaCost = ba.Read_int();
            obj.m_skill_release_trigger = ba.Read_int_array();

            // Derived fields are set last, after MoveDistance has been read.
            ParseEx(obj);
        }
		#endregion

		
        /// <summary>
        /// Cache for m_attackSfxSlots. It stays null until the property is first read.
        /// </summary>
        List<string> _m_attackSfxSlots = null;
        
        /// <summary>
        /// Splits SkillAttackSfxSlots once and returns the same list on every later call, so
        /// changes a caller makes to the list persist for the row.
        /// </summary>
        public List<string> m_attackSfxSlots
        {
            get
            {
                if (_m_attackSfxSlots == null)
                {
                    _m_attackSfxSlots = ParseDataStr(SkillAttackSfxSlots);
                }
                return _m_attackSfxSlots;
            }
        }

        /// <summary>
        /// Set by ParseEx from MoveDistance. Both stay 0 unless MoveDistance has exactly two
        /// entries.
        /// </summary>
        public float m_moveTime = 0;
        public float m_skillMoveDistance = 0;

        /// <summary>
        /// Splits on comma, semicolon or vertical bar and keeps empty pieces: "a,b|c" gives a, b,
        /// c, and "a,,b" gives a, an empty string, b.
        /// </summary>
        private static List<string> ParseDataStr(string str)
        {
            List<string> ret = new List<string>();
            // A null or empty input returns an empty list instead of letting Split return one
            // empty piece.
            if (string.IsNullOrEmpty(str))
                return ret;

            string[] ss = str.Split(',', ';', '|');
            for (int i = 0; i < ss.Length; i++)
                ret.Add(ss[i]);

            return ret;
        }
		
	}
}
