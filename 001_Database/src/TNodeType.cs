/// <summary>
/// Node kinds: None -1, Text 0 to MapInfo 13, then extended kinds 100 to 109.
/// </summary>
public enum TNodeType
{
	None = -1,
	Text,
	Player,
	Item,
	Image,
	Position,
	Equipment,
	Private,
	Audio,
	Team,
	Rune,
	TeamS,
	Guild,
	LoopTaskDonate,
	MapInfo,
	PlayerEx = 100,
	TextEx,
	ImageEx,
	ChannelEx,
	TextColor,
	Word,
	Custom,
	Expression,
	Friend,
	LineFeed,
}
