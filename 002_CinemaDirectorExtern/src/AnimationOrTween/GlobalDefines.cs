using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

#region // Field Description

/// <summary>
/// Lifecycle state of a loaded object handle.
/// </summary>
public enum UObjectHandleState
{
    UNKNOW = 0, // 未知
    LOADING, // 加载中
    NORMAL, // 正常
    DELETE,// 删除
}

public enum SkillType
{
	/// <summary>
	/// Begin shares the value 0 with Passive and marks the first member for range loops. End marks
	/// the first value past the last member.
	/// </summary>
	Begin = 0,
    Passive = 0,
    Instant,            //single    
    Spell,              //singing   
    Guide,              //channel
    SubInstant,         //subsidiary
    TargetTouch,        //targettouch
    NotTargetTouch,     //notargettouch
    BeTargetTouch,      //bebyTarget
    ReleaseSkillTouch,  //releaseSkill
    DeadTouch,			//targetDead
    BuffCall,			//mylittleone
    KillTouch,			//allkill
    // The skill panels walk the types 0 to 11 (SkillPanelLogic.FindActiveSkill): the active kinds lie in that range.
    AIActive = 9,
    Active,
    Combo,
    InitiativeStorage,
    Intercept,
    Predict,
    PublicSkill,
    Response,
    ST_Continue,
    ST_ContinueDelay,
    Select,
    SelfDash,
    SkillType_Active_Aimed,
    SpellFly,
    SubSkill,
    Target,
    Trigger,
    TriggerToCallSkill,
    End,

};
public enum SkillChangeType
{
    Add,
    Delete,
    Error
};
public enum SkillUse
{
    Use,
    NoUse
}
/// <summary>
/// Values mirror eCharacterClass, so a cast between the two enums keeps the meaning.
/// </summary>
public enum SkillClass
{
    Warrior = (int)eCharacterClass.WARRIOR,  //战士
    Guardian = (int)eCharacterClass.GUARDIAN,  //圣骑
	Fighter = (int)eCharacterClass.FIGHTER,    //斗士
    Footman = (int)eCharacterClass.FOOTMAN,   //角斗
	Swordsmen = (int)eCharacterClass.SWORDSMEN,  //剑圣
	Mercenary = (int)eCharacterClass.MERCENARY,	//佣兵
    Magician = (int)eCharacterClass.MAGICIAN,  //魔法师
    GodSworn = (int)eCharacterClass.GODSWORN,  //神冥
    Wizard = (int)eCharacterClass.WIZARD,    //君主
    Priest = (int)eCharacterClass.PRIEST,    //贤者
    Warlock = (int)eCharacterClass.WARLOCK,   //巫师
	Monk	= (int)eCharacterClass.MONK,		//教皇
    Bravo = (int)eCharacterClass.BRAVO,    //术士
    Traveler = (int)eCharacterClass.TRAVELER,   //冒险者
    Rogue = (int)eCharacterClass.ROGUE,   //行商
    Archer = (int)eCharacterClass.ARCHER,  //独行
    Thief = (int)eCharacterClass.THIEF,   //流浪
    Scout = (int)eCharacterClass.SCOUT,  //浪迹
	Reaper = (int)eCharacterClass.REAPER,	//死神

    Monster = (int)eCharacterClass.MONSTER,
    Pet = (int)eCharacterClass.PET,
	Guild = (int)eCharacterClass.STORE,
	Item = (int)eCharacterClass.ITEM,
	System = (int)eCharacterClass.SYSTEM,
	Transform = (int)eCharacterClass.TRANSFORM,
	AfterTransform  = (int)eCharacterClass.AFTERTRANSFORM,
	Mount = (int)eCharacterClass.MOUNT,
	Diamond = (int)eCharacterClass.DIRAMOND,
	GodWeapon = (int)eCharacterClass.GODWEAPON,

	GoddessSkill = (int)eCharacterClass.GODDESS,
	NormalSkill,
	GeneralSkill,
	InitiativeTalent,
	PassiveTalent,
}

