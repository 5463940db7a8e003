/// <summary>
/// View modes numbered 1 to 10, VIEW_2D through VIEW_FURNITURE.
/// </summary>
public enum ViewType
{
	VIEW_2D = 1,
	VIEW_3D,
	VIEW_3D_PLUS,
	VIEW_BOSS_MODE,
	VIEW_DATE_LINK,
	VIEW_DATE_BOX,
	VIEW_DATE_POOL,
	VIEW_DATE_TREASURE,
	VIEW_FURNITURE_BUILDING,
	VIEW_FURNITURE
}
