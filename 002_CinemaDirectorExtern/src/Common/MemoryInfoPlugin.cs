/*
 * Reports device memory and storage figures, mostly by calling static methods of a Java helper
 * class through Unity's Android bridge when an Android activity is available. String variants
 * format megabytes to three decimals with an MB suffix, and numeric variants return the same kind
 * of values as doubles. Without an activity, app memory falls back to the current process counters
 * and free memory to a fixed sentinel.
 */
using System;
using System.Diagnostics;
using UnityEngine;

using UnityEngine.Profiling;

namespace Common
{
	/// <summary>
	/// 查看当前机器的可用内存和空闲内存
	/// </summary>
	public static class MemoryInfoPlugin
	{
		private const int m_maxTensionValue = 1000 * 3;
		private const int m_intervalTension = 2;
		private const string msr_pathFilter = "Android";

		/// <summary>
		/// Only starts the Java-side memory thread.
		/// </summary>
		public static void Create()
		{
			StartMemoryCheckerThread();
		}

		public static void Destroy()
		{
		}

		/// <summary>
		/// 启动内存检测线程
		/// </summary>
		public static void StartMemoryCheckerThread()
		{
			AndroidJavaObject obj = PlatformHelper.AndroidPlayer.GetAndroidActivity ();
			
			if(obj != null)
			{
				string packageName = "com.velbedor.plugin.utils";
				string className = packageName + ".MemoryUtils";
				using(AndroidJavaClass androidAssets = new AndroidJavaClass(className))
				{
					// The two constants are passed unchanged and the int result is ignored.
					androidAssets.CallStatic<int>("StartMemoryThread", m_maxTensionValue, m_intervalTension);
				}
			}
		}
		
		/// <summary>
		/// 返回当前系统可用空闲进存
		/// </summary>
		/// <returns>
		///  当前设备中可以使用的内存大小
		/// </returns>
		public static string GetFreeMemoryString()
		{
			AndroidJavaObject currActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity ();
			
			if(currActivity != null)
			{
				int nMemValue = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getSystemFreeMemory", currActivity, true);

				// The Java value is divided by 1024 and labelled MB, so 2048 becomes "2.000MB".
				float fMemValue = nMemValue / 1024.0f;

				return fMemValue.ToString("0.000") + "MB";
			}
			
			// Without an activity the result is "0" with no unit.
			return "0";
		}
		
		/// <summary>
		/// 获取当前应用的内存大小
		/// </summary>
		/// <returns>
		///  应用使用的内存大小
		/// </returns>
		public static string GetAppUsedMemoryString()
		{
			AndroidJavaObject currActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity ();
			
			if(currActivity != null) 
			{
				int nMemValue = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getUsedMemoryBySelf", currActivity, true);
				float fMemValue = nMemValue/1024.0f;

				return fMemValue.ToString("0.000") + "MB";
			}
			
			// Shifting bytes right by 20 gives whole megabytes, so 157286400 becomes "150.000MB".
			return (System.Diagnostics.Process.GetCurrentProcess().PagedMemorySize64 >> 20).ToString("0.000") + "MB";
		}

		/// <summary>
		/// 获得当前设备中剩余内存数量
		/// </summary>
		/// <returns>
		///  剩余内存数量(单位：MB)
		/// </returns>
		public static double GetFreeMemoryMByte()
		{
			// double.MaxValue stays the result when no activity exists or the call throws, so a
			// caller comparing against a threshold sees ample free memory.
			double dRet = double.MaxValue;
			
			try
			{
				AndroidJavaObject currActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity ();
				if(currActivity != null) 
				{
					int nMemValue = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getSystemFreeMemory", currActivity, true);

					dRet = nMemValue / 1024.0f ;
				}
			}
			catch(System.Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}
			
			return dRet;
		}
		
		/// <summary>
		/// 获取当前应用的内存大小
		/// </summary>
		/// <returns>
		///  应用使用的内存大小(单位：MB)
		/// </returns>
		public static double GetAppUsedMemoryMByte()
		{
			AndroidJavaObject currActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity ();

			if(currActivity != null) 
			{
				int nMemValue = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getUsedMemoryBySelf", currActivity, true);
				float fMemValue = nMemValue/1024.0f;
				
				return fMemValue;
			}
			
			// This fallback uses private bytes, unlike the string variant's paged bytes, so the
			// two can differ when no activity exists.
			return System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64 >> 20;
		}

		/// <summary>
		/// 获取当前设备中剩余存储空间大小
		/// </summary>
		/// <returns>
		///  剩余存储空间大小(单位：MB)
		/// </returns>
		public static double GetFreeDiskspaceMByte()
		{
			AndroidJavaObject currActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity ();
			
			if(currActivity == null)
			{
				UnityEngine.Debug.LogError("GetFreeDiskspaceMByte currActivity is NULL");
				return 0;
			}

			long nSize = 0;
			string strPath = UnityEngine.Application.persistentDataPath;
			// If "Android" occurs past the start of persistentDataPath, the path is cut before the
			// separator preceding it, so "/storage/emulated/0/Android/data/app/files" becomes
			// "/storage/emulated/0" and that path's free space is queried; otherwise external
			// storage is queried.
			int nIndexOfPattern = strPath.IndexOf(msr_pathFilter);
			if (nIndexOfPattern > 0)
			{
				strPath = strPath.Substring(0, nIndexOfPattern - 1);
				nSize = PlatformHelper.AndroidPlayer.CallAndroidFunc<long>("com.velbedor.plugin.utils", "MemoryUtils", "getAvailableMemoryByPath", strPath, true);
			}
			else
			{
				nSize = PlatformHelper.AndroidPlayer.CallAndroidFunc<long>("com.velbedor.plugin.utils", "MemoryUtils", "getExternalStorageAvailableMemory", null, true);
			}
			double dRet = nSize / 1024.0 ;

			return dRet;
		}
		
		/// <summary>
		/// 获取当前设备中RAM空间大小
		/// </summary>
		/// <returns>
		///  RAM空间大小(单位：MB)
		/// </returns>
		public static double GetRAMSizeMByte()
		{
			return 0.0f;
		}
		
		public static string GetMemoryUsage(UnityEngine.Object obj = null){
			// Byte totals are shifted to whole megabytes before becoming floats, so fractions are
			// lost; the object's runtime size is divided by 1024 and reported in kb.
			float nTotalMemory = Profiler.GetTotalAllocatedMemory() >> 20;
			float nReservdeMemory = Profiler.GetTotalReservedMemory() >> 20;
			float nUnusedMemory = Profiler.GetTotalUnusedReservedMemory() >> 20;
			
			float nRuntimeMemory = 0.0f;
			if (obj != null) {
				nRuntimeMemory = Profiler.GetRuntimeMemorySize(obj) / 1024.0f;
			}
			
			return string.Format ("All Alloc:{0} Mb, Reserved:{1} Mb, Unused:{2} Mb, Runtime:{3} kb \r\n", nTotalMemory, nReservdeMemory, nUnusedMemory, nRuntimeMemory);
		}
		
		public static string GetFreeDiskspaceMbyte(){
			return GetFreeDiskspaceMByte ().ToString ("0.000") + "MB";
		}
		
		public static string GetRAMSizeMByteStr(){
			return GetRAMSizeMByte ().ToString ("0.000") + "MB";
		}
	}
	
}
