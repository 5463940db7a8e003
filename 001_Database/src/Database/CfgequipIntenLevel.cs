/** @file CfgequipIntenLevel.cs
 * CAUTION! AUTO-GENERATED. DO NOT EDIT!!
 */
using UnityEngine;

namespace Database
{
    /**
     * equipIntenLevel parser
     */
    public class CfgequipIntenLevel
    {
        /**
         * 构造函数
         */
        public CfgequipIntenLevel() {}
        
        public const string fileName = "equipIntenLevel";  /**< 文件名 */
        
        private static CfgequipIntenLevel[] arrData;            /**< 存储data数组 */
        private static int                  _rowCount;             /**< 实际行数 */
        private static bool                 hasKeyColumn;       /**< key列是否可用 */
        private static int[]                arrID;               /**< 存储key数组 */
        private static int[]                arrRowDataPosition;  /**< 行数据在行区的位置 */
        
        private static int readedRowCount = 0;  /**< 已读取的行数 */
        private static int tableDataOffset = -1;  /**< 行区的位置 */
        private static int stringDataOffset = -1;  /**< 字符串区的位置 */
        
        private int m_Level;  /**< 等级 */
        private int m_type;  /**< 强化位置（单件） */
        private int m_limit_level;  /**< 等阶 */
        private int[][] m_Bonus;  /**< 单件总属性加成 */
        private float m_odd;  /**< 强化成功概率 */
        private int m_fail_min;  /**< 到某个等级强化失败不降级 */
        private float m_standard_odd;  /**< 强化失败降级概率 */
        private float[][] m_rune_odd;  /**< 符文相关 */
        private int[] m_MaterialCost;  /**< 强化材料 */
        private int m_SuitIs;  /**< 是否套装等级 */
        private int[][] m_AllBonus;  /**< 套装和全身总属性加成 */
        private int m_Vfx_templates;  /**< 强化成功特效 */
        private float m_fail_odd;  /**< 强化失败概率 */
        private int m_vfxLv;  /**< 特效等级 */
        private int[][] m_MaterialTransform;  /**< 符文转换消耗 */
        private Materialcost m_arrmaterialcost;
        private Materialcost[] m_materialTransform;
        
        private TProperty[]                               m_arrbonus;
        private TProperty[]                               m_arrallbonus;
        
        private static void ParseEx(CfgequipIntenLevel data)
        {
            data.m_arrmaterialcost = new Materialcost();
            if (2 == data.MaterialCost.Length)
            {
                data.m_arrmaterialcost.id = data.MaterialCost[0];
                data.m_arrmaterialcost.needNum = data.MaterialCost[1];
            }

            data.m_materialTransform = new Materialcost[data.MaterialTransform.Length];
            for (int i = 0; i < data.MaterialTransform.Length;++i )
            {
                if (data.MaterialTransform[i].Length>=2)
                {
                    data.m_materialTransform[i] = new Materialcost();
                    data.m_materialTransform[i].id = data.MaterialTransform[i][0];
                    data.m_materialTransform[i].needNum = data.MaterialTransform[i][1];
                }
            }
            
            data.m_arrbonus = new TProperty[data.Bonus.Length];
            for (int i = 0; i < data.Bonus.Length; ++i)
            {
                if (data.Bonus[i].Length >= 3 )
                {
                    data.m_arrbonus[i] = new TProperty();
                    data.m_arrbonus[i].id = data.Bonus[i][0];
                    data.m_arrbonus[i].value = data.Bonus[i][1];
                    data.m_arrbonus[i].calcType = (data.Bonus[i][2] != 0);
                }
            }

            data.m_arrallbonus = new TProperty[data.AllBonus.Length];
            for (int i = 0; i < data.AllBonus.Length; ++i)
            {
                if (data.AllBonus[i].Length >= 3)
                {
                    data.m_arrallbonus[i] = new TProperty();
                    data.m_arrallbonus[i].id = data.AllBonus[i][0];
                    data.m_arrallbonus[i].value = data.AllBonus[i][1];
                    data.m_arrallbonus[i].calcType = (data.AllBonus[i][2] != 0);
                }
            }
            if (data.Level > m_refiningMaxLevel)
            {
                m_refiningMaxLevel = data.Level;
            }
        }
        
        /**
         * 等级
         */
        public int Level
        {
            get 
            { 
                return m_Level;
            }
        }
        
        /**
         * 强化位置（单件）
         */
        public int type
        {
            get 
            { 
                return m_type;
            }
        }
        
        /**
         * 等阶
         */
        public int limit_level
        {
            get 
            { 
                return m_limit_level;
            }
        }
        
        /**
         * 单件总属性加成
         */
        public int[][] Bonus
        {
            get 
            { 
                return m_Bonus;
            }
        }
        
        /**
         * 强化成功概率
         */
        public float odd
        {
            get 
            { 
                return m_odd;
            }
        }
        
        /**
         * 到某个等级强化失败不降级
         */
        public int fail_min
        {
            get 
            { 
                return m_fail_min;
            }
        }
        
        /**
         * 强化失败降级概率
         */
        public float standard_odd
        {
            get 
            { 
                return m_standard_odd;
            }
        }
        
        /**
         * 符文相关
         */
        public float[][] rune_odd
        {
            get 
            { 
                return m_rune_odd;
            }
        }
        
