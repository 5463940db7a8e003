/*
 * Tracks remaining skill cooldowns as a flat list of id and time pairs with linear lookup; uint
 * ids are cast to int and share the int entries.
 */
using System;
using System.Collections.Generic;

namespace PelnoTra
{
	public class SkillCDItem : IComparable<SkillCDItem>
	{
		public int id;
		public double cd;

		public SkillCDItem(int _id, double _cd)
		{
			id = _id;
			cd = _cd;
		}

		/// <summary>
		/// Orders by id only and ignores the cooldown.
		/// </summary>
		public int CompareTo(SkillCDItem other)
		{
			return id.CompareTo(other.id);
		}
	}

	public class SkillCDInfo
	{
		public List<SkillCDItem> items { get { return m_info; } }
		private List<SkillCDItem> m_info = new List<SkillCDItem>();

		public void Clear()
		{
			m_info.Clear();
		}

		public void Set(uint id, double cd)
		{
			Set((int)id, cd);
		}

		/// <summary>
		/// Updates the entry if the id exists and otherwise appends one, so an id added through Set
		/// appears only once.
		/// </summary>
		public void Set(int id, double cd)
		{
			int index = IndexOf(id);
			if (index != -1)
			{
				m_info[index].cd = cd;
			}
			else
			{
				m_info.Add(new SkillCDItem(id, cd));
			}
		}

		/// <summary>
		/// Unlike Set, this never adds an entry.
		/// </summary>
		public bool TrySet(int id, double cd)
		{
			int index = IndexOf(id);
			if (index != -1)
			{
				m_info[index].cd = cd;
				return true;
			}

			return false;
		}

		public bool ContainsKey(int id)
		{
			return IndexOf(id) != -1;
		}

		public bool Contains(int id)
		{
			return IndexOf(id) != -1;
		}

		public bool Contains(uint id)
		{
			return IndexOf((int)id) != -1;
		}

		public int IndexOf(uint id)
		{
			return IndexOf((int)id);
		}

		public int IndexOf(int id)
		{
			for (int i = 0, cnt = m_info.Count; i < cnt; i++)
			{
				SkillCDItem item = m_info[i];
				if (item.id == id)
					return i;
			}

			return -1;
		}

		public SkillCDItem Get(int id)
		{
			int index = IndexOf(id);
			if (index != -1)
			{
				return m_info[index];
			}
			else
			{
				return null;
			}
		}

		public double GetCD(uint id)
		{
			return GetCD((int)id);
		}

		/// <summary>
		/// A missing id reads as 0, the same value as a finished cooldown.
		/// </summary>
		public double GetCD(int id)
		{
			int index = IndexOf(id);
			if (index != -1)
			{
				return m_info[index].cd;
			}
			else
			{
				return 0;
			}
		}

		public void Remove(int id)
		{
			int index = IndexOf(id);
			if (index != -1)
			{
				// Swaps the match with the last entry and removes the end, which avoids shifting
				// items but changes the list order.
				int lastIndex = m_info.Count - 1;
				if (index != lastIndex)
				{
					SkillCDItem temp = m_info[lastIndex];
					m_info[lastIndex] = m_info[index];
					m_info[index] = temp;
				}

				m_info.RemoveAt(lastIndex);
			}
		}

		public void Update(double dtMS)
		{
			for (int i = 0, cnt = m_info.Count; i < cnt; i++)
			{
				SkillCDItem item = m_info[i];
				if (item.cd > 0)
				{
					// Time is in the same unit as dtMS and stops at 0: 150 minus 200 gives 0, not
					// -50.
					item.cd -= dtMS;
					if (item.cd < 0)
					{
						item.cd = 0;
					}
				}
			}
		}
	}
}
