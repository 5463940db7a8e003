/*
 * Holds the monster configuration table and builds its rows on demand from the shared buffer
 * ConfigManager.baAll. FillBinary must run first: it reads the row count and a per-row index of
 * IDs and byte offsets, records where the string section and the row data begin, and skips past
 * both. Get, CacheAll and GetAll build a Cfgmonster only when a row is first needed, and ReadRow
 * passes each new row to ParseEx, which sets derived appearance fields and fills the ID dictionary
 * used by GetFromDict. Several string columns are stored as offsets and read from the string
 * section on first access.
 */
using System.Collections.Generic;
using Common;

namespace Database
{
    public class Cfgmonster
    {
        /// <summary>
        /// Derived appearance fields. They stay 0 unless ParseEx copies them from Animation for a
        /// row whose MonsterType is 4.
        /// </summary>
        public int race;
        public int sex;
        public int career;
        public int head;
        public int body;
        public int weapon;
        public int wingLv;
        public const string fileName = "monster";
        /// <summary>
        /// One slot per row, in the same order as arrID. A slot stays null until ReadRow builds
        /// that row, so reads go through Get or CacheAll.
        /// </summary>
        static Cfgmonster[] arrData;
        static int _rowCount;
        /// <summary>
        /// Counts ReadRow calls since the last Clear. CacheAll treats the table as fully loaded
        /// once this reaches _rowCount. Get and CacheAll only call ReadRow for null slots, so each
        /// row is counted once.
        /// </summary>
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        /// <summary>
        /// Row IDs in file order, filled by FillBinary. Get scans this array linearly and stops at
        /// the first match.
        /// </summary>
        static int[] arrID;
        /// <summary>
        /// For each row, the byte offset of its data relative to tableDataOffset.
        /// </summary>
        static int[] arrRowDataPosition;
        /// <summary>
        /// Absolute buffer position where row data starts. While it is -1, FillBinary has not run
        /// and ReadRow does nothing.
        /// </summary>
        static int tableDataOffset = -1;
        /// <summary>
        /// Absolute buffer position where the string section starts. The lazily read string columns
        /// add their stored offset to it.
        /// </summary>
        static int stringDataOffset = -1;
        int m_ID;
        public int ID
         {
            get { return m_ID; }
        }
        string m_ShowName;
        public string ShowName
         {
            get { return m_ShowName; }
        }
        float m_Radius;
        public float Radius
         {
            get { return m_Radius; }
        }
        float m_ModelScal;
        public float ModelScal
         {
            get { return m_ModelScal; }
        }
        float m_Direction;
        public float Direction
         {
            get { return m_Direction; }
        }
        int[] m_Animation;
        public int[] Animation
         {
            get { return m_Animation; }
        }
        int m_MonsterSubType;
        public int MonsterSubType
         {
            get { return m_MonsterSubType; }
        }
        int m_camera_sign;
        public int camera_sign
         {
            get { return m_camera_sign; }
        }
        int m_MonsterType;
        public int MonsterType
         {
            get { return m_MonsterType; }
        }
        int[] m_AttackDelay;
        public int[] AttackDelay
         {
            get { return m_AttackDelay; }
        }
        float m_MoveSpeed;
        public float MoveSpeed
         {
            get { return m_MoveSpeed; }
        }
        int m_PatrolSpeed;
        public int PatrolSpeed
         {
            get { return m_PatrolSpeed; }
        }
        int m_MonsterCd;
        public int MonsterCd
         {
            get { return m_MonsterCd; }
        }
        int[] m_MonsterBorn;
        public int[] MonsterBorn
         {
            get { return m_MonsterBorn; }
        }
        int m_PatrolRadius;
        public int PatrolRadius
         {
            get { return m_PatrolRadius; }
        }
        int m_WatchRadius;
        public int WatchRadius
         {
            get { return m_WatchRadius; }
        }
        int m_FollowRadius;
        public int FollowRadius
         {
            get { return m_FollowRadius; }
        }
        int m_DropList;
        public int DropList
         {
            get { return m_DropList; }
        }
        string m_EquipDropList;
        /// <summary>
        /// Position of this string in the string section, as read by ReadRow. -2 means nothing is
        /// left to read: either the field initializer or a value already resolved. -1 means the
        /// column is empty. Any other value is an offset from stringDataOffset.
        /// </summary>
        int m_EquipDropList_ba_pos = -2;
        public string EquipDropList
         {
            get
            {
                // The string is resolved only once. After the first read the marker goes back to
                // -2, and later calls return the cached string.
                if (m_EquipDropList_ba_pos != -2)
                {
                    if (m_EquipDropList_ba_pos == -1)
                    {
                        m_EquipDropList = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        // This moves the shared buffer's position, which ReadRow and the other
                        // getters also set before each read. For example, a stored offset of 40
                        // with stringDataOffset 1000 reads the string starting at byte 1040.
                        ba.position = stringDataOffset + m_EquipDropList_ba_pos;
                        m_EquipDropList = ba.Read_string();
                    }
                    // Marks the value as resolved so the buffer is not read again for it.
                    m_EquipDropList_ba_pos = -2;
                }
                return m_EquipDropList;
            }
        }
        int m_Faction;
        public int Faction
         {
            get { return m_Faction; }
        }
        int m_ShowHp;
        public int ShowHp
         {
            get { return m_ShowHp; }
        }
        int m_OwnerShip;
        public int OwnerShip
         {
            get { return m_OwnerShip; }
        }
        int m_DropShip;
        public int DropShip
         {
            get { return m_DropShip; }
        }
        string m_triggerskill;
        /// <summary>
        /// Same lazy scheme as EquipDropList: -2 means resolved, -1 means empty, and any other
        /// value is an offset into the string section.
        /// </summary>
        int m_triggerskill_ba_pos = -2;
        public string triggerskill
         {
            get
            {
                if (m_triggerskill_ba_pos != -2)
                {
                    if (m_triggerskill_ba_pos == -1)
                    {
                        m_triggerskill = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_triggerskill_ba_pos;
                        m_triggerskill = ba.Read_string();
                    }
                    m_triggerskill_ba_pos = -2;
                }
                return m_triggerskill;
            }
        }
        int[][] m_triggermonster;
        public int[][] triggermonster
         {
            get { return m_triggermonster; }
        }
        string m_MonsterSkill;
        /// <summary>
        /// Resolved lazily in the same way as EquipDropList.
        /// </summary>
        int m_MonsterSkill_ba_pos = -2;
        public string MonsterSkill
         {
            get
            {
                if (m_MonsterSkill_ba_pos != -2)
                {
                    if (m_MonsterSkill_ba_pos == -1)
                    {
                        m_MonsterSkill = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_MonsterSkill_ba_pos;
                        m_MonsterSkill = ba.Read_string();
                    }
                    m_MonsterSkill_ba_pos = -2;
                }
                return m_MonsterSkill;
            }
        }
        int[][] m_MonsterExSkill;
        public int[][] MonsterExSkill
         {
            get { return m_MonsterExSkill; }
        }
        int[] m_SkillInterval;
        public int[] SkillInterval
         {
            get { return m_SkillInterval; }
        }
        int[] m_MonsterAI;
        public int[] MonsterAI
         {
            get { return m_MonsterAI; }
        }
        int m_ChangeInterval;
        public int ChangeInterval
         {
            get { return m_ChangeInterval; }
        }
        string m_MonsterDieSound;
        /// <summary>
        /// Resolved lazily in the same way as EquipDropList.
        /// </summary>
        int m_MonsterDieSound_ba_pos = -2;
        public string MonsterDieSound
         {
            get
            {
                if (m_MonsterDieSound_ba_pos != -2)
                {
                    if (m_MonsterDieSound_ba_pos == -1)
                    {
                        m_MonsterDieSound = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_MonsterDieSound_ba_pos;
                        m_MonsterDieSound = ba.Read_string();
                    }
                    m_MonsterDieSound_ba_pos = -2;
                }
                return m_MonsterDieSound;
            }
        }
        int m_Hitaway;
        public int Hitaway
         {
            get { return m_Hitaway; }
        }
        int m_needrecover;
        public int needrecover
         {
            get { return m_needrecover; }
        }
        int m_forceshow;
        public int forceshow
         {
            get { return m_forceshow; }
        }
        int m_multiblood;
        public int multiblood
         {
            get { return m_multiblood; }
        }
        int m_score;
        public int score
         {
            get { return m_score; }
        }
        int m_Exp;
        public int Exp
         {
            get { return m_Exp; }
        }
        int m_Level;
        public int Level
         {
            get { return m_Level; }
        }
        int m_MaxHP;
        public int MaxHP
         {
            get { return m_MaxHP; }
        }
        int m_PhysicalAttack;
        public int PhysicalAttack
         {
            get { return m_PhysicalAttack; }
        }
        int m_MagicAttack;
        public int MagicAttack
         {
            get { return m_MagicAttack; }
        }
        int m_PhysicalDefence;
        public int PhysicalDefence
         {
            get { return m_PhysicalDefence; }
        }
        int m_MagicDefence;
        public int MagicDefence
         {
            get { return m_MagicDefence; }
        }
        int m_CriticalLevel;
        public int CriticalLevel
         {
            get { return m_CriticalLevel; }
        }
        int m_CriticalResistLevel;
        public int CriticalResistLevel
         {
            get { return m_CriticalResistLevel; }
        }
        int m_CriticalDamageLevel;
        public int CriticalDamageLevel
         {
            get { return m_CriticalDamageLevel; }
        }
        int m_TenaciousLevel;
        public int TenaciousLevel
         {
            get { return m_TenaciousLevel; }
        }
        int m_HitLevel;
        public int HitLevel
         {
            get { return m_HitLevel; }
        }
        int m_DodgeLevel;
        public int DodgeLevel
         {
            get { return m_DodgeLevel; }
        }
        int m_ArmorPenetrationLevel;
        public int ArmorPenetrationLevel
         {
            get { return m_ArmorPenetrationLevel; }
        }
        int m_HPRecover;
        public int HPRecover
         {
            get { return m_HPRecover; }
        }
        int m_MPRecover;
        public int MPRecover
         {
            get { return m_MPRecover; }
        }
        int[][] m_MonsterSplit;
        public int[][] MonsterSplit
         {
            get { return m_MonsterSplit; }
        }
        int m_PhysicalDamage;
        public int PhysicalDamage
         {
            get { return m_PhysicalDamage; }
        }
        int m_HolyDamage;
        public int HolyDamage
         {
            get { return m_HolyDamage; }
        }
        int m_ShadowDamage;
        public int ShadowDamage
         {
            get { return m_ShadowDamage; }
        }
        int m_ElementDamage;
        public int ElementDamage
         {
            get { return m_ElementDamage; }
        }
        int m_ChaosDamage;
        public int ChaosDamage
         {
            get { return m_ChaosDamage; }
        }
        float m_PhysicalResist;
        public float PhysicalResist
         {
            get { return m_PhysicalResist; }
        }
        float m_HolyResist;
        public float HolyResist
         {
            get { return m_HolyResist; }
        }
        float m_ShadowResist;
        public float ShadowResist
         {
            get { return m_ShadowResist; }
        }
        float m_ElementResist;
        public float ElementResist
         {
            get { return m_ElementResist; }
        }
        int m_ChaosResist;
        public int ChaosResist
         {
            get { return m_ChaosResist; }
        }
        int m_PveSpeed;
        public int PveSpeed
         {
            get { return m_PveSpeed; }
        }
        int m_Icon;
        public int Icon
         {
            get { return m_Icon; }
        }
        float m_Parry;
        public float Parry
         {
            get { return m_Parry; }
        }
        float m_Dodge;
        public float Dodge
         {
            get { return m_Dodge; }
        }
        float m_Block;
        public float Block
         {
            get { return m_Block; }
        }
        int m_Critical;
        public int Critical
         {
            get { return m_Critical; }
        }
        int m_tough;
        public int tough
         {
            get { return m_tough; }
        }
        int m_DominateResist;
        public int DominateResist
         {
            get { return m_DominateResist; }
        }
        int m_SealResist;
        public int SealResist
         {
            get { return m_SealResist; }
        }
        int m_SlowResist;
        public int SlowResist
         {
            get { return m_SlowResist; }
        }
        int m_MonsterRace;
        public int MonsterRace
         {
            get { return m_MonsterRace; }
        }
        int m_MaxMana;
        public int MaxMana
         {
            get { return m_MaxMana; }
        }
        int[] m_worldlevel;
        public int[] worldlevel
         {
            get { return m_worldlevel; }
        }
        float m_UIScale;
        public float UIScale
         {
            get { return m_UIScale; }
        }
        int m_DieSoundRate;
        public int DieSoundRate
         {
            get { return m_DieSoundRate; }
        }
        int m_Isplaydeadaction;
        public int Isplaydeadaction
         {
            get { return m_Isplaydeadaction; }
        }
        string m_BornAnimation;
        /// <summary>
        /// Resolved lazily in the same way as EquipDropList.
        /// </summary>
        int m_BornAnimation_ba_pos = -2;
        public string BornAnimation
         {
            get
            {
                if (m_BornAnimation_ba_pos != -2)
                {
                    if (m_BornAnimation_ba_pos == -1)
                    {
                        m_BornAnimation = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_BornAnimation_ba_pos;
                        m_BornAnimation = ba.Read_string();
                    }
                    m_BornAnimation_ba_pos = -2;
                }
                return m_BornAnimation;
            }
        }
        /// <summary>
        /// Post-processing for every row that ReadRow builds. It fills the derived appearance
        /// fields for type 4 monsters and registers the row in dictCfg.
        /// </summary>
        static void ParseEx(Cfgmonster data)
        {
            // Both length tests reduce to Animation holding at least six entries, and only then
            // are indices 0 to 5 read. For example, Animation {1, 2, 3, 10, 20, 0} on a type 4 row
            // gives race 1, sex 2, career 3, body 10, weapon 20 and wingLv 0.
            if (data.MonsterType == 4
                && data.Animation.Length > 5
                && data.Animation.Length >= 6
                )
            {
                data.race = data.Animation[0];
                data.sex = data.Animation[1];
                data.career = data.Animation[2];
                data.body = data.Animation[3];
                data.weapon = data.Animation[4];
                data.wingLv = data.Animation[5];
                // head does not come from Animation. It is the base_head of the Cfgplayer_desc row
                // whose key equals career.
                data.head = Cfgplayer_desc.Get(data.career).base_head;
            }

            // The first row parsed with a given ID wins. A later row with the same ID stays in
            // arrData but is left out of the dictionary.
            if (!dictCfg.ContainsKey(data.m_ID))
            {
                dictCfg.Add(data.m_ID, data);
            }
        }
        /// <summary>
        /// Empties the ID dictionary so that rows parsed after the next load register again.
        /// </summary>
        static void ClearEx()
        {
            dictCfg.Clear();
        }
        /// <summary>
        /// Linear search over arrID for the first row whose ID equals v, building that row on first
        /// use. It returns null when no row has the ID. Each call costs up to _rowCount
        /// comparisons.
        /// </summary>
        public static Cfgmonster Get(int v)
        {
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrID[i] == v)
                {
                    // Building the row here also runs ParseEx for it.
                    if (arrData[i] == null)
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);

