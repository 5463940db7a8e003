using System.Collections.Generic;

namespace Database
{
	/// <summary>
	/// The copies (instanced maps) from the mapsetting table, grouped and ordered for the copy
	/// panels, with what the server tells about them: the best score of each, the stamina, the
	/// stamina bought today and the copy the player is in.
	/// </summary>
	public static class Copy
	{
		/// <summary>
		/// Unlock condition kinds of a copy (mapsetting enter_Conditions).
		/// </summary>
		public enum TCondition
		{
			None = 0,
			Level = 1,
			Item = 2,
		}

		/// <summary>
		/// Copy groups (mapsetting subtype).
		/// </summary>
		public enum TCopyGroup
		{
			ChallengingCopy = 2,
		}

		public class Condition
		{
			public int m_cond;
			public int m_param;
			public int m_difficulty;
		}

		public class CopyData
		{
			public Cfgmapsetting m_map;
			public List<Condition> m_conds = new List<Condition>();
			public int m_highestScore = 0;
			/// <summary>
			/// When the best score was last asked for (Time.time), 0 before.
			/// </summary>
			public float m_lastReqTime = 0f;
		}

		/// <summary>
		/// Stamina; -1 until the server sends it.
		/// </summary>
		public static int actionPoint = -1;
		/// <summary>
		/// Stamina bought today.
		/// </summary>
		public static int buyTimes = 0;

		public static int inMapId = 0;
		public static ulong inMapWaitTime = 0;
		public static ulong inMapDestroyTime = 0;

		private static Dictionary<int, CopyData> s_copys = null;
		private static Dictionary<int, List<CopyData>> s_levelDic = null;

		/// <summary>
		/// Copies by their Instance_group.
		/// </summary>
		public static Dictionary<int, List<CopyData>> CopyLevelDic
		{
			get { return s_levelDic; }
		}

		/// <summary>
		/// Reads the copies out of the mapsetting table (once the tables are loaded).
		/// </summary>
		public static void InitCopyConfig()
		{
			if (s_copys != null)
				return;

			s_copys = new Dictionary<int, CopyData>();
			s_levelDic = new Dictionary<int, List<CopyData>>();
			Cfgmapsetting[] maps = Cfgmapsetting.GetAll();
			if (maps == null)
				return;

			for (int i = 0; i < maps.Length; i++)
			{
				Cfgmapsetting map = maps[i];
				if (map == null || map.type != (int)TMapType.Copy)
					continue;

				CopyData data = new CopyData();
				data.m_map = map;
				if (map.enter_Conditions != (int)TCondition.None)
				{
					Condition cond = new Condition();
					cond.m_cond = map.enter_Conditions;
					cond.m_param = map.enter_Conditions_Param;
					cond.m_difficulty = map.difficulty;
					data.m_conds.Add(cond);
				}
				s_copys[map.id] = data;

				List<CopyData> level;
				if (!s_levelDic.TryGetValue(map.Instance_group, out level))
				{
					level = new List<CopyData>();
					s_levelDic.Add(map.Instance_group, level);
				}
				level.Add(data);
			}
		}

		/// <summary>
		/// Forgets the copies (the tables are loaded again).
		/// </summary>
		public static void ClearData()
		{
			s_copys = null;
			s_levelDic = null;
			actionPoint = -1;
			buyTimes = 0;
			SetInMap(0);
		}

		/// <summary>
		/// Forgets the best scores of the last role.
		/// </summary>
		public static void ResetScore()
		{
			if (s_copys == null)
				return;
			foreach (CopyData data in s_copys.Values)
			{
				data.m_highestScore = 0;
				data.m_lastReqTime = 0f;
			}
		}

		public static CopyData GetCopy(int mapId)
		{
			InitCopyConfig();
			CopyData data;
			s_copys.TryGetValue(mapId, out data);
			return data;
		}

		/// <summary>
		/// The difficulties of a group, easiest first.
		/// </summary>
		public static List<CopyData> GetCopyDiffs(int groupId)
		{
			InitCopyConfig();
			List<CopyData> list;
			if (!s_levelDic.TryGetValue(groupId, out list))
				return new List<CopyData>();
			List<CopyData> diffs = new List<CopyData>(list);
			diffs.Sort((a, b) => a.m_map.difficulty.CompareTo(b.m_map.difficulty));
			return diffs;
		}

		/// <summary>
		/// The copies of one subtype, by Instance_group, each group easiest first.
		/// </summary>
		public static Dictionary<int, List<CopyData>> difficultys(int subtype)
		{
			InitCopyConfig();
			Dictionary<int, List<CopyData>> result = new Dictionary<int, List<CopyData>>();
			foreach (KeyValuePair<int, List<CopyData>> pair in s_levelDic)
			{
				List<CopyData> list = pair.Value.FindAll(d => d.m_map.subtype == subtype);
				if (list.Count == 0)
					continue;
				list.Sort((a, b) => a.m_map.difficulty.CompareTo(b.m_map.difficulty));
				result.Add(pair.Key, list);
			}
			return result;
		}

		/// <summary>
		/// A copy of the given subtype belongs to the panel's group (tab).
		/// </summary>
		public static bool IsMapInGroup(int groupId, int subtype)
		{
			return groupId == subtype;
		}

		public static void SetCopyHightScore(int mapId, int score, float time)
		{
			CopyData data = GetCopy(mapId);
			if (data != null)
			{
				data.m_highestScore = score;
				data.m_lastReqTime = time;
			}
		}

		/// <summary>
		/// The copy the player is in (0: none), with its waiting and closing times.
		/// </summary>
		public static void SetInMap(int mapId, ulong waitTime = 0, ulong destroyTime = 0)
		{
			inMapId = mapId;
			inMapWaitTime = waitTime;
			inMapDestroyTime = destroyTime;
		}
	}
}
