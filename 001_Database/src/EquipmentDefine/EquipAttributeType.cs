namespace EquipmentDefine
{
	/// <summary>
	/// Property groups as the byte Goods.Info.m_propType carries them, numbered as EquipAttribute.
	/// </summary>
	public static class EquipAttributeType
	{
		public const byte AddAttribute = (byte)EquipAttribute.AddAttribute;
		public const byte Random = (byte)EquipAttribute.NoRecastAttribute;
		public const byte Replace = (byte)EquipAttribute.RecastAttribute;
	}
}
