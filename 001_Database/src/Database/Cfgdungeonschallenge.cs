/** @file Cfgdungeonschallenge.cs
 * CAUTION! AUTO-GENERATED. DO NOT EDIT!!
 */
using UnityEngine;

namespace Database
{
    /**
     * dungeonschallenge parser
     */
    public class Cfgdungeonschallenge
    {
        /**
         * 构造函数
         */
        public Cfgdungeonschallenge() {}
        
        public const string fileName = "dungeonschallenge";  /**< 文件名 */
        
        private static Cfgdungeonschallenge[]   arrData;            /**< 存储data数组 */
        private static int                  _rowCount;             /**< 实际行数 */
        private static bool                 hasKeyColumn;       /**< key列是否可用 */
        private static int[]                arrID;               /**< 存储key数组 */
        private static int[]                arrRowDataPosition;  /**< 行数据在行区的位置 */
        
        private static int readedRowCount = 0;  /**< 已读取的行数 */
        private static int tableDataOffset = -1;  /**< 行区的位置 */
        private static int stringDataOffset = -1;  /**< 字符串区的位置 */
        
        private int m_id;  /**< 副本挑战ID */
        private string m_name;  /**< 副本挑战文件名 */
        private int m_time_1;  /**< 结算时间需求<1> */
        private int m_time_2;  /**< 结算时间需求<2> */
        private int m_time_3;  /**< 结算时间需求<3> */
        private int m_time_4;  /**< 结算时间需求<4> */
        private int m_time_5;  /**< 结算时间需求<5> */
        private int m_reward_E1;  /**< 结算评价需求预留<1> */
        private int m_reward_E2;  /**< 结算评价需求预留<2> */
        private int m_reward_E3;  /**< 结算评价需求预留<3> */
        private int m_reward_E4;  /**< 结算评价需求预留<4> */
        private int m_reward_R1;  /**< 对应评价的额外奖励<1> */
        private int m_reward_R2;  /**< 对应评价的额外奖励<2> */
        private int m_reward_R3;  /**< 对应评价的额外奖励<3> */
        private int m_reward_R4;  /**< 对应评价的额外奖励<4> */
        private int m_exp_reward;  /**< 进度的经验奖励 */
        private int m_gold_reward;  /**< 进度的金币奖励 */
        private float m_s_rate;  /**< S级概率 */
        private float m_a_rate;  /**< A级概率 */
        private float m_b_rate;  /**< B级概率 */
        private float m_c_rate;  /**< C级概率 */
        private float m_d_rate;  /**< D级概率 */
        private int m_giftid;  /**< 额外礼包 */
        private float[] m_endtransport;  /**< 结束后被传送点位 */
        
        /**
         * 副本挑战ID
         */
        public int id
        {
            get 
            { 
                return m_id;
            }
        }
        
        /**
         * 副本挑战文件名
         */
        public string name
        {
            get 
            { 
                return m_name;
            }
        }
        
        /**
         * 结算时间需求<1>
         */
        public int time_1
        {
            get 
            { 
                return m_time_1;
            }
        }
        
        /**
         * 结算时间需求<2>
         */
        public int time_2
        {
            get 
            { 
                return m_time_2;
            }
        }
        
        /**
         * 结算时间需求<3>
         */
        public int time_3
        {
            get 
            { 
                return m_time_3;
            }
        }
        
        /**
         * 结算时间需求<4>
         */
        public int time_4
        {
            get 
            { 
                return m_time_4;
            }
        }
        
        /**
         * 结算时间需求<5>
         */
        public int time_5
        {
            get 
            { 
                return m_time_5;
            }
        }
        
        /**
         * 结算评价需求预留<1>
         */
        public int reward_E1
        {
            get 
            { 
                return m_reward_E1;
            }
        }
        
        /**
         * 结算评价需求预留<2>
         */
        public int reward_E2
        {
            get 
            { 
                return m_reward_E2;
            }
        }
        
