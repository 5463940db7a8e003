/*
 * Mission object variant whose constructor sets the target type to 15.
 */
namespace PelnoTra
{
	public class UseableObject : MissionObject
	{
		public UseableObject()
		{
			m_targetType = 15; 
		}
	}
}
