namespace Selrifen.Update.Delegate
{
    /// <summary>
    /// Callback of a single resource download: relative path, success, and the caller's object.
    /// </summary>
    public delegate void UpdateAction<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
}
