namespace Database
{
	/// <summary>
	/// Battle property table RolePanelShow: 1 shows the property on the role panel.
	/// </summary>
	public enum MarkType
	{
		Hide,
		Show,
	}
}
