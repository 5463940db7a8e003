namespace PelroTo
{
    /// <summary>
    /// 实体初始化信息：what every entity is made from. m_x/m_z is the ground position.
    /// </summary>
    public abstract class EntityInitInfo
    {
        public ulong m_code;
        public uint m_id;
        public float m_x;
        public float m_z;

        /// <summary>
        /// The name of the entity's object in the scene.
        /// </summary>
        public abstract string MakeName();

        /// <summary>
        /// The path of the entity's model.
        /// </summary>
        public abstract string GetResourcePath();
    }
}
