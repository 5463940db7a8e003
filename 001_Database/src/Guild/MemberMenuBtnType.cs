/*
 * Member menu buttons 0 to 3: Up, Down, AddFriend, Out.
 */
namespace Guild
{
	internal enum MemberMenuBtnType
	{
		Up,
		Down,
		AddFriend,
		Out
	}
}
