using System;
using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Keyed cache whose entries are dropped once unused for longer than the idle time, at a sweep
	/// the sweeping strategy allows (or a forced one); the drop callback hears of each dropped
	/// value.
	/// </summary>
	public class DataCache<TKey, TValue>
	{
		private class Entry
		{
			public TValue value;
			public int lastUsedMS;
		}

		private Dictionary<TKey, Entry> m_entries;
		private int m_idleTimeMS;
		private GcSweepingStrategy m_strategy;
		private Action<TValue> m_onDrop;
		private Predicate<TValue> m_droppable;
		private List<TKey> m_dropKeys = new List<TKey>();

		/// <summary>
		/// comparer: null for the key type's default; strategy: null sweeps only when forced;
		/// droppable: null lets every idle value go.
		/// </summary>
		public DataCache(int idleTimeMS, IEqualityComparer<TKey> comparer, GcSweepingStrategy strategy, Action<TValue> onDrop, Predicate<TValue> droppable)
		{
			m_idleTimeMS = idleTimeMS;
			m_entries = new Dictionary<TKey, Entry>(comparer);
			m_strategy = strategy;
			m_onDrop = onDrop;
			m_droppable = droppable;
		}

		public void Add(TKey key, TValue value)
		{
			Entry entry = new Entry();
			entry.value = value;
			entry.lastUsedMS = Utils.GetSystemTicksMS();
			m_entries.Add(key, entry);
		}

		/// <summary>
		/// Finds the value and marks it used; with sweep, first drops what has been idle too long
		/// if the strategy allows it now.
		/// </summary>
		public bool TryGetValue(TKey key, out TValue value, bool sweep)
		{
			if (sweep)
			{
				Sweep(false);
			}
			Entry entry;
			if (m_entries.TryGetValue(key, out entry))
			{
				entry.lastUsedMS = Utils.GetSystemTicksMS();
				value = entry.value;
				return true;
			}
			value = default(TValue);
			return false;
		}

		public void ForEachValue(Action<TValue> func)
		{
			foreach (Entry entry in m_entries.Values)
			{
				func(entry.value);
			}
		}

		public void ForEach<TArg>(Action<TKey, TValue, TArg> func, TArg arg)
		{
			foreach (KeyValuePair<TKey, Entry> pair in m_entries)
			{
				func(pair.Key, pair.Value.value, arg);
			}
		}

		/// <summary>
		/// Drops the entries unused for longer than the idle time, when forced or when the
		/// strategy allows it.
		/// </summary>
		public void Sweep(bool force)
		{
			if (!force && (m_strategy == null || !m_strategy.Sweepable()))
			{
				return;
			}
			int now = Utils.GetSystemTicksMS();
			foreach (KeyValuePair<TKey, Entry> pair in m_entries)
			{
				if (now - pair.Value.lastUsedMS > m_idleTimeMS && (m_droppable == null || m_droppable(pair.Value.value)))
				{
					m_dropKeys.Add(pair.Key);
				}
			}
			for (int i = 0; i < m_dropKeys.Count; i++)
			{
				TValue value = m_entries[m_dropKeys[i]].value;
				m_entries.Remove(m_dropKeys[i]);
				if (m_onDrop != null)
				{
					m_onDrop(value);
				}
			}
			m_dropKeys.Clear();
		}
	}
}
