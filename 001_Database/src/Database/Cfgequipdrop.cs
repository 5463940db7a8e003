/** @file Cfgequipdrop.cs
 * CAUTION! AUTO-GENERATED. DO NOT EDIT!!
 */
using UnityEngine;

namespace Database
{
    /**
     * equipdrop parser
     */
    public class Cfgequipdrop
    {
        /**
         * 构造函数
         */
        public Cfgequipdrop() {}
        
        public const string fileName = "equipdrop";  /**< 文件名 */
        
        private static Cfgequipdrop[]   arrData;            /**< 存储data数组 */
        private static int                  _rowCount;             /**< 实际行数 */
        private static bool                 hasKeyColumn;       /**< key列是否可用 */
        private static int[]                arrID;               /**< 存储key数组 */
        private static int[]                arrRowDataPosition;  /**< 行数据在行区的位置 */
        
        private static int readedRowCount = 0;  /**< 已读取的行数 */
        private static int tableDataOffset = -1;  /**< 行区的位置 */
        private static int stringDataOffset = -1;  /**< 字符串区的位置 */
        
        private int m_EquipdropId;  /**< 掉落id */
        private int m_DropType;  /**< 掉落来源 */
        private int[] m_DropSource;  /**< Droy类型 */
        private int m_times;  /**< 掉落次数 */
        private float m_NoDrop;  /**< 不掉落概率（小数形式） */
        private int m_EquipID;  /**< 掉落装备库id */
        private int m_EquipQuality;  /**< 掉落装备随机品质 */
        private int m_MinDiffcult;  /**< 副本最小难度 */
        private int m_MaxDiffcult;  /**< 副本最大难度 */
        private int m_DropLevel;  /**< 物品等级 */
        private int m_quality0;  /**< 白色装备凹孔数量 */
        private int m_quality1;  /**< 绿色装备凹孔数量 */
        private int m_quality2;  /**< 蓝色装备凹孔数量 */
        private int m_quality3;  /**< 紫色装备凹孔数量 */
        private int m_quality4;  /**< 橙色装备凹孔数量 */
        private int m_quality5;  /**< 红色装备凹孔数量 */
        private int m_isbind;  /**< 是否绑定 */
        private int m_MapDiffcult;  /**< 掉落关联副本难度 */
        
        /**
         * 掉落id
         */
        public int EquipdropId
        {
            get 
            { 
                return m_EquipdropId;
            }
        }
        
        /**
         * 掉落来源
         */
        public int DropType
        {
            get 
            { 
                return m_DropType;
            }
        }
        
        /**
         * Droy类型
         */
        public int[] DropSource
        {
            get 
            { 
                return m_DropSource;
            }
        }
        
        /**
         * 掉落次数
         */
        public int times
        {
            get 
            { 
                return m_times;
            }
        }
        
        /**
         * 不掉落概率（小数形式）
         */
        public float NoDrop
        {
            get 
            { 
                return m_NoDrop;
            }
        }
        
        /**
         * 掉落装备库id
         */
        public int EquipID
        {
            get 
            { 
                return m_EquipID;
            }
        }
        
        /**
         * 掉落装备随机品质
         */
        public int EquipQuality
        {
            get 
            { 
                return m_EquipQuality;
            }
        }
        
        /**
         * 副本最小难度
         */
        public int MinDiffcult
        {
            get 
            { 
                return m_MinDiffcult;
            }
        }
        
        /**
         * 副本最大难度
         */
        public int MaxDiffcult
        {
            get 
            { 
                return m_MaxDiffcult;
            }
        }
        
        /**
         * 物品等级
         */
        public int DropLevel
        {
            get 
            { 
                return m_DropLevel;
            }
        }
        
        /**
         * 白色装备凹孔数量
         */
        public int quality0
        {
            get 
            { 
                return m_quality0;
            }
        }
        
        /**
         * 绿色装备凹孔数量
         */
        public int quality1
        {
            get 
            { 
                return m_quality1;
            }
        }
        
        /**
         * 蓝色装备凹孔数量
         */
        public int quality2
        {
            get 
            { 
                return m_quality2;
            }
        }
        
        /**
         * 紫色装备凹孔数量
         */
        public int quality3
        {
            get 
            { 
                return m_quality3;
            }
        }
        
        /**
         * 橙色装备凹孔数量
         */
        public int quality4
        {
            get 
            { 
                return m_quality4;
            }
        }
        
        /**
         * 红色装备凹孔数量
         */
        public int quality5
        {
            get 
            { 
                return m_quality5;
            }
        }
        
        /**
         * 是否绑定
         */
        public int isbind
        {
            get 
            { 
                return m_isbind;
            }
        }
        
        /**
         * 掉落关联副本难度
         */
        public int MapDiffcult
        {
            get 
            { 
                return m_MapDiffcult;
            }
        }
        
        /**
         * 根据查找
         * @param v name
         * @return 根据查找
         */
        public static Cfgequipdrop Get(int v)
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
        public static Cfgequipdrop[] GetAll()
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
                return Cfgequipdrop._rowCount;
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
            Cfgequipdrop.arrData = null;
            Cfgequipdrop.readedRowCount = 0;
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
            arrData = new Cfgequipdrop[_rowCount];
            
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
            
            Cfgequipdrop data = new Cfgequipdrop();
            arrData[rowIndex] = data;
            
            data.m_EquipdropId = id;
            data.m_DropType = baData.Read_int();
            data.m_DropSource = baData.Read_int_array();
            data.m_times = baData.Read_int();
            data.m_NoDrop = baData.Read_float();
            data.m_EquipID = baData.Read_int();
            data.m_EquipQuality = baData.Read_int();
            data.m_MinDiffcult = baData.Read_int();
            data.m_MaxDiffcult = baData.Read_int();
            data.m_DropLevel = baData.Read_int();
            data.m_quality0 = baData.Read_int();
            data.m_quality1 = baData.Read_int();
            data.m_quality2 = baData.Read_int();
            data.m_quality3 = baData.Read_int();
            data.m_quality4 = baData.Read_int();
            data.m_quality5 = baData.Read_int();
            data.m_isbind = baData.Read_int();
            data.m_MapDiffcult = baData.Read_int();
        }
        
    }
}
