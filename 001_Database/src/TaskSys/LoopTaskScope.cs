namespace TaskSys
{
    /// <summary>
    /// Kinds of guild loop task counted by the daily counter LoopTaskNum.
    /// </summary>
    public enum LoopTaskScope
    {
        donate = 1,                             //捐献
    }
}
