namespace PelnoTra
{
    /// <summary>
    /// What a cached pet's data list holds, by index (the order Pet.Uninitialize adds them in).
    /// </summary>
    public enum PetDataIndex
    {
        SkillCache,
        BuffCache,
        SkillComponent,
        COUNT,
    }
}
