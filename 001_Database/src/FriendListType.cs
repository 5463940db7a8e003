/// <summary>
/// Friend lists the friends manager asks for. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum FriendListType
{
    tSocial,
}
