/** @file CfgequipIntensify.cs
 * CAUTION! AUTO-GENERATED. DO NOT EDIT!!
 */
using UnityEngine;

namespace Database
{
    /**
     * equipIntensify parser
     */
    public class CfgequipIntensify
    {
        /**
         * 构造函数
         */
        public CfgequipIntensify() {}
        
        public const string fileName = "equipIntensify";  /**< 文件名 */
        
        private static CfgequipIntensify[]   arrData;            /**< 存储data数组 */
        private static int                  _rowCount;             /**< 实际行数 */
        private static bool                 hasKeyColumn;       /**< key列是否可用 */
        private static int[]                arrID;               /**< 存储key数组 */
        private static int[]                arrRowDataPosition;  /**< 行数据在行区的位置 */
        
        private static int readedRowCount = 0;  /**< 已读取的行数 */
        private static int tableDataOffset = -1;  /**< 行区的位置 */
        private static int stringDataOffset = -1;  /**< 字符串区的位置 */
        
        private int m_ID;  /**< 等级 */
        private int m_Level;  /**< 显示等级 */
        private int m_Class;  /**< 职业 */
        private int m_BaseBonus;  /**< 全身基础属性加成 */
        private int[][] m_MainHandBonus;  /**< 主手属性 */
        private int[][] m_OffHandBonus;  /**< 副手属性 */
        private int[][] m_ChestBonus;  /**< 上身属性 */
        private int[][] m_BootBonus;  /**< 鞋子属性 */
        private int[][] m_RingBonus;  /**< 戒指属性 */
        private int[][] m_AmuletBonus;  /**< 项链属性 */
        private int[][] m_HelmBonus;  /**< 头盔属性 */
        private int[][] m_PantBonus;  /**< 裤子属性 */
        private int m_GoldCost;  /**< 强化消耗 */
        private int[][] m_AllBonus;  /**< 箱子及掉落排版 */
        private int[][] m_MaterialCost;  /**< 强化消耗 */
        private string m_sfx_1;  /**< 闪亮特效1 */
        private int m_sfx_1_ba_pos;
        private string m_sfx_2;  /**< 闪亮特效2 */
        private int m_sfx_2_ba_pos;
        private string m_sfx_3;  /**< 闪亮特效3 */
        private int m_sfx_3_ba_pos;
        
        /**
         * 等级
         */
        public int ID
        {
            get 
            { 
                return m_ID;
            }
        }
        
        /**
         * 显示等级
         */
        public int Level
        {
            get 
            { 
                return m_Level;
            }
        }
        
        /**
         * 职业
         */
        public int Class
        {
            get 
            { 
                return m_Class;
            }
        }
        
        /**
         * 全身基础属性加成
         */
        public int BaseBonus
        {
            get 
            { 
                return m_BaseBonus;
            }
        }
        
        /**
         * 主手属性
         */
        public int[][] MainHandBonus
        {
            get 
            { 
                return m_MainHandBonus;
            }
        }
        
        /**
         * 副手属性
         */
        public int[][] OffHandBonus
        {
            get 
            { 
                return m_OffHandBonus;
            }
        }
        
        /**
         * 上身属性
         */
        public int[][] ChestBonus
        {
            get 
            { 
                return m_ChestBonus;
            }
        }
        
        /**
         * 鞋子属性
         */
        public int[][] BootBonus
        {
            get 
            { 
                return m_BootBonus;
            }
        }
        
        /**
         * 戒指属性
         */
        public int[][] RingBonus
        {
            get 
            { 
                return m_RingBonus;
            }
        }
        
        /**
         * 项链属性
         */
        public int[][] AmuletBonus
        {
            get 
            { 
                return m_AmuletBonus;
            }
        }
        
        /**
         * 头盔属性
         */
        public int[][] HelmBonus
        {
            get 
            { 
                return m_HelmBonus;
            }
        }
        
        /**
         * 裤子属性
         */
        public int[][] PantBonus
        {
            get 
            { 
                return m_PantBonus;
            }
        }
        
        /**
         * 强化消耗
         */
        public int GoldCost
        {
            get 
            { 
                return m_GoldCost;
            }
        }
        
        /**
         * 箱子及掉落排版
         */
        public int[][] AllBonus
        {
            get 
            { 
                return m_AllBonus;
            }
        }
        
        /**
         * 强化消耗
         */
        public int[][] MaterialCost
        {
            get 
            { 
                return m_MaterialCost;
            }
        }
        
        /**
         * 闪亮特效1
         */
        public string sfx_1
        {
            get
            {
                if (m_sfx_1_ba_pos != -2) {
                    if (m_sfx_1_ba_pos == -1) {
                        m_sfx_1 = "";
                    } else {
                        ByteArray baString = ConfigManager.baAll;
                        baString.position = stringDataOffset + m_sfx_1_ba_pos;
                        m_sfx_1 = baString.Read_string();
                    }
                    m_sfx_1_ba_pos = -2;
                }
                return m_sfx_1;
            }
        }
        
        /**
         * 闪亮特效2
         */
        public string sfx_2
        {
            get
            {
                if (m_sfx_2_ba_pos != -2) {
                    if (m_sfx_2_ba_pos == -1) {
                        m_sfx_2 = "";
                    } else {
                        ByteArray baString = ConfigManager.baAll;
                        baString.position = stringDataOffset + m_sfx_2_ba_pos;
                        m_sfx_2 = baString.Read_string();
                    }
                    m_sfx_2_ba_pos = -2;
                }
                return m_sfx_2;
            }
        }
        
        /**
         * 闪亮特效3
         */
        public string sfx_3
        {
            get
            {
                if (m_sfx_3_ba_pos != -2) {
                    if (m_sfx_3_ba_pos == -1) {
                        m_sfx_3 = "";
                    } else {
                        ByteArray baString = ConfigManager.baAll;
                        baString.position = stringDataOffset + m_sfx_3_ba_pos;
                        m_sfx_3 = baString.Read_string();
                    }
                    m_sfx_3_ba_pos = -2;
                }
                return m_sfx_3;
            }
        }
        
        /**
         * 根据查找
         * @param v name
         * @return 根据查找
         */
        public static CfgequipIntensify Get(int v)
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
        public static CfgequipIntensify[] GetAll()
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
                return CfgequipIntensify._rowCount;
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
            CfgequipIntensify.arrData = null;
            CfgequipIntensify.readedRowCount = 0;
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
            arrData = new CfgequipIntensify[_rowCount];
            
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
            
            CfgequipIntensify data = new CfgequipIntensify();
            arrData[rowIndex] = data;
            
            data.m_ID = id;
            data.m_Level = baData.Read_int();
            data.m_Class = baData.Read_int();
            data.m_BaseBonus = baData.Read_int();
            data.m_MainHandBonus = baData.Read_int_array_2d();
            data.m_OffHandBonus = baData.Read_int_array_2d();
            data.m_ChestBonus = baData.Read_int_array_2d();
            data.m_BootBonus = baData.Read_int_array_2d();
            data.m_RingBonus = baData.Read_int_array_2d();
            data.m_AmuletBonus = baData.Read_int_array_2d();
            data.m_HelmBonus = baData.Read_int_array_2d();
            data.m_PantBonus = baData.Read_int_array_2d();
            data.m_GoldCost = baData.Read_int();
            data.m_AllBonus = baData.Read_int_array_2d();
            data.m_MaterialCost = baData.Read_int_array_2d();
            data.m_sfx_1_ba_pos = baData.Read_int();
            data.m_sfx_2_ba_pos = baData.Read_int();
            data.m_sfx_3_ba_pos = baData.Read_int();
        }
        
    }
}
