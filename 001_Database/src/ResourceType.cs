/*
 * Resource categories numbered from 0 in declaration order, ending with Count at 14.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 资源类型。
/// </summary>
public enum ResourceType : int
{
    Item = 0,
    Equip,
    Skill,
    Public,
    Expression,
    Login,
    MainMenu,
    Tittle,
    Rune,
    Public2,
    Guild,
    Monster,
    BubbleExpression,
    Acquaintance,
    Count,
};
