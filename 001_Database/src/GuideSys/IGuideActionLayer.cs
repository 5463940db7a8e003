/*
 * Guide layer hooks before and after an action, a nullable done flag, a per-object skip check.
 */
using UnityEngine;
namespace GuideSys
{
	public interface IGuideActionLayer
	{
		bool? PreGuideActionDone
		{
			get;
			set;
		}
		void PreGuideAction();
		void AfterGuideAction();
		bool CouldBeSkip(GameObject uiTarget);
	}
}
