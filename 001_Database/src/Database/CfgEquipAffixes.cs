/** @file CfgEquipAffixes.cs
 * CAUTION! AUTO-GENERATED. DO NOT EDIT!!
 */
using System.Collections.Generic;
using UnityEngine;

namespace Database
{
    /**
     * EquipAffixes parser
     */
    public class CfgEquipAffixes
    {
        /**
         * 构造函数
         */
        public CfgEquipAffixes() {}
        
        public const string fileName = "EquipAffixes";  /**< 文件名 */
        
        private static CfgEquipAffixes[]   arrData;            /**< 存储data数组 */
        private static int                  _rowCount;             /**< 实际行数 */
        private static bool                 hasKeyColumn;       /**< key列是否可用 */
        private static int[]                arrID;               /**< 存储key数组 */
        private static int[]                arrRowDataPosition;  /**< 行数据在行区的位置 */
        
        private static int readedRowCount = 0;  /**< 已读取的行数 */
        private static int tableDataOffset = -1;  /**< 行区的位置 */
        private static int stringDataOffset = -1;  /**< 字符串区的位置 */
        
        private int m_ID;  /**< 唯一pid,只是用于排序ID */
        private int m_AffixID;  /**< 词条组ID,用于相关 */
        private int m_AffixLevel;  /**< 词条等级ID */
        private int m_AffixType;  /**< 词条类型 */
        private int m_Conflict;  /**< 词条冲突 */
        private int m_ItemLevel;  /**< 生成物品最低等级要求 */
        private int[] m_EquipType;  /**< 生成物品装备类型 */
        private int[] m_EquipClass;  /**< 生成物品装备职业 */
        private int m_PropType;  /**< 生成属性 */
        private float m_Min;  /**< 属性下限 */
        private float m_Max1;  /**< 属性数值上限1 */
        private float m_Max2;  /**< 属性数值上限2 */
        private int m_MulityOrPlus;  /**< 修正方式,0是修正,1是加成 */
        private int m_Weight;  /**< 权重 */
        private int m_Dice;  /**< 上下浮动值 */
        
        /**
         * 唯一pid,只是用于排序ID
         */
        public int ID
        {
            get 
            { 
                return m_ID;
            }
        }
        
        /**
         * 词条组ID,用于相关
         */
        public int AffixID
        {
            get 
            { 
                return m_AffixID;
            }
        }
        
        /**
         * 词条等级ID
         */
        public int AffixLevel
        {
            get 
            { 
                return m_AffixLevel;
            }
        }
        
        /**
         * 词条类型
         */
        public int AffixType
        {
            get 
            { 
                return m_AffixType;
            }
        }
        
        /**
         * 词条冲突
         */
        public int Conflict
        {
            get 
            { 
                return m_Conflict;
            }
        }
        
        /**
         * 生成物品最低等级要求
         */
        public int ItemLevel
        {
            get 
            { 
                return m_ItemLevel;
            }
        }
        
        /**
         * 生成物品装备类型
         */
        public int[] EquipType
        {
            get 
            { 
                return m_EquipType;
            }
        }
        
        /**
         * 生成物品装备职业
         */
        public int[] EquipClass
        {
            get 
            { 
                return m_EquipClass;
            }
        }
        
        /**
         * 生成属性
         */
        public int PropType
        {
            get 
            { 
                return m_PropType;
            }
        }
        
        /**
         * 属性下限
         */
        public float Min
        {
            get 
            { 
                return m_Min;
            }
        }
        
        /**
         * 属性数值上限1
         */
        public float Max1
        {
            get 
            { 
                return m_Max1;
            }
        }
        
        /**
         * 属性数值上限2
         */
        public float Max2
        {
            get 
            { 
                return m_Max2;
            }
        }
        
        /**
         * 修正方式,0是修正,1是加成
         */
        public int MulityOrPlus
        {
            get 
            { 
                return m_MulityOrPlus;
            }
        }
        
        /**
         * 权重
         */
        public int Weight
        {
            get 
            { 
                return m_Weight;
            }
        }
        
        /**
         * 上下浮动值
         */
        public int Dice
        {
            get 
            { 
                return m_Dice;
            }
        }
        
        /**
         * 根据查找
         * @param v name
         * @return 根据查找
         */
        public static CfgEquipAffixes Get(int v)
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
        public static CfgEquipAffixes[] GetAll()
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
                return CfgEquipAffixes._rowCount;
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
            CfgEquipAffixes.arrData = null;
            CfgEquipAffixes.readedRowCount = 0;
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
            arrData = new CfgEquipAffixes[_rowCount];
            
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
            
            CfgEquipAffixes data = new CfgEquipAffixes();
            arrData[rowIndex] = data;
            
            data.m_ID = id;
            data.m_AffixID = baData.Read_int();
            data.m_AffixLevel = baData.Read_int();
            data.m_AffixType = baData.Read_int();
            data.m_Conflict = baData.Read_int();
            data.m_ItemLevel = baData.Read_int();
            data.m_EquipType = baData.Read_int_array();
            data.m_EquipClass = baData.Read_int_array();
            data.m_PropType = baData.Read_int();
            data.m_Min = baData.Read_float();
            data.m_Max1 = baData.Read_float();
            data.m_Max2 = baData.Read_float();
            data.m_MulityOrPlus = baData.Read_int();
            data.m_Weight = baData.Read_int();
            data.m_Dice = baData.Read_int();
        }
        
        /**
         * 按id获得寻找装备词缀
         */
        public static List<CfgEquipAffixes> GetById(int id)
        {
            if (!CacheAll())
                return null;
            if (0== id)
                return null;
            List<CfgEquipAffixes> _lstCfg = new List<CfgEquipAffixes>();
            for(int i = 0; i < _rowCount; ++i)
            {
                if(arrData[i].AffixID == id)
                {
                    _lstCfg.Add(arrData[i]);
                }
            }

            return _lstCfg;
        }
        /**
         * 按id获得寻找装备词缀
         */
        public static CfgEquipAffixes GetByIdAndLevel(int id, int level)
        {
            if (!CacheAll())
                return null;
            if (0 == id)
                return null;
            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i].AffixID == id && arrData[i].AffixLevel == level)
                {
                    return arrData[i];
                }
            }

            return null;
        }

        /**
         * 根据等级获取词缀
         */
        public static CfgEquipAffixes GetEquipAffixesByLevel(List<CfgEquipAffixes> affixes, int level)
        {
            if (!CacheAll())
                return null;
            CfgEquipAffixes _ret = null;
            if (null != affixes)
            {
                for (int i = 0; i < affixes.Count; ++i)
                {
                    if ((null != affixes[i] ) && (affixes[i].ItemLevel <= level ))
                    {
                        if (null == _ret)
                        {
                            _ret = affixes[i];
                        }
                        else
                        {
                            if (affixes[i].ItemLevel > _ret.ItemLevel)
                            {
                                _ret = affixes[i];
                            }
                        }
                    }
                }
                return _ret;
            }
            return _ret;
        }
    }
}
