//********************************************************************
// 描述: 异步对象缓存的步骤
//*********************************************************************
/// <summary>
/// 异步对象缓存的步骤
/// </summary>
public enum AsyncActionStep
{
    /// <summary>
    /// Steps run in this numeric order; Finish means the object may be cached.
    /// </summary>
    AsyncloadWWW = 0,  //异步加载WWW
    AsyncloadBundle = 1,  //异步加载Bundle
    AsyncloadObject = 2,  //异步加载对象
    Finish = 3,  //已经全部加载完成,可以缓存此对象
}
