/// <summary>
/// 创建角色的错误信息
/// </summary>
internal enum CreatePlayer_Result
{
    /// <summary>
    /// Failures are negative; only 0 means success.
    /// </summary>
    Succ = 0, //成功
    Fail_Full = -1, //Fail_Full 5个角色已创建
    Fail_Name_Unvalid = -2, //Fail_Name_Unvalid 名字不规范
    Fail_Name_Exist = -3, //Fail_Name_Exist 名字已经注册
    Fail_Name_Forbidden = -4,
    Fail_Carre_Closed = -5, //职业未开放
}
