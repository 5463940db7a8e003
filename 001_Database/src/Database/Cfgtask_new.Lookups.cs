/*
 * Task-chain lookups built on the generated task table. The main walk starts at beginMissId and
 * follows each row's m_task_after link, filing the visited task ids by groupid. When a row names
 * an epic group in open_epic_group, that group's own chain is walked from its first task.
 * CacheAllIdByGroupId fills the static dictionaries, and GetOrderedNewTaskByGroupId and
 * GetEpicByEpicGroup read them, so those readers see only what the last walk cached. Other helpers
 * read single rows: the next task in a chain, the tasks on a map, and which show-type column a row
 * uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Common;
using static Common.Utils;

namespace Database
   
{
    public partial class Cfgtask_new //添加扩充的 任务字段
    {
        /// <summary>
        /// Which show column of a row is set. GetShowType checks ShowType1, then ShowType2, then
        /// ShowType3, and returns None when none of them holds a value.
        /// </summary>
        public enum ShowType
        {
            None = 0,
            ShowType1 = 1,
            ShowType2 = 2,
            ShowType3 = 3,
        }

        /// <summary>
        /// Result pair from GetShowType: the column that was chosen and the group number it holds.
        /// None is always paired with 0.
        /// </summary>
        public class ShowTypeAndShowGroup
        {
            public ShowType m_showType;
            public int m_showGroupId;

            public ShowTypeAndShowGroup(ShowType showType, int showGroupId)
            {
                m_showType = showType;
                m_showGroupId = showGroupId;
            }
        }

        /// <summary>
        /// Compared in its string form "0" against show_type3, so a cell holding "0" counts as
        /// unset, just like an empty one.
        /// </summary>
        const int noShowType = 0;




  
        /// <summary>
        /// Parameter key names for each task target kind, found through dicTargetType by a row's
        /// target_type.
        /// </summary>
        static readonly string[] killMonPara = new string[]{"mst", "mstnum"}; //杀怪 
        static readonly string[] collectPara = new string[]{"citem","cnum","cobj"}; //采集
        static readonly string[] killAndCollectPara = new string[]{"kitem","knum","kmst"}; //杀怪并收集
        static readonly string[] useItem = new string[]{ "ucontent","unum","uobj"}; //使用物品  uobj 暂时没有用到
        static readonly string[] rewardNum = new string[] { "silver", "gold", "exp", "honor", "credit" }; //获得银币数，金币数，经验值，荣誉，声望
        static readonly string[] itemStrs = new string[] { "item1", "num1", "item2", "num2", "item3", "num3", "item4", "num4" }; //获得物品
        static readonly string[] equipStrs = new string[] { "equip1", "quality1", "equipjob1", "equip2", "quality2", "equipjob2", "equip3", "quality3", "equipjob3", "equip4", "quality4", "equipjob4" }; //获得装备
        static readonly string[] getNpcPara = new string[] { "getnpc" };
        static readonly string[] instancePara = new string[] { "finishcopy" };
        static readonly string[] miniCopyPara = new string[] { "minicopy", "mininpc", "minishow" };
        static readonly string[] dailyPara = new string[] { "getnpc", "dailyid" };
        static readonly string[] Levellimit = new string[] { "getlevel" };//等级达到x级

        /// <summary>
        /// Maps a target_type code to its parameter key names. Codes 12 and 18 both include
        /// "getnpc". A code missing here gives no entry in ParseEx's TryGetValue.
        /// </summary>
        static readonly Dictionary<int, string[]> dicTargetType = new Dictionary<int, string[]> 
        {
            {12, getNpcPara }, 
            {11, killMonPara}, 
            {13, collectPara},
            {14, killAndCollectPara},
            {15, useItem},
            {16,instancePara},
            {17,miniCopyPara},
            {18,dailyPara},
            {19,Levellimit}
        };

        /// <summary>
        /// These static caches hold task ids rather than rows, so readers resolve each id again
        /// through Get. GetGroupToFirstTaskId hands this dictionary out as it is.
        /// </summary>
        static Dictionary<int, int> dicGroupToFirstTaskId = new Dictionary<int, int>(); 
        /// <summary>
        /// Task ids per groupid, in the order the m_task_after walk in CacheAllIdByGroupId visited
        /// them.
        /// </summary>
        static Dictionary<int,List<int>> dicCacheTaskByGroupId = new Dictionary<int,List<int>>();
        /// <summary>
        /// Epic group id mapped to the ids of its chain, starting at the first task named in
        /// open_epic_group. CacheEpicByEpicGroupId fills it once per group.
        /// </summary>
        static Dictionary<int, List<int>> dicEpicGroup = new Dictionary<int, List<int>>();
        /// <summary>
        /// Empties all three caches. Until CacheAllIdByGroupId runs again,
        /// GetOrderedNewTaskByGroupId returns null and GetEpicByEpicGroup throws.
        /// </summary>
        public static void ClearCacheEx()
        {
            dicGroupToFirstTaskId.Clear();
            dicCacheTaskByGroupId.Clear();
            dicEpicGroup.Clear();

        }

        /// <summary>
        /// 检查任务配置 上一个任务，下一个任务是否 任务 ID所对应的实际数据不相同
        /// 说明上一个任务或下一个任务 在表中并不存在
        /// </summary>
        private static void CheckTaskAfterAndBefore()
        {
            // Loads every row first, because the loop below indexes arrData directly and would
            // otherwise find unread null slots.
            Cfgtask_new.CacheAll();
            int count = Cfgtask_new.rowCount;
            for (int i = 0; i < count; i++)
            {
                Cfgtask_new task = Cfgtask_new.arrData[i];
                if (task.epic_task_groupid != 0)
                {
                    continue;//神话任务 ， 前置任务，后置任务 不用判断
                }
                Cfgtask_new taskBefore = Cfgtask_new.Get(task.m_task_before);
                Cfgtask_new taskAfter = Cfgtask_new.Get(task.m_task_after);
                if ((taskBefore == null) && (task.m_task_before != 0))
                {
                    continue;
                }

                if ((taskAfter == null) && (task.task_after != 0))
                {
                    continue;
                }

                if (taskBefore != null)
                {
                    if (task.m_task_before != taskBefore.id)
                    {
                        continue;
                    }

                }

                if (taskAfter != null)
                {
                    if (task.task_after != taskAfter.id)
                    {
                        continue;
                    }

                }

            }
        }

        //沿任务链遍历，建立 dicCacheTaskByGroupId：任务分组 到 该组内的任务
        public static void CacheAllIdByGroupId()
        {
            // Only these two maps are cleared, not dicEpicGroup. Epic chains cached by an earlier
            // walk are kept and are not walked again.
            dicCacheTaskByGroupId.Clear();
            dicGroupToFirstTaskId.Clear();
            // The walk starts at beginMissId and follows m_task_after until Get finds no row for
            // the next id.
            Cfgtask_new task = Get(beginMissId);
            while (task != null)
            {
                
                // Each task that opens an epic group triggers a walk of that group's chain, which
                // is cached at most once per epic group id.
                if (task.open_epic_group != null && task.open_epic_group != "")
                {
                    CacheEpicByEpicGroupId(task.open_epic_group);
                }

                //检查此任务是否已被缓存
                List<int> lstTaskId = null;
                // The first task seen for a groupid creates that group's list. For example, tasks
                // 1 and 2 of group 5, visited in order, give dicCacheTaskByGroupId[5] = [1, 2].
                if (dicCacheTaskByGroupId.TryGetValue(task.groupid, out lstTaskId) == false)
                {
                    List<int> lst = new List<int>();
                    dicCacheTaskByGroupId.Add(task.groupid, lst);
                    lst.Add(task.id);
                }else
                {
                    int repetIndex = lstTaskId.Find((int t) => { return t == task.id; });
                    if (repetIndex == 0)
                    {
                        lstTaskId.Add(task.id);
                    }
                    else
                    {
                        List<int> list = new List<int>();
                        list.Add(task.id);
                        Cfgtask_new ta = Get(task.m_task_after);
                        while (ta != null)
                        {
                            if (list.Contains(ta.id) == false)
                            {
                                list.Add(ta.id);
                            }else
                            {
                                list.Add(ta.id);
                                break;
                            }
                            ta = Get(ta.m_task_after);
                        }

                        StringBuilder sb = StringUtils.newStringBuilder;
                        for (int i = 0; i < list.Count; i++)
                        {
                            sb.Append(list[i].ToString() + "-> ");
                        }
                        return;
                    }
                }



                task = Get(task.m_task_after);

            }

        }

        /// <summary>
        /// 从列表中获取神话任务
        /// </summary>
        public static List<Cfgtask_new> GetEpicFromList(List<Cfgtask_new> tasks)
        {
			// A null or empty input gives null, while a non-empty list with no epic rows gives an
			// empty list, so callers must handle both results.
			if(tasks != null && tasks.Count > 0)
			{
				List<Cfgtask_new> lst = new List<Cfgtask_new>();
                for (int i = 0; i < tasks.Count; i++)
                {
                    // A row counts as epic when epic_task_groupid is non-zero.
                    // CheckTaskAfterAndBefore uses the same test to skip rows.
                    if (tasks[i].epic_task_groupid != 0)
                    {
                        lst.Add(tasks[i]);
                    }
                }
                return lst;
			}
			return null;
        }


        /// <summary>
        /// Returns the shared dictionary itself, not a copy. Changes a caller makes show up here,
        /// and ClearCacheEx empties what the caller holds.
        /// </summary>
        public static Dictionary<int, int> GetGroupToFirstTaskId()
        {
            return dicGroupToFirstTaskId;
        }

        /// <summary>
        /// Appends r's id only when CacheAllIdByGroupId has already created that group's list. A
        /// group not yet cached is left out rather than created.
        /// </summary>
        private static void AddtaskIdToDicOfGroup(Cfgtask_new r)
        {
            List<int> lstTaskId = null;
            dicCacheTaskByGroupId.TryGetValue(r.groupid, out lstTaskId);
            if (lstTaskId != null)
            {
                lstTaskId.Add(r.id);
            }
        }

        /// <summary>
        /// 获取神话任务
        /// </summary>
        public static List<Cfgtask_new> GetEpicByEpicGroup(int epicGroupId)
        {
            List<Cfgtask_new> lst = new List<Cfgtask_new>();
            // The indexer throws KeyNotFoundException for an epic group that was never cached.
            // CacheAllIdByGroupId must first have reached a task that opens this group.
            List<int> lstId = dicEpicGroup[epicGroupId];
            for (int i = 0; i < lstId.Count; i++)
            {
                lst.Add(Cfgtask_new.Get(lstId[i]));
            }
            return lst;
        }

        /// <summary>
        /// Parses "group/first" into two ints. For example, "7/12" gives 7 and 12, while "7" or
        /// "7/12/3" leave both at 0. A part that is not a number gives 0, because TryParse writes 0
        /// when it fails. str must not be null.
        /// </summary>
        public static void SplitEpicInfo(string str, out int epicGroupId, out int epicFirstMissId)
        {
            epicGroupId = 0;
            epicFirstMissId = 0;
            if ( str.IndexOf('/') != -1)
            {
                string[] arr = str.Split('/');
                if (arr.Length == 2)
                {
                    int.TryParse(arr[0], out epicGroupId);
                    int.TryParse(arr[1], out epicFirstMissId);
                }
            }


        }

        private static void CacheEpicByEpicGroupId(string str)
        {// 110101 / 32 : "神话" / "组第一个任务ID"
            int epicGroupId = 0;
            int epicFirstMissId = 0;
            SplitEpicInfo(str, out epicGroupId, out epicFirstMissId);

            // A zero in either part means the string did not parse, so nothing is cached.
            if (epicGroupId != 0 && epicFirstMissId != 0)
            {
                Cfgtask_new task = Cfgtask_new.Get(epicFirstMissId);
                // An existing entry is kept, so a group opened by several tasks is walked only
                // once.
                if (dicEpicGroup.ContainsKey(epicGroupId) == false)
                {
                    List<int> lstMissId = new List<int>();
                    while (task != null)
                    {
                        lstMissId.Add(task.id);
                        task = Cfgtask_new.Get(task.m_task_after);
                    }
                    dicEpicGroup.Add(epicGroupId, lstMissId);
                }
            }
        }


        /// <summary>
        /// 获取可用的 组结构 
        /// </summary>
        public static List<Cfgtask_new> GetOrderedNewTaskByGroupId(int groupId)
        {
            List<int> lstTaskId = null;
            // Returns null for a group the walk never reached. Otherwise it returns the rows in
            // cached chain order, each resolved through Get, which is a linear scan of the table.
            dicCacheTaskByGroupId.TryGetValue(groupId, out lstTaskId);
            if (lstTaskId != null)
            {
                List<Cfgtask_new> lstTask = new List<Cfgtask_new>();
                for (int i = 0; i < lstTaskId.Count; i++)
                {
                    lstTask.Add(Cfgtask_new.Get(lstTaskId[i]));
                }
                return lstTask;
            }
            return null;
        }


        /// <summary>
        /// 获得下一个主线任务，不限任何map
        /// 适应这样的需求 ：完成一组任务后，需要寻找某个生活类的任务
        /// </summary>
        public static Cfgtask_new GetNextMainNewTask(int taskId)
        {
            // Follows one m_task_after link. It returns null when taskId has no row, or when no
            // row exists for that row's next id.
            Cfgtask_new curr = Cfgtask_new.Get(taskId);
            if (curr != null)
            {

                Cfgtask_new next = Get(curr.m_task_after);
                return next;

            }
            return null;
        }

        public static List<int> GetTasksByMapId(int mapId)
        {
			// Loads every row first, because the loop reads arrData directly and unread slots
			// would still be null.
			if(Cfgtask_new.CacheAll() == false)
				return null;
			
            List<int> lstTaskId = new List<int>();
            int count = Cfgtask_new.rowCount;
            for (int i = 0; i < count; i++)
            {
                // Exact match on the int maps column. The result keeps table order and is empty,
                // not null, when no row matches.
                if (arrData[i].maps == mapId)
                {
                    lstTaskId.Add(arrData[i].id);
                }
            }
            return lstTaskId;
        }

        public Cfgtask_new.ShowTypeAndShowGroup GetShowType()
        {
            // Columns are checked in priority order, so a row with show_type1 = 4 and show_type2 =
            // 5 gives ShowType1 with 4.
            if (this.show_type1 != 0)
            {
                return new ShowTypeAndShowGroup( Cfgtask_new.ShowType.ShowType1, this.show_type1);
            }else if( this.show_type2 != 0)
            {
                return new ShowTypeAndShowGroup(Cfgtask_new.ShowType.ShowType2, this.show_type2);
            }else if (!string.IsNullOrEmpty(this.show_type3) && !this.show_type3.Equals(noShowType.ToString()))
            {
                // show_type3 is a string column parsed with int.Parse, which throws
                // FormatException if it is not a plain integer. Empty and "0" values were already
                // ruled out above.
                return new ShowTypeAndShowGroup(Cfgtask_new.ShowType.ShowType3, int.Parse(this.show_type3));
            }
            return new ShowTypeAndShowGroup(Cfgtask_new.ShowType.None,0);
        }


        /// <summary>
        /// ReadRow creates each row with this constructor and then sets its private fields
        /// directly.
        /// </summary>
        public Cfgtask_new()
        { 
            //The default constructor
        }
     
    }
}
