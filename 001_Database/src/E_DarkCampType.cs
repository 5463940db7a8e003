/// <summary>
/// The two camps of the dark land, as its messages carry them (m_camp).
/// </summary>
public enum E_DarkCampType
{
	DarkCampWirte = 1,
	DarkCampBlack = 2,
}