public enum SkillSchool
{
    Chaos = 0,
    Physics=1,
    Magic=2,
};
public enum SkillMissileSfxMode
{
    TargetOne = 0,
    Sputter = 1,
    MultTarget = 2,
    ChainLightning = 3,
    ChainLightningTogether = 4
};
public enum SkillFlyType
{
    None = 0,
    Missile,   
    Absorb
};
public enum TargetType
{
    All,
    Player	,
    Monster	,
    Pet	
};
public enum TargetSearchType
{
    Enemy,
    Self,
    Master,
    SkillPet,
    EnemyCircleAOE,     // 圆形范围 (中心点，半径)
    SelfPosEnemy,
    Friend,
    EnemySectorAOE,     // 扇形范围 (中心点，半径，朝向，弧度)
    EnemyLineSectorAOE, // 单扇形范围 (起始点，半径，朝向，弧度)
    EnemyRectangleAOE,  // 矩形范围 (起始点，长度，宽度，朝向)
    EnemyLineRectangleAOE, // 线矩形范围 (起始点，长度，宽度，半径，朝向)
    EnemyPosCircleAOE,  // 固定某个目标为中心点的圆形范围 (中心点，半径，固定目标)
    EnemyPosLineSectorAOE, // 固定某个目标为起始点的扇形范围 (起始点，半径，朝向，弧度，固定目标)
    EnemyCrossRectAOE, // 十字矩形范围
    Around,
    Beat,
    CenterGroundWithTarget,
    CenterGroundWithoutTarget,
    Cross,
    FAN_PENETRATE,
    FaceArroundFan,
    FaceArroundFrame,
    FaceFan,
    FaceFrame,
    ID,
    NO_TARGET,
    OneBuidlWithTarget,
    OneWithTarget,
    RECT_PENETRATE,
    SINGLE_CHARAC,
    SelfGround,
    Space,
    SpecialWeapon,
    TargetGroundWithTarget,
    TargetGroundWithoutTarget,
    Type_Aoe,
    Type_BomCrossFour,
    Type_BomRightOnePath,
    Type_BomSelfOnePath,
    Type_BomSelfOnePathOBB,
    Type_BomShadowBomb,
    Type_Client_20140101_1,
    Type_Client_20140211_1,
    Type_Client_20140211_2,
    Type_Client_20140212,
    Type_Near,
    Type_OBB,
    Type_RectangleStep,
    Type_SearchTarget,
    Type_Sector,
    End,
};
public enum DamageType
{
    ByWeapon, 	//weapon
    Holy, 		//sacred
    physical, 	//Not officially; to be compatible with the previous set
    Shadow,    	//hellfire
    Elemental, 	//magic
	Chaos, 		//confuse
    Cure, 		//chain
    /// <summary>
    /// CureByHpPer and HurtByHpPer follow on at 7 and 8, Revive at 9.
    /// </summary>
    CureByHpPer,HurtByHpPer,	//hurt according to hp percent
    Revive		//revive (no table here gives its number: the next one, 9)
};
public enum PlusDamageType
{
    None,       //none
    Holy,       //sacred
    Physical,   //weapon
    Shadow,     //hellfire
    Elemental,  //magic
    Chaos,      //confuse
};
//skill result
public enum AttackResultType{
	Invincible		= 0x01, 	//already dead
	Parry			= 0x02, 	//parry
	Dodge 			= 0x04, 	//dodge
	Critical		= 0x08, 	//critical strike
	Hit				= 0x10, 	//hit
	Block			= 0x20,  	//block
    PKProtect       = 0x40,     //PK protect
    Treat           = 0x80,     //cure
};
public enum SpellInterrupt
{
    Default = 0,
    CannotMove,
    CanMove,
};
public enum AutoNormalAttackType
{
    No = 0,
    Yes,
    Fellow,
};
public enum AutoSkillConditionType
{
    None = 0,
    Distance,
    NonBuff,
    NonPet,
    Life,
};
public enum HitTargetReason
{
    Skill = 0,
    Item
};
public enum HitSpec
{
    Normal = 0,
    NoParry,
    NoDodge,
    NoBlock,
};
public enum TrigerTarget
{
    UnconcernedSkill = 0,
    MainTarget,
    UnconcernedOwer,
    SkillOwer,
};
public enum AOEType
{
    None = 0,
    Aoe = 1,
}

#region Texture
/// <summary>
/// UTexture2D的自适应方式。
/// </summary>
public enum eTextureAdaptiveType
{
    /// <summary>
    /// 适应目标。根据UTexture2D 创建时指定的size 来重新确定纹理的尺寸。
    /// </summary>
    FitTarget = 0,

