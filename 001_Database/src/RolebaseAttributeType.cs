/*
 * Maps role attribute ids to the CLR type of each attribute's value, so code that works only
 * through RolebaseAttribute can know which type to expect. The static constructor fills one
 * private dictionary in three runs: public properties between PubProp_Start and PubProp_End,
 * private ones between PriProp_Start and PriProp_End, then the detailed block ending at Count.
 * Range markers are mapped to int like ordinary entries. Because of its Conditional attributes,
 * calls to CheckType are kept only where UNITY_EDITOR or DEBUG is defined.
 */
using System;
using System.Collections.Generic;


//4种类型，公共属性，人物属性，详细属性，操作属性。

public class RolebaseAttributeType
{
    /// <summary>
    /// Null until the static constructor replaces it; after that it holds one type per listed id.
    /// An id the constructor never assigns has no entry, so reading it with the indexer would throw
    /// KeyNotFoundException, while TryGetValue would return false.
    /// </summary>
    static Dictionary<RolebaseAttribute, System.Type> typeDict = null;
	
    /// <summary>
    /// 枚举类型快表。
    /// 
    /// 在中心节点上的属性，屏蔽属性的数据类型信息（即不影响中心节点对属性的操作都是直接通过RolebaseAttribute操作的的）。
    /// </summary>
    static RolebaseAttributeType()
    {
        // The runtime runs this constructor once, before any static member of the class is first
        // used, so the map is complete before any static method here executes. The field
        // initializer's null is applied before this body runs and is then replaced.
        typeDict = new Dictionary<RolebaseAttribute, Type>();
        
        // Start and end markers also get int entries, so every id in a run, markers included,
        // resolves to a type.
        typeDict[RolebaseAttribute.PubProp_Start] = typeof(int);  // do not use RolebaseAttribute.PubProp_Start !! not used in client
        // Guild, team, group and god ids are UInt64, while levels, slots and flags are int. Code
        // storing or reading one of these values must use the mapped type, since a boxed UInt64
        // will not unbox as int.
        typeDict[RolebaseAttribute.GuildID] = typeof(UInt64);
        typeDict[RolebaseAttribute.GuildLevel] = typeof(int);
        typeDict[RolebaseAttribute.GuildName] = typeof(String);
        typeDict[RolebaseAttribute.TeamID] = typeof(UInt64);
        typeDict[RolebaseAttribute.GroupID] = typeof(UInt64);
        typeDict[RolebaseAttribute.FashionMajorHand] = typeof(int);
        typeDict[RolebaseAttribute.FashionHead] = typeof(int); ;
        typeDict[RolebaseAttribute.FashionClothes] = typeof(int); ;
        typeDict[RolebaseAttribute.TitleSlot1] = typeof(int); ;
        typeDict[RolebaseAttribute.TitleSlot2] = typeof(int); ;
        typeDict[RolebaseAttribute.TitleSlot3] = typeof(int); ;
        typeDict[RolebaseAttribute.TitleColorSlot] = typeof(int); ;
        typeDict[RolebaseAttribute.TitleFloorSlot] = typeof(int); ;
        typeDict[RolebaseAttribute.DiamondSpriteLevel] = typeof(int); ;
        typeDict[RolebaseAttribute.FashionFlag] = typeof(int); ;
        typeDict[RolebaseAttribute.PetReborn] = typeof(int); ;
        typeDict[RolebaseAttribute.LimiteTitle] = typeof(int);
        typeDict[RolebaseAttribute.WingLevel] = typeof(int); ;
        typeDict[RolebaseAttribute.DarknessCamp] = typeof(int); ;
        typeDict[RolebaseAttribute.GodID] = typeof(UInt64); ;
        typeDict[RolebaseAttribute.PubProp_WakeSkillLv] = typeof(int); ;
        typeDict[RolebaseAttribute.PubProp_HeadEmoticonIcon] = typeof(int); ;
        // The only float in the public run. Other float entries are M_x, M_y, LogicScale,
        // BaseMoveSpeed, and the two PubProp entries just before Count.
        typeDict[RolebaseAttribute.PubProp_MoveSpeed] = typeof(float);
        typeDict[RolebaseAttribute.PubProb_PlayerKillValue] = typeof(int);
        typeDict[RolebaseAttribute.PubProp_End] = typeof(int);
        
        typeDict[RolebaseAttribute.PriProp_Start] = typeof(int);  // do not use RolebaseAttribute.PriProp_Start !! not used in client
        // The three Vip entries are signed long, unlike the unsigned UInt64 entries below, so the
        // two 64-bit types must not be mixed when reading them.
        typeDict[RolebaseAttribute.PriProp_Vip1] = typeof(long); ;
        typeDict[RolebaseAttribute.PriProp_Vip2] = typeof(long); ;
        typeDict[RolebaseAttribute.PriProp_Vip3] = typeof(long); ;
        typeDict[RolebaseAttribute.PriProp_Achieve] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_GuildApplyNumber] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_MeditationExp] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_RoleCreateTime] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_GuildGodBlessLastTime] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_ClosetLevel] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_PreRecharge] = typeof(int); ;
        // Player and pet force are UInt64, as is PriProp_PlayerAllPetForce further down.
        typeDict[RolebaseAttribute.PriProp_PlayerForce] = typeof(UInt64); ;
        typeDict[RolebaseAttribute.PriProp_PetForce] = typeof(UInt64); ;
        typeDict[RolebaseAttribute.PriProp_PlayerKpNum] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_ClosetScore] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_ArenaValue] = typeof(int); ;
        typeDict[RolebaseAttribute.PriProp_OnLineTime] = typeof(int);
        typeDict[RolebaseAttribute.PriProp_OnLineReward] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_DailySignIn] = typeof(int);
        typeDict[RolebaseAttribute.PriProp_DailySignInReward] = typeof(int);
        typeDict[RolebaseAttribute.PriProp_GMSwitch] = typeof(int);
        typeDict[RolebaseAttribute.PriProp_WakeUpExp] = typeof(int);
        typeDict[RolebaseAttribute.PriProp_WorldRedEnvelope] = typeof(int);
        // The four red envelope entries, Liveness, MaterialValue and SkillPoint are all UInt64.
        typeDict[RolebaseAttribute.PriProp_RedEnvelopeSendNum] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_RedEnvelopeSendMoney] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_RedEnvelopeRecvNum] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_RedEnvelopeRecvMoney] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_Liveness] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_MaterialValue] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_SkillPoint] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_PlayerAllPetForce] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_GuildLevel] = typeof(int);
        typeDict[RolebaseAttribute.PriProp_ChangeLineCD] = typeof(int);
        typeDict[RolebaseAttribute.PriProp_Homepopularity] = typeof(UInt64);
        typeDict[RolebaseAttribute.PriProp_Report_Time] = typeof(UInt64);
        // PriProp_End closes the private run. OldAttribute on the next line is also int and sits
        // between that run and the detailed block.
        typeDict[RolebaseAttribute.PriProp_End] = typeof(int);
        typeDict[RolebaseAttribute.OldAttribute] = typeof(int);
        //RolePropertyBlock详细数据块
        typeDict[RolebaseAttribute.Code] = typeof(UInt64);
        // RoleID and Code are UInt64. Name, ServerName and MyServerName are the detailed block's
        // only strings.
        typeDict[RolebaseAttribute.RoleID] = typeof(UInt64);
        typeDict[RolebaseAttribute.Name] = typeof(String);
        typeDict[RolebaseAttribute.M_x] = typeof(float);
        typeDict[RolebaseAttribute.M_y] = typeof(float);
        typeDict[RolebaseAttribute.Level] = typeof(int);
        typeDict[RolebaseAttribute.Camp] = typeof(int);
        typeDict[RolebaseAttribute.Career] = typeof(int);
        typeDict[RolebaseAttribute.Race] = typeof(int);
        typeDict[RolebaseAttribute.Sex] = typeof(int);
        typeDict[RolebaseAttribute.Vip] = typeof(int);
        typeDict[RolebaseAttribute.Exp] = typeof(int);
        typeDict[RolebaseAttribute.Hp] = typeof(int);
        typeDict[RolebaseAttribute.HpPerecnt] = typeof(int);
        typeDict[RolebaseAttribute.Mp] = typeof(int);
        typeDict[RolebaseAttribute.MpPerecnt] = typeof(int);
        typeDict[RolebaseAttribute.Sp] = typeof(int);
        typeDict[RolebaseAttribute.MaxSp] = typeof(int);
        // Currency entries from Gold through UnionContrib are int.
        // RoleDefine.GetCoinNumByWealthyUseType reads Gold, BindGold, Diamond and BindDiamond with
        // GetBaseProp<int>, which agrees with these entries, so changing one of these types means
        // changing that reader too.
        typeDict[RolebaseAttribute.Gold] = typeof(int);
        typeDict[RolebaseAttribute.BindGold] = typeof(int);
        typeDict[RolebaseAttribute.Diamond] = typeof(int);
        typeDict[RolebaseAttribute.Prestige] = typeof(int);
        typeDict[RolebaseAttribute.Honor] = typeof(int);
        typeDict[RolebaseAttribute.BindDiamond] = typeof(int);
        typeDict[RolebaseAttribute.Integral] = typeof(int);
        typeDict[RolebaseAttribute.PurpleEssence] = typeof(int);
        typeDict[RolebaseAttribute.GoldenEssence] = typeof(int);
        typeDict[RolebaseAttribute.MagicCrystal] = typeof(int);
        typeDict[RolebaseAttribute.UnionContrib] = typeof(int);
        typeDict[RolebaseAttribute.LogicScale] = typeof(float);
        typeDict[RolebaseAttribute.PKMode] = typeof(int);
        typeDict[RolebaseAttribute.MountModelID] = typeof(int);
        typeDict[RolebaseAttribute.MountID] = typeof(int);
        typeDict[RolebaseAttribute.PerformanceHpPer] = typeof(int);
        typeDict[RolebaseAttribute.PerformanceHp] = typeof(int);
        typeDict[RolebaseAttribute.CurEnergy] = typeof(int);
        typeDict[RolebaseAttribute.PlaneID] = typeof(int);
        typeDict[RolebaseAttribute.MaxExp] = typeof(int);
        typeDict[RolebaseAttribute.CurCourage] = typeof(int);
        typeDict[RolebaseAttribute.MaxCourage] = typeof(int);
        // RoleDefine maps WealthType.Exploit to this id and WealthType.GuildContribution to
        // GuildContribute below; both are int like the other currencies.
        typeDict[RolebaseAttribute.PripProp_PlayerExploit] = typeof(int);
        typeDict[RolebaseAttribute.ServerName] = typeof(string);
        typeDict[RolebaseAttribute.MyServerName]        = typeof(string);
        typeDict[RolebaseAttribute.CrossFlaging]        = typeof(int);
        typeDict[RolebaseAttribute.BaseMoveSpeed]       = typeof(float);
        typeDict[RolebaseAttribute.BaseHeadID]          = typeof(int);
        typeDict[RolebaseAttribute.GuildContribute]     = typeof(int);
        // Assigning through the indexer replaces an existing entry instead of throwing as Add
        // would, so after the next line OtherMountCode maps to int.
        typeDict[RolebaseAttribute.OtherMountCode]      = typeof(UInt64);
        typeDict[RolebaseAttribute.OtherMountCode]      = typeof(int);
        // The __EquipRefiningBegin and __EquipmentIDBegin markers open the refining and equipment
        // runs and are int like the entries that follow them.
        typeDict[RolebaseAttribute.__EquipRefiningBegin] = typeof(int);
        typeDict[RolebaseAttribute.OffhandRefining] = typeof(int);
        typeDict[RolebaseAttribute.BreastplateRefining] = typeof(int);
        typeDict[RolebaseAttribute.BootRefining] = typeof(int);
        typeDict[RolebaseAttribute.RingRefining] = typeof(int);
        typeDict[RolebaseAttribute.NecklaceRefining] = typeof(int);
        typeDict[RolebaseAttribute.HelmetRefining] = typeof(int);
        typeDict[RolebaseAttribute.TrousersRefining] = typeof(int);
        typeDict[RolebaseAttribute.__EquipmentIDBegin] = typeof(int);
        typeDict[RolebaseAttribute.Helmet] = typeof(int);
        typeDict[RolebaseAttribute.earrings] = typeof(int);
        typeDict[RolebaseAttribute.Breastplate] = typeof(int);
        typeDict[RolebaseAttribute.Necklace] = typeof(int);
        typeDict[RolebaseAttribute.Trousers] = typeof(int);
        typeDict[RolebaseAttribute.Ring] = typeof(int);
        typeDict[RolebaseAttribute.Boot] = typeof(int);
        typeDict[RolebaseAttribute.GoddessId] = typeof(int);
        typeDict[RolebaseAttribute.GoddessLevel] = typeof(int);
        typeDict[RolebaseAttribute.GoddessShapeId] = typeof(int);
        typeDict[RolebaseAttribute.CrossFlagingChanged] = typeof(int);
        typeDict[RolebaseAttribute.PubProp_BreakIsCntSpd] = typeof(float);
        typeDict[RolebaseAttribute.PubProp_SkillImerSpd] = typeof(float);
        // Count is mapped to int as well, so it resolves like the range markers.
        typeDict[RolebaseAttribute.Count] = typeof(int);
    }
    
    /***
     *
     * 检查属性类型是否正确
     *
     ***/
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void CheckType(RolebaseAttribute attrId, System.Type t)
    {
    }
}
