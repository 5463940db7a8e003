// UI变量开关
public class UIVariableSwitch
{
    // 技能伤害值显示
    public static bool SkillHurtShow = false;
}