        /**
         * 强化材料
         */
        public int[] MaterialCost
        {
            get 
            { 
                return m_MaterialCost;
            }
        }
        
        /**
         * 是否套装等级
         */
        public int SuitIs
        {
            get 
            { 
                return m_SuitIs;
            }
        }
        
        /**
         * 套装和全身总属性加成
         */
        public int[][] AllBonus
        {
            get 
            { 
                return m_AllBonus;
            }
        }
        
        /**
         * 强化成功特效
         */
        public int Vfx_templates
        {
            get 
            { 
                return m_Vfx_templates;
            }
        }
        
        /**
         * 强化失败概率
         */
        public float fail_odd
        {
            get 
            { 
                return m_fail_odd;
            }
        }
        
        /**
         * 特效等级
         */
        public int vfxLv
        {
            get 
            { 
                return m_vfxLv;
            }
        }
        
        /**
         * 符文转换消耗
         */
        public int[][] MaterialTransform
        {
            get 
            { 
                return m_MaterialTransform;
            }
        }
        
        /**
         * 根据查找
         * @param v name
         * @return 根据查找
         */
        public static CfgequipIntenLevel Get(int v)
        {
            for (int i = 0; i < _rowCount; i++) {
                if (arrID[i] == v) {
                    if (arrData[i] == null) {
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    }
                    return arrData[i];
                }
            }
            return null;
        }

        /**
         * 返回data
         * @return data
         */
        public static CfgequipIntenLevel[] GetAll()
        {
            CacheAll();
            return arrData;
        }
        
        /**
         * 实际行数
         * @return 实际行数
         */
        public static int rowCount
        {
            get
            {
                return CfgequipIntenLevel._rowCount;
            }
        }
        
        /**
         * 缓存所有数据行
         * @return 是否成功
         */
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount) {
                return true;
            }
            for (int i = 0; i < _rowCount; i++) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
            }
            return true;
        }
        
        internal static void Clear()
        {
            CfgequipIntenLevel.arrData = null;
            CfgequipIntenLevel.readedRowCount = 0;
        }
        
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            ba.Read_int();  // keyColumnIndex
            
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgequipIntenLevel[_rowCount];
            
            for (int i = 0; i < _rowCount; i++) {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }
            
            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }
        
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1) {
                // 还没有解析二进制数据文件
                return;
            }
            
            readedRowCount++;
            ByteArray baData = ConfigManager.baAll;
            baData.position = tableDataOffset + dataPosition;
            
            CfgequipIntenLevel data = new CfgequipIntenLevel();
            arrData[rowIndex] = data;
            
            data.m_Level = id;
            data.m_type = baData.Read_int();
            data.m_limit_level = baData.Read_int();
            data.m_Bonus = baData.Read_int_array_2d();
            data.m_odd = baData.Read_float();
            data.m_fail_min = baData.Read_int();
            data.m_standard_odd = baData.Read_float();
            data.m_rune_odd = baData.Read_float_array_2d();
            data.m_MaterialCost = baData.Read_int_array();
            data.m_SuitIs = baData.Read_int();
            data.m_AllBonus = baData.Read_int_array_2d();
            data.m_Vfx_templates = baData.Read_int();
            data.m_fail_odd = baData.Read_float();
            data.m_vfxLv = baData.Read_int();
            data.m_MaterialTransform = baData.Read_int_array_2d();
            ParseEx(data);
        }
        /**
        * 
        */
        public Materialcost arrMaterialcost { get { return m_arrmaterialcost; } }
        
        /**
        * 
        */
         public Materialcost[] arrMaterialTransform { get { return m_materialTransform; } }
        
        private static int m_refiningMaxLevel = 0;  /**< 强化的最大等级 */
        public static int maxLevel
        {
            get
            {
                CacheAll();
                return m_refiningMaxLevel;
            }
        }
        
        /**
        * 
        */
        public TProperty[] arrBonus
        {
            get
            {
                return m_arrbonus;
            }
        }
        
        /**
        * 
        */
        public TProperty[] arrAllbonus
        {
            get
            {
                return m_arrallbonus;
            }
        }
        
        /**
        * 根据等级，获取当前等级和下个等级的配置文件，为展示属性（attrComponent）用
        */
        public static void GetShowSetProps(int level,out CfgequipIntenLevel _nowCfg, out CfgequipIntenLevel _nextCfg)
        {
            CacheAll();
            CfgequipIntenLevel _tmpCfg = null;
            CfgequipIntenLevel _nCfg = null;
            CfgequipIntenLevel _nxCfg = null;
            for (int i = 0; i < _rowCount; i++)
            {
                _tmpCfg = arrData[i];
                if(_tmpCfg.Level <= level && _tmpCfg.SuitIs == 1)
                {
                    _nCfg = _tmpCfg;
                    continue;
                }
                else if (_tmpCfg.Level > level && _tmpCfg.SuitIs == 1)
                {
                    _nxCfg = _tmpCfg;
                    break;
                }
            }
            _nowCfg = _nCfg;
            _nextCfg = _nxCfg;
        }
        /**
        * 根据等级及部位，获取配置文件,附魔用
        */
        public static CfgequipIntenLevel GetDataByLevelAndPart(int level,int part)
        {
            CacheAll();
            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i].Level == level && arrData[i].type == part)
                {
                    return arrData[i];
                }
            }
            return null;
        }
    }
}
