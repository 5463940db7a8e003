namespace Furniture
{
	/// <summary>
	/// How a furniture piece is placed (its m_part): on the left wall, on the floor, on the right wall.
	/// </summary>
	public enum DirType
	{
		LeftVertical = 1,       //左侧竖直
		Horizontal = 2,         //水平
		RightVertical = 3,      //右侧竖直
	}
}
