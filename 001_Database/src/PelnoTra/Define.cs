using UnityEngine;
using PelnoTra;

namespace PelnoTra
{
/// <summary>
///  角色的状态枚举
///  restraintStates.xml
/// </summary>
public enum RoleState
{
    /// <summary>
    /// 没有状态
    /// </summary>
    Undefined,                              
        
    /// <summary>
    /// 无敌状态
    /// </summary>
    Invincible,
    /// <summary>
    /// PK保护状态
    /// </summary>
    PKProtect,
    /// <summary>
    /// 眩晕状态
    /// </summary>
    Dizzy,
    /// <summary>
    /// 冰冻状态
    /// </summary>
    Freeze,                               
                                           
    /// <summary>
    /// 变形状态
    /// </summary>
    Deform,                                    
    /// <summary>
    /// 禁锢状态
    /// </summary>
    Silence,
    /// <summary>
    /// 缴械状态
    /// </summary>
    Disarm,
    /// <summary>
    /// 模糊视线状态
    /// </summary>
    Blur,
    /// <summary>
    /// 变形状态
    /// </summary>
    TransformTo,
    /// <summary>
    /// 返回原型
    /// </summary>
    TransformBack,
    /// <summary>
    /// 免疫类的通用状态
    /// </summary>
    Immunity,
    /// <summary>
    /// 怪物走
    /// </summary>
    MonsterWalk,
    /// <summary>
    /// 怪物跑
    /// </summary>
    MonsterRun,
    /// <summary>
    /// 击退
    /// </summary>
    Repel,
    /// <summary>
    /// 被抓住
    /// </summary>
    Catch,
    /// <summary>
    /// 献祭或罪恶状态
    /// </summary>
    RedName,
    /// <summary>
    /// 禁止移动状态
    /// </summary>
    NoMove,
    /// <summary>
    /// 霸体
    /// </summary>
    SuperArmor,
    /// <summary>
    /// 冥想状态
    /// </summary>
    Meditation,
    /// <summary>
    /// 女神技能状态
    /// </summary>
    BuffGoddessState,
    /// <summary>
    /// 改变等级状态
    /// </summary>
    BuffScale,
    /// <summary>
    /// 没有战斗，特殊任务状态
    /// </summary>
    SpecialTask,
    /// <summary>
    /// 不能造成伤害
    /// </summary>
    UnAttack,
    /// <summary>
    /// 反向操作
    /// </summary>
    OppositeDirection,
    /// <summary>
    /// 角色进入训练状态
    /// </summary>
    Experience,
    /// <summary>
    /// 隐形状态，角色不可见
    /// </summary>
    Invisible,
    /// <summary>
    /// 计数
    /// </summary>
    Count
}

/// <summary>
/// Mount state. None is -1 so it stays outside the 0..3 range used by real states; Upping and
/// Downing are the in-between states while mounting and dismounting.
/// </summary>
public enum TMountState
{
    /// <summary>
    /// 未知状态
    /// </summary>
    None = -1,

    /// <summary>
    /// 休息
    /// </summary>
    Rest = 0,

    /// <summary>
    /// 已上坐骑
    /// </summary>
    Mounted = 1,

    /// <summary>
    /// 上坐骑中
    /// </summary>
    Upping = 2,

    /// <summary>
    /// 下坐骑中
    /// </summary>
    Downing = 3,
}

/// <summary>
/// PK_Kill_Able (3) equals PK_Able | Kill_Able (1 | 2), so a check for either flag can test the bit
/// rather than compare whole values.
/// </summary>
public enum TMapPKFlag
{
    /// <summary>
    /// 禁止PK，不今天玩家攻击
    /// </summary>
    Disable = 0,

    /// <summary>
    /// 紫名可玩家攻击会增加PK值
    /// </summary>
    PK_Able = 1,

    /// <summary>
    /// 可玩家攻击会增加PK值
    /// </summary>
    Kill_Able = 2,

    /// <summary>
    /// 紫名可玩家攻击会增加PK值+可玩家攻击会增加PK值
    /// </summary>
    PK_Kill_Able = 3,
}

  /// <summary>
  /// Skill phases. COUNT (6) is one past the last real phase, so keep it last and give new phases
  /// values below it.
  /// </summary>
  public enum SkillStateType
    {
        UNKNOW = 0,
        SPELL = 1,
        SPRINT = 2,
        USESTATE = 3,
        MISSILE = 4,
        RESULT = 5,
        COUNT = 6
    }

  /// <summary>
  /// Mutex rule between two states: allowed together, blocked, or converted into the linked state.
  /// </summary>
  internal enum StateTransType
{
    NoMutex = 0,/**<无互斥*/
    NoTrans = 1,/**<互斥状态下无法转换到其他状态*/
    CanTrans = 2,/**<需转换成关联状态*/
}
}
