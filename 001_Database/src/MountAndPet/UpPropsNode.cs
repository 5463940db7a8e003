namespace MountAndPet
{
    /// <summary>
    /// One trainable property of a pet: the value trained so far, its cap and the battle value
    /// the full cap is worth.
    /// </summary>
    public class UpPropsNode
    {
        /// <summary>
        /// The pet_stronger row, which is also the property (AllBattleProp) it raises.
        /// </summary>
        public byte Key = 0;
        public float Value = 0f;
        public float MaxValue = 0f;
        public int MaxBattleValue = 0;
    }
}
