/// <summary>
/// Where BackpackInfoManager.GetItemNum counts: the skill costs' currencies are its type 1.
/// </summary>
public enum ItemFrom
{
    BACKUP = 1,
}
