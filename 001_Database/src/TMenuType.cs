/// <summary>
/// Menu and panel ids from Close 0 to PetPackage 82, leaving 14, 44, 59, 74 and 76 to 79 without
/// members, with Count following at 83. After it comes a separate panel-page group starting at
/// PanelPageTypeStart 100, holding DarkLand 101 and PetLand 102, and FaceBook stands alone at 200;
/// none of these values lie below Count.
/// </summary>
public enum TMenuType
{
	Close,
	RoleInfo,
	Bag,
	Friend,
	Mission,
	Mount,
	Mail,
	Skill,
	Storage,
	EquipRefining,
	Team,
	Bussy,
	Resolve,
	EquipInlayGem,
	Guild = 15,
	Setting,
	Quit,
	TransformP,
	Help,
	Copy,
	Notice,
	Daily,
	Rank,
	Shop,
	Social,
	Welfare,
	HangUp,
	Partner,
	Achievement,
	RechargeActivity,
	RechargeReturn,
	PetEquip,
	SecretShop,
	WeaponImprove,
	ImproveForcePanel,
	FixedEquipExchange,
	PetPVE,
	EquipUpStar,
	EquipReplace,
	LotteryForm,
	DailyActive,
	Wing,
	ResourceMake,
	Rune = 45,
	TreasureTower,
	Marriage,
	GuildGrab,
	RedEnvelope,
	ResourceMake_Equip,
	ResourceMake_Item,
	Fashion,
	Lottery,
	DateCity,
	PetTerritoryExploit,
	PetTerritoryRob,
	ResExchange,
	SevenDayTarget,
	Home = 60,
	MonsterHandbook,
	Closet,
	ThirtyDayTarget,
	PlayMethod,
	LifeSkill,
	Fishing,
	Hunting,
	Mining,
	Cooking,
	Making,
	OperationActivity,
	CashGift,
	FirstCharge,
	EquipSmelt = 75,
	Recharge = 80,
	Collectword,
	/// <summary>
	/// Count is 83, not the number of members, because of the gaps above and the entries after it.
	/// </summary>
	PetPackage,
	Count,
	PanelPageTypeStart = 100,
	DarkLand,
	PetLand,
	FaceBook = 200
}