    /// <summary>
    /// 适应原尺寸。根据图片的大小创建尺寸与图片大小相同的纹理。
    /// </summary>
    NativeSize,
}

/// <summary>
/// UTexture2D的组合方式。
/// </summary>
public enum eTextureCombineType
{
    /// <summary>
    /// 覆盖。使用被覆盖图的大小为基准，与目标图相同尺寸的区域执行什么样的效果。
    /// </summary>
    Cover = 0,


    /// <summary>
    /// 裁剪覆盖。使用目标图的大小为基准，在被覆盖图的基础上去掉被覆盖图里与目标图相同尺寸的区域的形状，再与目标图相应尺寸的区域执行什么样的效果。
    /// </summary>
    Cutdown,
}
#endregion

#endregion

#region NoXFrame
/// <summary>
/// Declared values are not in order. EndOfTouchSequence is 2 and NextFrame is 1, so stored values
/// must keep these numbers.
/// </summary>
public enum GestureResetMode
{
    /// <summary>
    /// Default reset mode allows to use gestures that either can be completed in a single frame
    /// (they gesture is automatically reset on the following frame) or that are controlled
    /// manually by the user (Gesture.Reset is called manually).
    /// </summary>
    Default = 0,

    /// <summary>
    /// The gesture is reset after a finger used by this gesture has been lifted from the screen.
    /// </summary>
    EndOfTouchSequence = 2,

    /// <summary>
    /// The gesture is automatically reset a frame after it has been recognized. 
    /// </summary>
    NextFrame = 1,
}

#endregion


/// <summary>
/// Ordered by rising severity, so a minimum level can be checked with a numeric comparison.
/// </summary>
public enum LogSeverity
{
    Log = 0,
    LogDebug = 1,
    LogInfo = 2,
    LogWarning = 3,
    LogAssert = 4,
    LogError = 5,
    LogException = 6
}


public enum WeaponType
{
    Undefine = 0,
    epee,//双手剑
    sabre,//双手刀
    sword_shield,//盾剑
    dagger,//匕首
    bow,//弓
    staff,//法杖
    wand,//魔杖
    /// <summary>
    /// Count equals the number of real weapon kinds plus Undefine, which makes it usable as an
    /// array size.
    /// </summary>
    Count,
    ALL_WEAPON,
};

/// <summary>
/// Members serve as settings keys. Reordering them changes their values, and any setting stored by
/// number would then be read under the wrong key.
/// </summary>
public enum GamePlayerSettings
{
    Player_string_Account,
    Player_string_PassWord,
    Player_bool_SavePassWord,
    Player_CN_LastLoginGSName,
    Player_string_LastLoginGSID,
    Player_string_LastLoginLSIP,
    Player_string_LastLoginLSPort,
    Player_bool_LoginToGS,
    Player_Class,
    Player_string_LastLoginLSID,
    Player_enterWorld_Promotion,
    Player_CurServerName,
    KEY_LOGIN_PLATFORM_OPER_ID,
};

public enum SendBehavior
{
    Constant = 0,
    RecordThenSend,
}

public enum SpeakerMode
{
    Local = 0,
    Remote,
}

public enum UISceneType
{
    Normal = 0,
    Maximize,
    Variable,
    Cache,
    PopUp,
    TopLayer,
    MainMenu,
    Loading,
    Notice,
    AutoClosePush,
    Debug,
}

namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
    public enum Direction
    {
        /// <summary>
        /// The numeric values -1, 0 and 1 act as a play direction sign.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }
    public enum DisableCondition
    {
        /// <summary>
        /// DisableAfterReverse matches Direction.Reverse (-1) and DisableAfterForward matches
        /// Direction.Forward (1).
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward,
    }
}

namespace BrameroResources
{
    #region 资源加载模式
    public enum GAMELOADMODE
    {
        //从本地SourcesRes文件夹下加载
        RESOURCESLOAD = 0,

        //从AB包中加载
        BUNDLELOAD,

        //边下边玩，从指定服务器下载，从指定文件夹下加载
        DOWNLOAD,
    }
    #endregion

    #region 支持的Unity3D平台类型
    /// <summary>
    /// Explicit values are given per platform, so stored or compared numbers must not be
    /// renumbered.
    /// </summary>
    public enum BrameroBuildTarget
    {
        WebPlayer = 6,
        WebPlayerStreamed = 7,

