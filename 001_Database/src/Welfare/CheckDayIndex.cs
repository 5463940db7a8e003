using Network;
using Network.Messages;

namespace Welfare
{
    /// <summary>
    /// 检查是否有效
    /// </summary>
    /// <param name="type"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    public delegate WelfareShowType CheckIsValid(WelfareType type, int param = 0);
}
