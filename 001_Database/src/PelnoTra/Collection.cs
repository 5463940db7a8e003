/*
 * Mission object variant whose constructor sets the target type to 13.
 */
namespace PelnoTra
{
	public class Collection : MissionObject
	{
		public Collection()
		{
			m_targetType = 13; 
		}
	}
}