        iPhone = 9,
        Android = 13,

        StandaloneOSXUniversal = 2,
        StandaloneOSXIntel = 4,
        StandaloneWindows = 5,
        StandaloneLinux = 17,
        StandaloneLinux64 = 24,
        StandaloneLinuxUniversal = 25,
        StandaloneWindows64 = 19,
        StandaloneOSXIntel64 = 27,

        Wii = 8,
        PS3 = 10,
        XBOX360 = 11,
        StandaloneGLESEmu = 14,
        NaCl = 16,
        FlashPlayer = 18,
        MetroPlayer = 21,
        WP8Player = 26,
        BB10 = 28,
        Tizen = 29,
    }
    #endregion

    #region NAjin类型枚举
    public enum PlatformType
    {
        common = 0,
        Liulian,
        Windows,
        Android,
        IOS,
    }
    #endregion

    #region 业务层平台类型
    public enum BUSINESSPLATFORMTYPE
    {
        UNKNOW = 0,  // 未知
        HW_BASEPACKAGE,  // 毫无基础包
        HW_553,          // 553游戏平台
        HW_91,           // 91自游家平台
        HW_WANDOUJIA,    // 豌豆荚平台
        HW_PP,           // PP平台
        HW_360,          // 360平台
        HW_QQ,           // QQ平台
        HW_UC,           // UC平台
        HW_XIAOMI,       // 小米平台
        HW_APPSTORE,     // APPSTORE平台
        HW_ITOOLS,       // itools平台
        HW_AISI,         // 爱思平台
        HW_XY,           // 迅游方舟平台
        HW_TB,           // 淘宝电竞平台
        HW_KY,           // 奇游平台
        HW_MLJX_KY,      // 魔灵纪元奇游平台
        HW_HAIMA,        // 海马玩平台
        HW_LLJX,         // 琉璃纪元平台
        HW_EFUN,         // 飞象平台
        HW_GUOPAN,       // 国盘平台
        HW_MLJX_GUOPAN,  // 魔灵纪元国盘平台
        HW_JAPAN,        // 日本平台
        HW_NEXTMV,       // 网星平台
        HW_XMT,          // 新魔头平台
        HW_MLJX,         // 魔灵纪元平台
        HW_THAI,         // 泰国平台
        HW_ENU,          // 国际服平台
        HW_VIETNAM,      // 越南平台
        HW_RUS,          // 俄罗斯平台
        HW_LUNA,         // 琉璃外网
        /// <summary>
        /// AMOUNT follows the last platform and holds the count of members, for sizing arrays.
        /// </summary>
        AMOUNT,          // 充位作用
    }
    #endregion

    #region 语言平台类型
    public enum LANGUAGEPLATFORMTYPE
    {
        UNKNOW = 0,  // 未知平台
        CHS,         // 简体中文
        CHT,         // 繁体中文
        ENU,         // 英文
        THA,         // 泰文
        RUS,         // 俄文
        KOR,         // 韩文
        JPN,         // 日本
        XMT,         // 新魔头
        MLJX,        // 魔灵纪元
        VIETNAM,     // 越南
        VERSION,     // 版号
        /// <summary>
        /// AMOUNT holds the member count, as in BUSINESSPLATFORMTYPE.
        /// </summary>
        AMOUNT,      // 充位作用
    }
    #endregion

    #region 类型枚举(对应业务层引用资源管理的枚举类型)
    public enum ClassesType
    {
        NONE = 0,
        ANIMATIONCLIP,
        TEXTURE,
        MATERIAL,
        MESH,
        AUDIOCLIP,
        ANIMATORCONTROLLER,
        PREFAB,
        LEVEL,
        LIGHTMAP,
        ASSET,
        ATLAS,
        FONTS,
        STREAMINGASSETS,
        OTHER,
        /// <summary>
        /// AMOUNT holds the member count and can size per-type tables.
        /// </summary>
        AMOUNT
    }
    #endregion
}

namespace BehaviorTree
{
    #region 位为颗粒度修改枚举类型

    public enum RunningStatus
    {
        Executing = 0,
        Finish = 1,
        /// <summary>
        /// A negative value marks an error, separate from the running (0) and done (1) states.
        /// </summary>
        ERROR_Transition = -1
    }

    public enum TerminalNodeStatus
    {
        Ready = 1,
        Running = 2,
        Finish = 3
    }

