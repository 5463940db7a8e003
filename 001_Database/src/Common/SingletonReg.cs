using System;
using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Lists the singletons alive now, so the shutdown can report those nobody destroyed.
	/// </summary>
	public static class SingletonReg
	{
		private static List<Type> s_liveTypes = new List<Type>();

		public static void Register(Type type)
		{
			if (!s_liveTypes.Contains(type))
			{
				s_liveTypes.Add(type);
			}
		}

		public static void Unregister(Type type)
		{
			s_liveTypes.Remove(type);
		}

		/// <summary>
		/// Logs one warning per singleton still alive, in creation order.
		/// </summary>
		public static void DumpLeak()
		{
			for (int i = 0; i < s_liveTypes.Count; i++)
			{
				ULogFile.sharedInstance.LogWarning("Singleton leak: " + s_liveTypes[i].FullName);
			}
		}
	}
}
