/*
 * Outcome of a path search: error, success or no path found.
 */
namespace PelroTo
{
    /// <summary>
    /// 寻路结果
    /// </summary>
    public enum PathResult
    {
        Error = -1,
        Success = 0,
        NoPath = 1,
    }
}
