using UnityEngine;
using Locale;


public enum AnimationLodLevel
{
    Level_0 = 0,
    Level_1 = 1,
    Level_2 = 2,
    Level_3 = 3,
    Level_4 = 4,
    Level_5 = 5,
}

public enum WealthType
{
	Gold                    = 0,   //铜币
	BindGold                = 1,   //绑铜币
	Diamond                 = 2,   //钻石
	Prestige                = 3,   //声望
	Honor                   = 4,   //荣誉
	BindDiamond             = 5,   //绑钻石
	PurpleEssence           = 7,   //紫晶精华
	GoldenEssence           = 8,   //金晶精华
	Exploit					= 10,  //战功
    Integral                = 11,  //积分
    ptb_for_use             = 12,  //用于支付优惠券 (no message or table names its number here; 12 is an unused slot)
    /// <summary>
    /// The values are not contiguous: 6, 9 and 14 to 25 are unused and MagicCrystal is 26, so
    /// TypeMax is 28, not a count of members.
    /// </summary>
    MagicCrystal            = 26,  //魔晶
    GuildContribution       = 13,  //公会贡献
    GroupBuyFreezeDiamond   = 27,  //团购冻结钻石
	TypeMax
};

public enum RoleKillType
{
    kHero = 1,
    kWhite = 2,
    kRed = 3,
    kBlack = 4
};

public class RoleDefine
{
    public static int CameraMemeryCheck = 400;//47赫兹之前摄像机所开n次地面魔法阵数量
    public static int nameMinNum        = 3;//角色昵称最少位数
    public static int nameMaxNum
    {
        get
        {
            
            // A configured value of 0 falls back to 14 characters.
            int maxLength = Database.Cfgglobalsetup.GetInt("english_randomname");
            if (maxLength == 0) maxLength = 14;//角色昵称最大位数
            return maxLength;//角色昵称最大位数
        }
    }
    /// <summary>
    /// The returned value is not range-checked, so a code with those bits at or above Count casts
    /// to a RoleType with no named member.
    /// </summary>
    public static RoleType GetRoleTypeByCode(ulong code)
    {
        // The shift left by 4 then right by 28 on the low 32 bits of the code keeps bits 24 to 27,
        // so the role type sits in those four bits. For example, code 0x0000000001000000 gives 1,
        // which is Player.
        return (RoleType)((uint)code << 4 >> 28);
    }
    /// <summary>
    /// 根据货币类型获取货币enum
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    static public RolebaseAttribute GetRoleBaseAtrByWealthy(WealthType type)
    {
        // PubProp_Start is returned for any wealth type with no case below, so callers must treat
        // it as "no attribute".
        RolebaseAttribute result = RolebaseAttribute.PubProp_Start;
        switch (type)
        {
            case WealthType.Gold: result = RolebaseAttribute.Gold; break;
            case WealthType.BindGold: result = RolebaseAttribute.BindGold; break;
            case WealthType.Diamond: result = RolebaseAttribute.Diamond; break;
            case WealthType.Prestige: result = RolebaseAttribute.Prestige; break;
            case WealthType.Honor: result = RolebaseAttribute.Honor; break;
            case WealthType.BindDiamond: result = RolebaseAttribute.BindDiamond; break;
            case WealthType.PurpleEssence: result = RolebaseAttribute.PurpleEssence; break;
            case WealthType.GoldenEssence: result = RolebaseAttribute.GoldenEssence; break;
            // Exploit maps to the PripProp_PlayerExploit attribute rather than to an attribute of
            // its own name.
            case WealthType.Exploit: result = RolebaseAttribute.PripProp_PlayerExploit; break;
            case WealthType.Integral: result = RolebaseAttribute.Integral; break;
            case WealthType.MagicCrystal: result = RolebaseAttribute.MagicCrystal; break;
            case WealthType.GuildContribution: result = RolebaseAttribute.GuildContribute; break;
            case WealthType.GroupBuyFreezeDiamond: result = RolebaseAttribute.GroupBuyFreezeDiamond; break;
        }
        return result;
    }

