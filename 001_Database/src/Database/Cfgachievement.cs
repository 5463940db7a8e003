/*
 * Serves the achievement table from the shared config buffer and builds derived data while rows
 * are decoded. ReadRow passes each new row to ParseEx. For rows with open 0 and a type other than
 * 999, ParseEx records the ID under its type in dicTypeToDetails and adds each reward step's
 * second and third values to running totals. Because these aggregates grow only as rows decode,
 * TotalPoints, TotalDiamend and GetAchievementByType call CacheAll first. Instance helpers read a
 * row's reward, goal_kill, titleid and show columns by step index to produce targets, diamond
 * sums, title steps and formatted descriptions.
 */
using System;
using System.Collections.Generic;
namespace Database{
    public class Cfgachievement
    {
        public const string fileName = "achievement";

        static Cfgachievement[] arrData;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;

        static int readedRowCount = 0;
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;

        int m_id;
        int m_type;
        int m_subtype;
        int m_open;
        string m_name;
        string m_describe;
        string m_show;
        int m_limit;
        int[][] m_reward;
        int[] m_titleid;
        int[][] m_goal_kill;
        public int m_stepCount;

        public int id
        {
            get
            {
                return m_id;
            }
        }

        public int type
        {
            get
            {
                return m_type;
            }
        }

        public int subtype
        {
            get
            {
                return m_subtype;
            }
        }

        public int open
        {
            get
            {
                return m_open;
            }
        }

        public string name
        {
            get
            {
                return m_name;
            }
        }

        public string describe
        {
            get
            {
                return m_describe;
            }
        }

        public string show
        {
            get
            {
                return m_show;
            }
        }

        public int limit
        {
            get
            {
                return m_limit;
            }
        }

        public int[][] reward
        {
            get
            {
                return m_reward;
            }
        }

        public int[] titleid
        {
            get
            {
                return m_titleid;
            }
        }

        public int[][] goal_kill
        {
            get
            {
                return m_goal_kill;
            }
        }

        /// <summary>
        /// Running sums built in ParseEx. Clear resets them and dicTypeToDetails, so
        /// decoding rows again starts from zero.
        /// </summary>
        static int m_totalPoints;
        static int m_totalDiamend;
        /// <summary>
        /// Example: reward {{5, 10, 20}, {-1, 15, 30}} adds 25 to m_totalPoints and 50 to
        /// m_totalDiamend, while steps with fewer than three entries add nothing.
        /// </summary>
        static void ParseEx(Cfgachievement data)
        {
            if (data.open == 0 && data.type != 999)
            {
                AddAchiToType(data);
                
                int lenOfReward = data.reward.Length;
                for (int i = 0; i < lenOfReward; i++)
                {
                    List<int> re = data.GetReward(i);
                    if (re != null && re.Count > 2)
                    {
                        m_totalPoints += re[1];
                        m_totalDiamend += re[2];
                    }
                }
            }
        }

