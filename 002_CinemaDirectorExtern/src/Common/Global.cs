/*
 * Static process-wide switches; double selection starts on and the load mode starts as bundle
 * loading.
 */
using UnityEngine;
namespace Common
{
	public class Global {
		public static bool OffLineMode = false;
		public static bool NewImp = false;
		public static bool DoubleSelect = true;
		public static BrameroResources.GAMELOADMODE LoadMode = BrameroResources.GAMELOADMODE.BUNDLELOAD;
	}

}