    /// <summary>
    /// 根据货币类型获取货币名称
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
	static public string GetNameOfWealthyType(int type)
	{
		 // Null is returned for Exploit, MagicCrystal, GroupBuyFreezeDiamond and any unknown
		 // value, so callers must handle a missing name.
		 string result = null;
		switch((WealthType)type)
		{
			case WealthType.Gold:{ result = TextManager.GetText_S(TextDef.role_gold) ; }break;
			case WealthType.BindGold: { result = TextManager.GetText_S(TextDef.role_BindGold); } break;
			case WealthType.Diamond: { result = TextManager.GetText_S(TextDef.role_diamond); } break;
			case WealthType.BindDiamond: { result = TextManager.GetText_S(TextDef.consumetype_103); } break;
			case WealthType.Prestige: { result = TextManager.GetText_S(TextDef.attribute_Prestige_show); } break;
			case WealthType.Honor: { result = TextManager.GetText_S(TextDef.attribute_Honor_show); } break;
            case WealthType.PurpleEssence: { result = TextManager.GetText_S(TextDef.WealthType_PurpleEssence); } break;
            case WealthType.GoldenEssence: { result = TextManager.GetText_S(TextDef.WealthType_GoldenEssence); } break;
            case WealthType.Integral: { result = TextManager.GetText_S(TextDef.WealthType_Integral); } break;
            case WealthType.GuildContribution: { result = TextManager.GetText_S(TextDef.guild_contribute); } break;
}

 		return result;
	}
	
	/// <summary>
    /// 根据消耗类型的type获取货币的type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
	static public WealthType GetWealthTypeOfUseType(int type)
	{
		// Any spending type other than 100, 103 or 105 falls back to Gold.
		WealthType result = WealthType.Gold;
		switch(type)
		{
			case 100://铜币
			{
				result = WealthType.Gold;	
			}	
			break;
			case 103://绑钻
			{
				result = WealthType.BindDiamond;
			}
			break;
			case 105://钻石
			{
				result = WealthType.Diamond;
			}
			break;
		}
			
		return result;
	}
	/// <summary>
    /// 根据消耗类型获取换货币的名称
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
	 static public string GetNameOfWealthyUseType(int type)
	{
		 // This uses the same spending codes as GetWealthTypeOfUseType, and any other code returns
		 // null.
		 string result = null;
		switch(type)
		{
			case 100:{ result = TextManager.GetText_S(TextDef.role_gold) ; }break;
			case 103:{ result = TextManager.GetText_S(TextDef.role_diamond) ; }break;
			case 105:{ result = TextManager.GetText_S(TextDef.consumetype_105) ; }break;
		}
		
		return result;	
	}
    /// <summary>
    /// 根据货币类型获取该货币所属类型返回全数值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    static public int GetCoinNumByWealthyUseType(int type)
    {
        // The result is 0 for any spending code not listed.
        int amount = 0;
        PelnoTra.RolePropertyComponent prop = PelnoTra.LPersistentData.props;
        switch (type)
        {
            case 100:
                {
                    // Code 100 counts bound and unbound gold together. The int sum can overflow if
                    // both balances are large.
                    amount = prop.GetBaseProp<int>(RolebaseAttribute.Gold) + prop.GetBaseProp<int>(RolebaseAttribute.BindGold);
                    
                }break;
            case 103:
                {
                    // Code 103 counts unbound and bound diamonds together. Code 105 below counts
                    // only unbound diamonds.
                    amount= prop.GetBaseProp<int>(RolebaseAttribute.Diamond) + prop.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
                }break;
            case 105:
                {
                    amount  = prop.GetBaseProp<int>(RolebaseAttribute.Diamond);
                }break;
        }
        return amount;
    }
}