        /// <summary>
        /// Decoding a row here also runs ParseEx, so rows fetched one by one still add to the
        /// totals and the type map, each once.
        /// </summary>
        public static Cfgachievement Get(int v)
        {

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrID[i] == v)
                {
                    if (arrData[i] == null)
                    {
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    }
                    return arrData[i];
                }
            }
            return null;
        }

        public static Cfgachievement[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount
        {
            get
            {
                return _rowCount;
            }
        }

        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
            {
                return true;
            }

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i] == null)
                {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
            }

            return true;
        }

        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
            m_totalPoints = 0;
            m_totalDiamend = 0;
            dicTypeToDetails.Clear();
        }

        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);// keyDataType
            ba.Read_int();// keyDataSize
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgachievement[_rowCount];
            for (int j = 0; j < _rowCount; j++)
            {
                arrID[j] = ba.Read_int();
                arrRowDataPosition[j] = ba.Read_int();
            }
            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount++;

            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgachievement data = new Cfgachievement();
            arrData[rowIndex] = data;
            data.m_id = id;
            data.m_type = ba.Read_int();
            data.m_subtype = ba.Read_int();
            data.m_open = ba.Read_int();
            data.m_name = ba.Read_localize();
            data.m_describe = ba.Read_localize();
            data.m_show = ba.Read_localize();
            data.m_limit = ba.Read_int();
            data.m_reward = ba.Read_int_array_2d();
            data.m_titleid = ba.Read_int_array();
            data.m_goal_kill = ba.Read_int_array_2d();
            // This runs after every column is read because it needs type, open and reward.
            ParseEx(data);
        }

        #region Extended attribute

        //  所有成就卡显示点数之和
        public static int TotalPoints
        {
            get
            {
                CacheAll();
                return m_totalPoints;
            }
        }

        //	所有成就可获得钻石之和
        public static int TotalDiamend
        {
            get
            {
                CacheAll();
                return m_totalDiamend;
            }
        }
        //	获取一个成就所需要的总目标
        public int GetGoalKill(int stepIndex)
        {
            // Example: goal_kill step {3, 100} returns 100, the last entry, and an empty step
            // returns -1. stepIndex must lie within goal_kill, or the array access throws.
            int[] goalKillList = goal_kill[stepIndex];
            int len = goalKillList.Length;
            if (len > 0)
            {
                return goalKillList[len - 1];
            }
            return -1;
        }

        //	获取一个成就指定参数
        public int GetGoalParameter(int stepIndex, int paraIndex)
        {
            int[] goalKillList = goal_kill[stepIndex];
            // Returns -1 when the step has no entry at paraIndex, for example paraIndex 2 on {3,
            // 100}.
            if (goalKillList.Length > paraIndex) {
                return goalKillList[paraIndex];
            }
            return -1;
        }

        //	获取一个成就指定步骤的奖励数值
        public List<int> GetReward(int stepIndex)
        {
            // Returns null when reward is null, stepIndex is past the last step, or the step is
            // empty. Otherwise it returns a new list, and changing that list leaves the row's
            // array as it was.
            List<int> tempList = null;
            if (reward != null)
            {
                if (stepIndex >= reward.Length) {
                    return null;
                }
                
                int[] tempArr = reward[stepIndex];
                if (tempArr.Length > 0)
                {
                    tempList = new List<int>();
                    for (int j = 0; j < tempArr.Length; j++)
                    {
                        tempList.Add(tempArr[j]);
                    }
                }
                return tempList;
            }
            return null;
        }

        //	按类型保存的成就ID列表
        static Dictionary<int, List<int>> dicTypeToDetails = new Dictionary<int, List<int>>();
        /// <summary>
        /// IDs are appended in decode order, which matches file order only when CacheAll decoded
        /// the rows rather than earlier Get calls.
        /// </summary>
        static void AddAchiToType(Cfgachievement achi)
        {
            List<int> achiIDS = null;
            dicTypeToDetails.TryGetValue(achi.type, out achiIDS);
            if (achiIDS == null)
            {
                achiIDS = new List<int>();
                achiIDS.Add(achi.id);
                dicTypeToDetails.Add(achi.type, achiIDS);
            }
            else
            {
                achiIDS.Add(achi.id);
            }
        }

        // 获取后台配置 步骤的成就步骤数
        public int GetStepCount()
        {
            // Counts one step per reward entry, including empty ones.
            return reward.Length;
        }

        //	获取成就的类型列表
        public static List<Cfgachievement> GetAchievementByType(int type)
        {
            if (!CacheAll()) {
                return null;
            }

            // The map holds only rows with open 0 and a type other than 999, so type 999 or a type
            // with no such rows returns null instead of an empty list.
            List<int> tmpList = null;
            List<Cfgachievement> achiList = null;
            dicTypeToDetails.TryGetValue(type, out tmpList);
            if (tmpList != null) {

                if (tmpList.Count > 0) {
                    achiList = new List<Cfgachievement>();
                    for (int i = 0; i < tmpList.Count; i++) {
                        achiList.Add(Cfgachievement.Get(tmpList[i]));
                    }
                }
            }
            return achiList;
        }

        //	获取任务的目标值
        public int GetTargetNum(int stepIndex)
        {
            // Example: a show containing ']' with reward step {-1, 10, 20} and goal_kill step {5,
            // 30} gives 30, and reward step {8, 10, 20} gives 8. A show without ']' gives 1, and a
            // missing step or one with fewer than two entries gives -1.
            List<int> rewardList = GetReward(stepIndex); 
            if ((rewardList != null) && (rewardList.Count > 1))
            {
                if (-1 == this.show.IndexOf(']'))
                {
                    return 1;
                }
                else if (rewardList[0] != -1)
                {
                    return rewardList[0];
                }
                else
                {
                    return GetGoalKill(stepIndex);
                }
            }
            return -1;
        }

        //	获取截止到当前步骤时可获得钻石的总和
        public int GetTotalDiamendUntilCurrentStep(int stepIndex)
        {
            int diamend = 0;
            // Sums the third reward value of the steps before stepIndex, leaving out stepIndex
            // itself, so each of those steps needs at least three entries. Example: stepIndex 2
            // with third values 20 and 30 gives 50, and stepIndex 0 gives 0.
            for (int i = 0; i < stepIndex; i++)
            {
                List<int> re = GetReward(i);
                diamend += re[2];
            }
            return diamend;
        }

        //	获取当前步骤可获得钻石的总和
        public int GetDiamendCurrentStep(int stepIndex)
        {
            // Returns 0 when GetReward returns null, that is for no reward column, a step past the
            // end or an empty step, and otherwise the step's third value.
            List<int> rewardList = GetReward(stepIndex);
            if (rewardList != null)
            {
                return rewardList[2];
            }
            return 0;
        }

        //	获取已开启的成就列表
        public static List<int> GetOpenedAchievements()
        {
            if (!CacheAll())
            {
                return null;
            }

            // Unlike dicTypeToDetails, this list keeps type 999 rows because it tests only open,
            // and the IDs come out in row order.
            List<int> achievements = new List<int>();
            for (int i = 0; i < _rowCount; ++i)
            {
                Cfgachievement achievement = arrData[i];
                if (achievement != null && achievement.m_open == 0)
                {
                    achievements.Add(achievement.id);
                }
            }
            return achievements;
        }

        //  获取 Title 所在的步骤
        public int GetTitleStepIndex() {

            // Example: titleid {0, 0, 7} gives step 2, and all zeros or an empty array gives -1.
            int stepCount = titleid.Length;
            if (stepCount == 0)
                return -1;
            for (int i = 0; i < stepCount; ++i) {

                if (titleid[i] != 0)
                    return i;
            }
            return -1;
        }

        public int GetTitleIndex()
        {
            // Returns the title at that step, or 0 when no step has one.
            int curStep = GetTitleStepIndex();
            if (curStep != -1)
                return titleid[curStep];

            return 0;
        }

        //	获取任务的描述
        public string Getdescription(int rewardId)
        {
            // rewardId is used as a step index into both reward and goal_kill, and null comes back
            // when that step has no rewards.
            List<int> rewardList = GetReward(rewardId);
            string strShow = this.show;
            // Square brackets become braces so that [0] in show works as a string.Format
            // placeholder.
            strShow = strShow.Replace('[', '{').Replace(']', '}');
            if (rewardList != null)
            {
                // Text without a closing brace is returned with only the bracket conversion
                // applied.
                if (strShow.Contains("}"))
                {
                    // There are three cases, chosen by the step's first reward value: -2 fills
                    // each placeholder from goal_kill, -1 uses the step's goal_kill total, and any
                    // other value is added to limit. Example: show "Reach level [0]" with first
                    // value 10 and limit 5 gives "Reach level 15".
                    if (rewardList[0] == -2)
                    {
                        // Takes one goal parameter per '{' that CountOf reports, and a parameter
                        // the step lacks becomes -1.
                        int len = Common.StringUtils.CountOf(strShow, '{');
                        string[] arrPara = new string[len];
                        for (int i = 0; i < len; i++)
                        {
                            arrPara[i] = GetGoalParameter(rewardId, i).ToString();
                        }
                        return string.Format(strShow, arrPara);
                    }
                    else if (rewardList[0] == -1)
                    {
                        return string.Format(strShow, GetGoalKill(rewardId).ToString());
                    }
                    else
                    {
                        return string.Format(strShow, (rewardList[0] + this.limit));
                    }
                }
                else
                {
                    return strShow;
                }
            }
            return null;
        }
        #endregion

    }
}
