/*
 * Guide UI layer: GuideUIAction runs a list of GUIDEACTION values on a BoxCollider, with optional
 * wait, finish callback and location; Wait and GetIsWaiting manage waiting.
 */
using Database;
using System;
using UnityEngine;
namespace GuideSys
{
	public interface IGuideUILayer
	{
		void GuideUIAction(BoxCollider target, System.Collections.Generic.List<GUIDEACTION> type, CfgguideAction cfg, float waitingTime = 0f, Action finishAction = null, eGuideSpecialLocation special = eGuideSpecialLocation.None);
		void GuideUIActionFinished();
		bool GuideUIActionIsWaiting();
		void Close();
		bool Show(bool isShow);
		void Refrash();
		void Wait(bool value);
		bool GetIsWaiting();
	}
}
