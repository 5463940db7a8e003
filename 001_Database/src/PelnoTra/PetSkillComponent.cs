namespace PelnoTra
{
    /// <summary>
    /// 宠物技能组件：a pet's skills, as a role's, less the ones its owner takes away.
    /// </summary>
    public class PetSkillComponent : SkillComponent
    {
        public void PetRemoveActiveSkill(ushort skillId)
        {
            RemoveSkill(skillId);
        }
    }
}