                    return arrData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Parses every row, then returns the internal row array itself. Changing its slots changes
        /// what Get returns.
        /// </summary>
        public static Cfgmonster[] GetAll()
        {
            CacheAll();

            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Parses every row still missing. The early return skips the scan once the read counter
        /// covers all rows, and with zero rows it returns immediately. Every path returns true.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
                return true;

            for (int i = 0; i < _rowCount; i++)
            {
                // Only unbuilt slots are read, so rows already handed out by Get keep their
                // instances.
                if (arrData[i] == null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return true;
        }

        /// <summary>
        /// Drops the parsed rows and the ID dictionary but keeps the row count, IDs and offsets.
        /// Get and CacheAll index arrData, so FillBinary has to run again before they are used.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
            ClearEx();
        }

        /// <summary>
        /// Reads the table header from ba and leaves ba just past this table's data, so the caller
        /// can go on to what follows. Rows are not parsed here; only their offsets are recorded.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            // The header starts with the row count, then the byte length of the string section.
            // The section's start is remembered and the section is skipped.
            _rowCount = ba.Read_int();
            int d = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += d;
            // Next come a key-column flag, where 1 means true, and the column count. The count is
            // read so that the position stays in step.
            hasKeyColumn = ba.Read_int() == 1;
            int numColumn = ba.Read_int();
            // New arrays replace those from any earlier load, and every arrData slot starts null.
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgmonster[_rowCount];

            // The row index is one pair of ints per row, ID then data offset, in file order.
            for (int i = 0; i < _rowCount; i++)
            {
                int id = ba.Read_int();
                arrID[i] = id;
                int dataPosition = ba.Read_int();
                arrRowDataPosition[i] = dataPosition;
            }
            // Length of the row data block. Its start becomes tableDataOffset and the block is
            // skipped.
            int d3 = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += d3;
        }

