using PelnoTra;

/// <summary>
/// 踢石头接口
/// </summary>
public interface ITsd
{
    /// <summary>
    /// Implementations of this interface supply the behaviour.
    /// </summary>
    void ApllyForDance();//进行手机震动

    bool Dance(eDanceType type);//开始摇一摇

    void Quit();//退出摇一摇的界面，应该写在界面上

    bool IsInArea(Character player);//客户端避免进出场景太频繁的限制

    float GetExpRate(UILabel text);//获取摇一摇公会挂接的界面
}
