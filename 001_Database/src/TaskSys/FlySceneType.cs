namespace TaskSys
{
    /// <summary>
    /// How a quest may reach another map (the task table's isFly).
    /// </summary>
    public enum FlySceneType
    {
        CanWalk = 0,                            //都可以
        CanWalkButNotFly = 1,                   //只能走
        OnlyFly = 2,                            //只能飞
    }
}
