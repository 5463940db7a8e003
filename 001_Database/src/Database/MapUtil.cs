/*
 * Classifies maps by testing a Cfgmapsetting row's type and subtype pair, or for a few checks its
 * id. Overloads that take an int id first fetch the row with Cfgmapsetting.Get, which scans the id
 * column and decodes the row on first use. An unknown id yields null, and every predicate here
 * returns false for a null row.
 */
using Database;

namespace Database
{
public static class MapUtil
{
    public static bool MapIsDuelPlanes(Cfgmapsetting map)
    {
        if (map != null && map.type == 2 && map.subtype == 4)
            return true;

        return false;
    }

    public static bool MapIsGuildPVP(Cfgmapsetting map)
    {
        if (map != null && map.type == 3 && map.subtype == 9)
            return true;

        return false;
    }

    /// <summary>
    /// True for subtype 12 or 13 under type 3, so it holds exactly when MapIsDarkLandBattle or
    /// MapIsDarkLandPrepare does.
    /// </summary>
    public static bool MapIsDarkLand(Cfgmapsetting map)
    {

        if (map != null && map.type == 3)
        {
            if (map.subtype == 12 || map.subtype == 13)
                return true;
        }

        return false;
    }

    public static bool MapIsDarkLandPrepare(Cfgmapsetting map)
    {
        if (map != null && map.type == 3 && map.subtype == 13)
            return true;

        return false;
    }

    public static bool MapIsDarkLandBattle(Cfgmapsetting map)
    {
        if (map != null && map.type == 3 && map.subtype == 12)
            return true;

        return false;
    }

    /// <summary>
    /// Each int overload costs one Cfgmapsetting.Get scan. Callers that already hold the row can
    /// pass it to the matching overload instead.
    /// </summary>
    public static bool MapIsArena(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        return MapIsArena(map);
    }

	public static bool MapIsRace(int mapID)
	{
		Cfgmapsetting Cfgmapsetting = Cfgmapsetting.Get(mapID);
		return MapIsRace(Cfgmapsetting);
	}

	public static bool MapIsRace(Cfgmapsetting map)
	{
		return (map != null && map.type == 3 && map.subtype == 23);
	}

	public static bool MapIsBattleRoyale(int mapID)
	{
		Cfgmapsetting Cfgmapsetting = Cfgmapsetting.Get(mapID);
		return MapIsBattleRoyale(Cfgmapsetting);
	}

	public static bool MapIsBattleRoyale(Cfgmapsetting map)
	{
		return (map != null && map.type == 3 && map.subtype == 28);
	}

	public static bool MapIsSnow(Cfgmapsetting map)
	{
		return (map != null && map.type == 3 && map.subtype == 1010);
	}

	public static bool MapIsArena(Cfgmapsetting map)
    {
        if (map != null && map != null && map.type == 3 && map.subtype == 18)
            return true;

        return false;

    }

    /// <summary>
    /// Tests only the type, 1 or 2, and ignores subtype, so any map matched by MapIsBraveTrials
    /// (type 1) is counted here too.
    /// </summary>
    public static bool MapIsInCopyOrPlanes(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        if (map != null)
        {
            if (map.type == 1 || map.type == 2)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Casts the subtype to TPlaySubType and matches two named members; the numbers behind them
    /// come from that enum, not from literals here. A subtype with no matching case, including one
    /// with no named member, leaves the result false.
    /// </summary>
    public static bool MapIsInCross(Cfgmapsetting map)
    {
        bool isCross = false;
        if (map != null && map.type == 3)
        {
            TPlaySubType mapSubType = (TPlaySubType)map.subtype;
            switch (mapSubType)
            {
                //跨服战场
                case TPlaySubType.CrossServerBattle:
                //跨服竞技场
                case TPlaySubType.CrossArena:
                    isCross = true;
                    break;
            }
        }
        return isCross;
    }

    /// <summary>
    /// 是否为跨服战场地图
    /// </summary>
    public static bool MapIsCrossServerBattle(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 15);
    }

    /// <summary>
    /// 是否为跨服竞技场地图
    /// </summary>
    public static bool MapIsCrossServerArena(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 17);
    }