        /**
         * 结算评价需求预留<3>
         */
        public int reward_E3
        {
            get 
            { 
                return m_reward_E3;
            }
        }
        
        /**
         * 结算评价需求预留<4>
         */
        public int reward_E4
        {
            get 
            { 
                return m_reward_E4;
            }
        }
        
        /**
         * 对应评价的额外奖励ID<1>
         */
        public int reward_R1
        {
            get 
            { 
                return m_reward_R1;
            }
        }
        
        /**
         * 对应评价的额外奖励<2>
         */
        public int reward_R2
        {
            get 
            { 
                return m_reward_R2;
            }
        }
        
        /**
         * 对应评价的额外奖励<3>
         */
        public int reward_R3
        {
            get 
            { 
                return m_reward_R3;
            }
        }
        
        /**
         * 对应评价的额外奖励<4>
         */
        public int reward_R4
        {
            get 
            { 
                return m_reward_R4;
            }
        }
        
        /**
         * 进度的经验奖励
         */
        public int exp_reward
        {
            get 
            { 
                return m_exp_reward;
            }
        }
        
        /**
         * 进度的金币奖励
         */
        public int gold_reward
        {
            get 
            { 
                return m_gold_reward;
            }
        }
        
        /**
         * S级概率
         */
        public float s_rate
        {
            get 
            { 
                return m_s_rate;
            }
        }
        
        /**
         * A级概率
         */
        public float a_rate
        {
            get 
            { 
                return m_a_rate;
            }
        }
        
        /**
         * B级概率
         */
        public float b_rate
        {
            get 
            { 
                return m_b_rate;
            }
        }
        
        /**
         * C级概率
         */
        public float c_rate
        {
            get 
            { 
                return m_c_rate;
            }
        }
        
        /**
         * D级概率
         */
        public float d_rate
        {
            get 
            { 
                return m_d_rate;
            }
        }
        
        /**
         * 额外礼包
         */
        public int giftid
        {
            get 
            { 
                return m_giftid;
            }
        }
        
        /**
         * 结束后被传送点位
         */
        public float[] endtransport
        {
            get 
            { 
                return m_endtransport;
            }
        }
        
        /**
         * 根据查找
         * @param v name
         * @return 根据查找
         */
        public static Cfgdungeonschallenge Get(int v)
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
        public static Cfgdungeonschallenge[] GetAll()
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
                return Cfgdungeonschallenge._rowCount;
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
            Cfgdungeonschallenge.arrData = null;
            Cfgdungeonschallenge.readedRowCount = 0;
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
            arrData = new Cfgdungeonschallenge[_rowCount];
            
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
            
            Cfgdungeonschallenge data = new Cfgdungeonschallenge();
            arrData[rowIndex] = data;
            
            data.m_id = id;
            data.m_name = baData.Read_localize();
            data.m_time_1 = baData.Read_int();
            data.m_time_2 = baData.Read_int();
            data.m_time_3 = baData.Read_int();
            data.m_time_4 = baData.Read_int();
            data.m_time_5 = baData.Read_int();
            data.m_reward_E1 = baData.Read_int();
            data.m_reward_E2 = baData.Read_int();
            data.m_reward_E3 = baData.Read_int();
            data.m_reward_E4 = baData.Read_int();
            data.m_reward_R1 = baData.Read_int();
            data.m_reward_R2 = baData.Read_int();
            data.m_reward_R3 = baData.Read_int();
            data.m_reward_R4 = baData.Read_int();
            data.m_exp_reward = baData.Read_int();
            data.m_gold_reward = baData.Read_int();
            data.m_s_rate = baData.Read_float();
            data.m_a_rate = baData.Read_float();
            data.m_b_rate = baData.Read_float();
            data.m_c_rate = baData.Read_float();
            data.m_d_rate = baData.Read_float();
            data.m_giftid = baData.Read_int();
            data.m_endtransport = baData.Read_float_array();
        }
        
    }
}
