/*
 * Exposes an enumerator over a list of GuideUIAction entries.
 */
using System.Collections.Generic;
namespace GuideSys
{
	internal interface IGuideUIToInternal
	{
		List<GuideUIAction>.Enumerator GetUIAction();
	}
}