    /// <summary>
    /// 是否为帮派争夺战地图
    /// </summary>
    public static bool MapIsGuildGrab(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 19);
    }

    /// <summary>
    /// 是否为家园地图
    /// </summary>
    public static bool MapIsHomestead(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 30);
    }

    /// <summary>
    /// 是否为帮派驻地
    /// </summary>
    public static bool MapIsGuildResident(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 16);
    }

    /// <summary>
    /// 是否为婚礼地图
    /// </summary>
    public static bool MapIsWedding(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 20);
    }

    /// <summary>
    /// 是否为约会地图
    /// </summary>
    public static bool MapIsDate(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 24);
    }

    /// <summary>
    /// 是否为约会特定地图
    /// </summary>
    public static bool MapIsForDate(Cfgmapsetting map)
    {
        // Covers subtypes 24 to 27. It is therefore true whenever MapIsDate, MapIsSokoban,
        // MapIsPoolParty or MapIsFindTreasure is true for the same row.
        return (map != null && map.type == 3 && (map.subtype == 24 || map.subtype == 25 || map.subtype == 26 || map.subtype == 27));
    }

    /// <summary>
    /// 是否为帮战战场地图
    /// </summary>
    public static bool MapIsGuildPVPBattle(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        return MapIsGuildPVPBattle(map);
    }

    /// <summary>
    /// 是否为帮战战场地图
    /// </summary>
    public static bool MapIsGuildPVPBattle(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 14);
    }

    public static bool MapIsDate(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        return MapIsDate(map);
    }

    /// <summary>
    /// 是否为推箱子副本
    /// </summary>
    public static bool MapIsSokoban(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 25);
    }

    /// <summary>
    /// 是否为泳池Party地图
    /// </summary>
    public static bool MapIsPoolParty(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        return MapIsPoolParty(map);
    }

    /// <summary>
    /// 是否为泳池Party地图
    /// </summary>
    public static bool MapIsPoolParty(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 26);
    }

    /// <summary>
    /// 是否为寻宝地图
    /// </summary>
    public static bool MapIsFindTreasure(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        return MapIsFindTreasure(map);
    }

    /// <summary>
    /// 是否为寻宝地图
    /// </summary>
    public static bool MapIsFindTreasure(Cfgmapsetting map)
    {
        return (map != null && map.type == 3 && map.subtype == 27);
    }

    /// <summary>
    /// 是否为推箱子副本
    /// </summary>
    public static bool MapIsSokoban(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        return MapIsSokoban(map);
    }

    //判断是否是id为20的地图
    public static bool MapIsMap20(Cfgmapsetting map)
    {
        // Matches on the row id alone, ignoring type and subtype.
        return (null != map && map.id == 20);
    }

    public static bool MapIsMapExpMap(Cfgmapsetting map)
    {
        // Also matches by id alone, accepting either 507 or 508.
        return map != null && (map.id == 507 || map.id == 508);
    }

    /// <summary>
    /// 是否为Boss争霸场景
    /// </summary>
    public static bool MapIsBossBattle(Cfgmapsetting map)
    {
        return map != null && map.type == 3 && map.subtype == 8;
    }

    public static bool MapIsBraveTrials(Cfgmapsetting map)
    {
        // Unlike most checks here, this one requires type 1 rather than 3, with subtype 1007.
        if (map != null && map.type == 1 && map.subtype == 1007)
            return true;

        return false;
    }

    public static bool MapIsBraveTrials(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);

        return MapIsBraveTrials(map);
    }

    public static bool MapIsWorldGuard(Cfgmapsetting map)
    {
        if (map != null && map.type == 3 && map.subtype == 10)
            return true;
        return false;
    }

    public static bool MapIsWorldGuard(int mapID)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapID);
        return MapIsWorldGuard(map);
    }
}
}
