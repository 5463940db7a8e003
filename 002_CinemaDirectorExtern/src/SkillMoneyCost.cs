/*
 * Plain data record that pairs a skill ID and level with a money amount.
 */
using Common;
using System;
using UnityEngine;

public class SkillMoneyCost
{
    public UInt32 SkillID;
    public UInt32 Level;
    public UInt32 Money;
}
