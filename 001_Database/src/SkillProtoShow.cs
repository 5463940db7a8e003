/*
 * Plain data holder for one skill's display fields: ids, name, descriptions, icon, type, levels,
 * cooldown, range and a jagged table of numbers.
 */
using UnityEngine;
using Common;

public class SkillProtoShow
{
    public uint m_skillID;
    public string m_skillName;
    public string m_skillDesc;
    public string m_skillIcon;
    public SkillType m_skillType;
    public string m_skillShortDesc;
    public uint m_hidden;
    public int m_baseLevel;
    public uint m_level;
    public float m_cd;
    public float m_distance;
    public int m_unNormal;
    public float[][] m_skillData;

}
