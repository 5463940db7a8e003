/*
 * Holds registered callbacks in a static list, and Sweep runs each one in registration order;
 * nothing ever removes a callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common
{
	public static class SimplePoolSweeper
	{
		static private List<System.Action> sweepActionList = new List<System.Action>();

		public static void Sweep()
		{
			for (int i = 0; i < sweepActionList.Count; i++)
			{
				sweepActionList[i]();
			}
		}

		public static void Register(System.Action sweepAction)
		{
			sweepActionList.Add(sweepAction);
		}
	}
}
