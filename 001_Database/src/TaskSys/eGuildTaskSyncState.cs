namespace TaskSys
{
    /// <summary>
    /// Why the server synchronised the guild loop tasks (GS2U_SyncStateLoopTask.m_state).
    /// </summary>
    public enum eGuildTaskSyncState
    {
        Accept = 1,                             //接受
        StartOneKey,                            //开始一键完成
        OneKeyHandInAll,                        //一键全部提交
        OneKeyAbandonAll,                       //一键全部放弃
    }
}
