/// <summary>
/// 登录结果
/// </summary>
public enum Login_LS_Result
{
    LoginResultSucc = 0,
    LoginResultSearchFail = 1,
    LoginResultAccountDenied = 2,
    LoginResultDeviceDenied = 3,
    LoginResultServerMaintain = 4,
    /// <summary>
    /// Database error uses code 9; codes 5 to 8 are unassigned.
    /// </summary>
    LoginResultDbErr = 9,
}
