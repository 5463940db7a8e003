/*
 * Samples free memory through MemoryInfoPlugin and sorts it into Low, Middle or High, the levels
 * that GCUtils reads to decide on unloading and collection. Tick adds up frame time and takes a
 * sample once that total reaches the interval, 30 seconds by default. The setters change the
 * interval and the thresholds at runtime.
 */
using Common;
using PelnoTra;
using UnityEngine;

public class MemoryUtils
{
	public enum MemoryLevel
	{
		Low,
		Middle,
		High
	}

	private static float m_fLastGetRAMTime = 0f;

	private static float m_fGetRAMInterval = 30f;

	private static float m_fLowRAMStandard = 30f;

	private static float m_fMidRAMStandard = 80f;

	private static float m_fHighRAMStandard = 150f;

	private static MemoryLevel m_eRAMLevel = MemoryLevel.High;

	private static MemoryLevel m_ePrevRAMLevel = MemoryLevel.High;

	private static float m_fLastRAMValue = 0f;

	public static void SetRAMInterval(float v)
	{
		m_fGetRAMInterval = v;
	}

	public static void SetLowRAMStandard(float f)
	{
		m_fLowRAMStandard = f;
	}

	public static void SetMidRAMStandard(float f)
	{
		m_fMidRAMStandard = f;
	}

	public static void SetHighRAMStandard(float f)
	{
		m_fHighRAMStandard = f;
	}

	public static MemoryLevel memoryLevel
	{
		get
		{
			return m_eRAMLevel;
		}
	}

	public static MemoryLevel lastMemoryLevel
	{
		get
		{
			return m_ePrevRAMLevel;
		}
	}

	public static float lastMemoryValue
	{
		get
		{
			return m_fLastRAMValue;
		}
	}

	/// <summary>
	/// Using the default thresholds, 20 free gives Low and also clears Unity's cache, 50 gives
	/// Middle, and 100 or 200 gives High; the old level is saved first so lastMemoryLevel reports
	/// the level before this sample.
	/// </summary>
	private static void RunGetMemory()
	{
		// Samples once the elapsed time reaches the interval; with 30 s and 0.02 s frames that is
		// every 1,500 frames, and the timer then restarts from zero.
		if (!(m_fGetRAMInterval > m_fLastGetRAMTime))
		{
			m_fLastRAMValue = (float)MemoryInfoPlugin.GetFreeMemoryMByte();
			m_fLastGetRAMTime = 0f;
			m_ePrevRAMLevel = m_eRAMLevel;
			if (m_fLastRAMValue <= m_fLowRAMStandard)
			{
				m_eRAMLevel = MemoryLevel.Low;
				Caching.CleanCache();
			}
			else if (m_fLastRAMValue <= m_fMidRAMStandard)
			{
				m_eRAMLevel = MemoryLevel.Middle;
			}
			else if (m_fLastRAMValue > m_fHighRAMStandard)
			{
				m_eRAMLevel = MemoryLevel.High;
			}
			else
			{
				m_eRAMLevel = MemoryLevel.High;
			}
		}
	}

	private static void OnReflushMemory()
	{
		if (m_eRAMLevel != m_ePrevRAMLevel)
		{
			ModelPathMan.playerEffectLODLevel = (PelroTo.ModelLODLevel)m_eRAMLevel;
		}
	}

	public static void Tick(float delta)
	{
		m_fLastGetRAMTime += delta;
		RunGetMemory();
	}
}
