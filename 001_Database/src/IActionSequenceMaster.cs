/// <summary>
/// An empty actionSequenceName is the default argument for Clear.
/// </summary>
interface IActionSequenceMaster
{
    /// <summary>
    /// 添加操作
    /// </summary>
    void AddAction(string actionSequenceName, ActionSequence.ActionUnit actionUnit);
    /// <summary>
    /// 刷新
    /// </summary>
    void Refrash();
    /// <summary>
    /// 清理数据
    /// </summary>
    void Clear(string actionSequenceName = "");
}