        /// <summary>
        /// Builds the row at rowIndex from the ID and offset recorded by FillBinary.
        /// </summary>
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Parses one row from ConfigManager.baAll. The offsets recorded by FillBinary are applied
        /// to that buffer, so they only line up if FillBinary read that same buffer.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // There is nothing to read before FillBinary has set the offset, so the slot stays
            // null.
            if (tableDataOffset == -1)
                return;
            readedRowCount++;
            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgmonster data = new Cfgmonster();
            arrData[rowIndex] = data;

            // The ID is not part of the row data; it comes from the index read by FillBinary.
            // Every read below follows the exact column order of the binary row, so adding,
            // dropping or reordering one read shifts every later field.
            data.m_ID = id;
            // ShowName is read immediately through Read_localize, unlike the string columns that
            // are kept as offsets.
            data.m_ShowName = ba.Read_localize();
            data.m_Radius = ba.Read_float();
            data.m_ModelScal = ba.Read_float();
            data.m_Direction = ba.Read_float();
            // Animation feeds ParseEx and modelPath, which both read its entries by index.
            data.m_Animation = ba.Read_int_array();
            data.m_MonsterSubType = ba.Read_int();
            data.m_camera_sign = ba.Read_int();
            data.m_MonsterType = ba.Read_int();
            data.m_AttackDelay = ba.Read_int_array();
            data.m_MoveSpeed = ba.Read_float();
            data.m_PatrolSpeed = ba.Read_int();
            data.m_MonsterCd = ba.Read_int();
            data.m_MonsterBorn = ba.Read_int_array();
            data.m_PatrolRadius = ba.Read_int();
            data.m_WatchRadius = ba.Read_int();
            data.m_FollowRadius = ba.Read_int();
            data.m_DropList = ba.Read_int();
            // For this and the other lazy string columns, only the offset into the string section
            // is read here. The text itself is read later by the property getter.
            data.m_EquipDropList_ba_pos = ba.Read_int();
            data.m_Faction = ba.Read_int();
            data.m_ShowHp = ba.Read_int();
            data.m_OwnerShip = ba.Read_int();
            data.m_DropShip = ba.Read_int();
            data.m_triggerskill_ba_pos = ba.Read_int();
            data.m_triggermonster = ba.Read_int_array_2d();
            data.m_MonsterSkill_ba_pos = ba.Read_int();
            data.m_MonsterExSkill = ba.Read_int_array_2d();
            data.m_SkillInterval = ba.Read_int_array();
            data.m_MonsterAI = ba.Read_int_array();
            data.m_ChangeInterval = ba.Read_int();
            data.m_MonsterDieSound_ba_pos = ba.Read_int();
            data.m_Hitaway = ba.Read_int();
            data.m_needrecover = ba.Read_int();
            data.m_forceshow = ba.Read_int();
            data.m_multiblood = ba.Read_int();
            data.m_score = ba.Read_int();
            data.m_Exp = ba.Read_int();
            data.m_Level = ba.Read_int();
            data.m_MaxHP = ba.Read_int();
            data.m_PhysicalAttack = ba.Read_int();
            data.m_MagicAttack = ba.Read_int();
            data.m_PhysicalDefence = ba.Read_int();
            data.m_MagicDefence = ba.Read_int();
            data.m_CriticalLevel = ba.Read_int();
            data.m_CriticalResistLevel = ba.Read_int();
            data.m_CriticalDamageLevel = ba.Read_int();
            data.m_TenaciousLevel = ba.Read_int();
            data.m_HitLevel = ba.Read_int();
            data.m_DodgeLevel = ba.Read_int();
            data.m_ArmorPenetrationLevel = ba.Read_int();
            data.m_HPRecover = ba.Read_int();
            data.m_MPRecover = ba.Read_int();
            data.m_MonsterSplit = ba.Read_int_array_2d();
            data.m_PhysicalDamage = ba.Read_int();
            data.m_HolyDamage = ba.Read_int();
            data.m_ShadowDamage = ba.Read_int();
            data.m_ElementDamage = ba.Read_int();
            data.m_ChaosDamage = ba.Read_int();
            data.m_PhysicalResist = ba.Read_float();
            data.m_HolyResist = ba.Read_float();
            data.m_ShadowResist = ba.Read_float();
            data.m_ElementResist = ba.Read_float();
            data.m_ChaosResist = ba.Read_int();
            data.m_PveSpeed = ba.Read_int();
            data.m_Icon = ba.Read_int();
            data.m_Parry = ba.Read_float();
            data.m_Dodge = ba.Read_float();
            data.m_Block = ba.Read_float();
            data.m_Critical = ba.Read_int();
            data.m_tough = ba.Read_int();
            data.m_DominateResist = ba.Read_int();
            data.m_SealResist = ba.Read_int();
            data.m_SlowResist = ba.Read_int();
            data.m_MonsterRace = ba.Read_int();
            data.m_MaxMana = ba.Read_int();
            data.m_worldlevel = ba.Read_int_array();
            data.m_UIScale = ba.Read_float();
            data.m_DieSoundRate = ba.Read_int();
            data.m_Isplaydeadaction = ba.Read_int();
            data.m_BornAnimation_ba_pos = ba.Read_int();

