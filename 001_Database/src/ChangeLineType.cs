/// <summary>
/// Line change kinds; CHANGELINENULL at -1 sits below the real values 0 and 1.
/// </summary>
public enum ChangeLineType
{
    CHANGELINENULL = -1,
    CHANGELOGIN = 0,  //上线时
    CHANGEWORLD = 1,  //枕捣贾
}
