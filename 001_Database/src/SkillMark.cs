/*
 * Pairs a skill id with a new-mark value that starts at 1.
 */
using Common;

public class SkillMark
{
    public int skillID;
    public int newMark = 1;
}
