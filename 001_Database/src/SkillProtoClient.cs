/*
 * Holds one skill's table row plus its columns cast to enums, with cooldown and level fields that
 * SkillManager fills at load; RoundBattleSequence pairs a code with a turn battle init message.
 */
using Game;
using PelnoTra;
using Network.Messages;
using UnityEngine;
using Database;
using Goods;
using Network;
using System.Runtime.CompilerServices;

/// <summary>
/// 技能辅助类
/// </summary>
public class SkillProtoClient
{
    public Cfgskill m_baseData;//基础数据
    public SkillClass m_skillClass;//专精职业
    public SkillSchool m_school;//技能流派
    public TargetSearchType m_targetSearchType;//搜索对象类型
    public TargetType m_targetType;//目标对象
    public AOEType m_isAoe;//是否群体
    public SkillType m_skillType;//技能执行模式
    public SpellInterrupt m_spellInterrupt;//施法打断，可打断，不可打断，霸体
    public DamageType m_damageType;//伤害属性
    public HitSpec m_hitSpec;//击飞属性
    public WeaponType m_needWeaponType;//需求状态
    public bool m_isHandClick;//是否点击施法
    public float m_cd;
    public float m_baseCd;
    /// <summary>
    /// SkillCanUpLevel reads 0 here as level 1 when looking up the upgrade row.
    /// </summary>
    public uint m_level;
}

#region 回合制战斗结构

[ExecuteInEditMode]
public class RoundBattleSequence
{
    public ulong code;
    public Network.Messages.TurnBattleInit initData;
}
#endregion
