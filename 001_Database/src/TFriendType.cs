/// <summary>
/// Friend list kinds 0 to 6, None -1; EFriendType_Count is 7.
/// </summary>
public enum TFriendType
{
	EFriendType_None = -1,
	EFriendType_Friend,
	EFriendType_Temp,
	EFriendType_Black,
	EFriendType_Nearby,
	EFriendType_Server,
	EFriendType_Friend_Gift,
	EFriendType_Friend_cross,
	EFriendType_Count
}
