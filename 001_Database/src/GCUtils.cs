/*
 * Time-gates memory housekeeping driven once per frame from ClientProxy: unused asset unloading
 * when MemoryUtils reports Low or Middle, and forced collection only at Low. Each action resets
 * its own timer, and the default gap between runs is 60 seconds.
 */
using Common;

public class GCUtils
{
	private static float m_fUnloadMininumInterval = 60f;

	private static float m_fUnloadCurrentInterval = 0f;

	private static float m_fGCMiniInterval = 60f;

	private static float m_fGCCurrInterval = 0f;

	private static bool m_bPrintCurrMemory = false;

	public static void SetUnloadMininumInterval(float f)
	{
		m_fUnloadMininumInterval = f;
	}

	public static void SetGCMiniInterval(float f)
	{
		m_fGCMiniInterval = f;
	}

	public static void SetIsPrintMemory(bool b)
	{
		m_bPrintCurrMemory = b;
	}

	/// <summary>
	/// Needs strictly more elapsed time than the minimum gap; with 60 s and 0.02 s frames, a
	/// collection can run after about 3,001 frames.
	/// </summary>
	public static void RunGC()
	{
		if (m_fGCMiniInterval < m_fGCCurrInterval)
		{
			m_fGCCurrInterval = 0f;
			if (m_bPrintCurrMemory)
			{
				Singleton<ChatManager>.Instance.SystemMsg("Curr free memory:" + MemoryUtils.lastMemoryValue);
			}
			System.GC.Collect();
		}
	}

	public static void RunUnloadAssets()
	{
		// Low and Middle both satisfy "<= Middle" because the enum counts upward from Low, so
		// assets are never unloaded while the level is High.
		if (m_fUnloadMininumInterval <= m_fUnloadCurrentInterval && MemoryUtils.memoryLevel <= MemoryUtils.MemoryLevel.Middle)
		{
			m_fUnloadCurrentInterval = 0f;
			UnityEngine.Resources.UnloadUnusedAssets();
			ULogFile.sharedInstance.LogErrorEx("RunningLog", "GC-Curr free memory:{0}", MemoryUtils.lastMemoryValue);
		}
	}

	/// <summary>
	/// Both timers keep growing even while the memory level blocks the actions, so an action runs
	/// on the first frame its condition holds once the gap has passed.
	/// </summary>
	public static void Tick(float delta)
	{
		m_fGCCurrInterval += delta;
		m_fUnloadCurrentInterval += delta;
		RunUnloadAssets();
		if (MemoryUtils.memoryLevel == MemoryUtils.MemoryLevel.Low)
		{
			RunGC();
		}
	}
}
