/// <summary>
/// 注销原因
/// </summary>
public enum LogoutReason
{
    /// <summary>
    /// Starts at 1.
    /// </summary>
    Logout_MainPanel = 1,
    Logout_Platform = 2
}
