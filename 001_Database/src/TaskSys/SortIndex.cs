/*
 * Pairs a task type with a sort rank and converts between the two. The constructor and SetSortID
 * map a type to its rank, and GetTaskTypeBySortIndex maps a rank back. For the eight listed types
 * the two mappings are exact inverses: First is MainThread, Second PoetRequest, Third
 * FloatingStone, Fourth Everyday, Five Lovers, Six HuntingTask, Seven Branch and Eighth
 * SpecialTask.
 */
namespace TaskSys
{
    //排序索引

    public struct SortIndex
    {
        /// <summary>
        /// Rank used for ordering; the constructor and SetSortID always set it together with
        /// taskType.
        /// </summary>
        public eSortIndexType sortIndex;
        /// <summary>
        /// The type the rank was worked out from, kept even when the type is unlisted and ranked
        /// Eighth.
        /// </summary>
        public eTaskType taskType;

        /// <summary>
        /// 通过排序索引获得任务类型
        /// </summary>
        public static eTaskType GetTaskTypeBySortIndex( eSortIndexType index )
        {
            // Any rank outside the eight named values falls back to SpecialTask.
            switch ( index )
            {
                case eSortIndexType.First:
                    return eTaskType.MainThread;
                case eSortIndexType.Second:
                    return eTaskType.PoetRequest;
                case eSortIndexType.Third:
                    return eTaskType.FloatingStone;
                case eSortIndexType.Fourth:
                    return eTaskType.Everyday;
                case eSortIndexType.Five:
                    return eTaskType.Lovers;
                case eSortIndexType.Six:
                    return eTaskType.HuntingTask;
                case eSortIndexType.Seven:
                    return eTaskType.Branch;
                case eSortIndexType.Eighth:
                    return eTaskType.SpecialTask;
                default:
                    return eTaskType.SpecialTask; 
            }
        }

        /// <summary>
        /// This gives SpecialTask rank Eighth, the same as SetSortID gives
        /// SpecialTask.
        /// </summary>
        public SortIndex(eTaskType taskType)
        {
            this.taskType = taskType;
            // break and return have the same effect in these cases, since nothing follows the
            // switch.
            switch (taskType)
            {
                case eTaskType.MainThread:      //主线任务
                    this.sortIndex = eSortIndexType.First;
                    return;
                case eTaskType.Branch:       //支线任务
                    this.sortIndex = eSortIndexType.Seven;
                    return;
                case eTaskType.Everyday:       //日常任务
                    this.sortIndex = eSortIndexType.Fourth;
                    return;
                case eTaskType.Lovers:   //情缘任务
                    this.sortIndex = eSortIndexType.Five;
                    break;
                case eTaskType.SpecialTask:    //特色任务
                    this.sortIndex = eSortIndexType.Eighth;
                    return;
                case eTaskType.HuntingTask:   //狩猎任务
                    this.sortIndex = eSortIndexType.Six;
                    return;
                case eTaskType.FloatingStone:    //浮石任务
                    this.sortIndex = eSortIndexType.Third;
                    break;
                case eTaskType.PoetRequest:   //诗人要求
                    this.sortIndex = eSortIndexType.Second;
                    break;
                // Unlisted task types get rank Eighth, so converting back with
                // GetTaskTypeBySortIndex gives SpecialTask, not the original type.
                default:
                    this.sortIndex = eSortIndexType.Eighth;
                    return ;
            }
           
        }
        /// <summary>
        /// Reassigns both fields of an existing value using the same table as the constructor. As a
        /// struct method it changes only the variable it is called on, not copies of it.
        /// </summary>
        public void SetSortID(eTaskType taskType)
        {
            this.taskType = taskType;
            switch (taskType)
            {
                case eTaskType.MainThread:      //主线任务
                    this.sortIndex = eSortIndexType.First;
                    return;
                case eTaskType.Branch:       //支线任务
                    this.sortIndex = eSortIndexType.Seven;
                    return;
                case eTaskType.Everyday:       //日常任务
                    this.sortIndex = eSortIndexType.Fourth;
                    return;
                case eTaskType.Lovers:   //情缘任务
                    this.sortIndex = eSortIndexType.Five;
                    break;
                case eTaskType.SpecialTask:    //特色任务
                    this.sortIndex = eSortIndexType.Eighth;
                    return;
                case eTaskType.HuntingTask:   //狩猎任务
                    this.sortIndex = eSortIndexType.Six;
                    return;
                case eTaskType.FloatingStone:    //浮石任务
                    this.sortIndex = eSortIndexType.Third;
                    break;
                case eTaskType.PoetRequest:   //诗人要求
                    this.sortIndex = eSortIndexType.Second;
                    break;
                default:
                    this.sortIndex = eSortIndexType.Eighth;
                    return;
            }
        }
    }
}