    public enum ParallelFinishCondition
    {
        Or = 1,
        And = 2
    }
    
    #endregion
}

#region XFrame 继承代码

public enum TwistMethod
{
    Standard = 0,
    Pivot,
}


public enum ContinuousGesturePhase {
    None,
    Started,
    Updated,
    Ended,
}

/// <summary>
/// Recognized and Ended both equal 4, so the two cannot be told apart at runtime and a switch may
/// not list both.
/// </summary>
public enum GestureRecognitionState {
    /// <summary>
    /// The gesture is completed and has been recognized.
    /// </summary>
    Recognized = 4,

    /// <summary>
    /// The gesture is in  progress. It might end up being recognized at the next frame
    /// (this is considered one frame behind mouse up).
    /// </summary>
    InProgress = 2,

    /// <summary>
    /// The gesture has failed. Certain gestures that can "ran fail" can have an associated
    /// fallback gesture. In this case the fallback gesture will be fired right after.
    /// </summary>
    Failed = 3,

    /// <summary>
    /// The gesture is ready and idle.
    /// </summary>
    Ready = 0,

    /// <summary>
    /// A fallback gesture has been unable to be recognized. 
    /// </summary>
    FailAndRetry = 5,
    Started = 1,
    Ended = 4,

}

public enum FingerMotionPhase
{
    /// <summary>
    /// There is no finger movement.
    /// </summary>
    None,

    /// <summary>
    /// Finger touched the screen.
    /// </summary>
    Started,

    /// <summary>
    /// Finger stationary or moved on the screen.
    /// </summary>
    Updated,

    /// <summary>
    /// Finger lifted from tbe screen.
    /// </summary>
    Ended,

}

public enum FingerHoverPhase
{
    /// <summary>
    /// Mouse or pen exited the gui camera.
    /// </summary>
    None,

    /// <summary>
    /// Mouse or pen entered the gui camera.
    /// </summary>
    Enter,

    /// <summary>
    /// Mouse or pen exited the GUI camera.
    /// </summary>
    Exit,

}

public enum BandMode
{
    Narrow, Wide
}

public enum DistanceUnit
{
    Pixels,

    Inches,

    Centimeters,
}
#endregion
namespace CinemaDirector
{
    public enum PlaybackMode
    {
        Disabled,
        Runtime,
        EditMode,
        RuntimeAndEdit,
    }

    public enum TimelineTrackGenre
    {
        GlobalTrack,

        ActorTrack,

        MultiActorTrack,

        CharacterTrack,

        ShotTrack,

        LCharacterTrack,

        LEffectTrack
    }

	public enum eActorType
	{
		Normal,
		Self,
		Pet,
	}
	/// <summary>
	/// Explicit numbers are fixed ids, not positions, so new careers must take unused values.
	/// </summary>
	public enum eActorCareer
	{
		None = 0,
		Assassin = 301,
		Warrior = 101,
		Sorceress = 201,
	}

    public enum StartMethod
    {
        OnStart,
        OnTrigger,
        None
    }

    public enum CutsceneItemGenre
    {
        ActorItem,
        AudioClipItem,
        CameraShot,
        CurveClipItem,
        GlobalItem,
        MecanimItem,
        MultiActorCurveClipItem,
        TransformItem,
        ComponentItem,
        LCharacterAnimItem,
        LCharacterTranItem,
        LCharacterCurveItem,
        LEffectItem,
        CaptionItem,
        UIItem,
        EffectItem,
        HUDItem
    }

    public enum PropertyTypeInfo
    {
        Color,
        Double,
        Float,
        Int,
        Long,
        None,
        Quaternion,
        Vector2,
        Vector3,
        Vector4
    }

    public enum RevertMode
    {
        Revert,
        Finalize
    }

    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
    public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);
    public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);

    public interface IActorTrack
    {
        Transform Actor { get; }
    }

    public interface IMultiActorTrack
    {
        List<Transform> Actors { get; }
    }

    /// <summary>
    /// Internal use - used to distinguish componant types that can be optimized and need to have the waking up checked.
    /// </summary>
    internal interface IOptimizable
    {
        bool CanOptimize { get; set; }
        void Optimize(bool forceOptimize);
    }
}

namespace CinemaDirector.Helpers
{
    internal interface IBakeable
    {
        void Bake();
    }
}
