/*
 * Guide manager controls: pause and restart with optional sender, visibility, UI refresh, int
 * activity query.
 */
using System;
using UnityEngine;
namespace GuideSys
{
	public interface IGuideManager
	{
		int IsDoingGuideAction();
		void Pause(UnityEngine.Object sender = null);
		void ReStart(UnityEngine.Object sender = null);
		bool IsPaused();
		void Show(bool isShow);
		void RefrashUI();
	}
}