            // Runs last, after MonsterType and Animation have been set.
            ParseEx(data);
        }

        /// <summary>
        /// A MonsterType of 1 marks a boss row.
        /// </summary>
        public bool IsBoss()
        {
            return this.MonsterType == 1;
        }

        /// <summary>
        /// Looks a row up by ID in dictCfg instead of scanning arrID. CacheAll runs first so that
        /// every row has gone through ParseEx and the dictionary is complete. An unknown ID returns
        /// null.
        /// </summary>
        public static Cfgmonster GetFromDict(int id)
        {
            if (!CacheAll())
                return null;

            if (dictCfg.ContainsKey(id))
            {
                return dictCfg[id];
            }

            return null;
        }

        /// <summary>
        /// Builds the model prefab path from the first Animation entry. For Animation[0] = 1203 the
        /// result is Prefab/role/monster/m_1203. Animation must have at least one entry.
        /// </summary>
        public string modelPath
        {
            get
            {
                return StringUtils.CombineString("Prefab/role/monster/m_", Animation[0].ToString());
            }
        }

        /// <summary>
        /// Map from ID to row, filled by ParseEx as rows are parsed and emptied by Clear. It is
        /// only complete after CacheAll.
        /// </summary>
        static Dictionary<int, Cfgmonster> dictCfg = new Dictionary<int, Cfgmonster>();
    }
}
