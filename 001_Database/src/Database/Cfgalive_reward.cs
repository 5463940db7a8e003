//this file is auto created by cst, don't edit it 
using System.Collections.Generic;
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance is one row of the "alive_reward" table. After its columns are read, the row
	/// also gets a list of (id, num) pairs built from its two item slots.
	/// </summary>
	public class Cfgalive_reward
	{ 
		public const string fileName = "alive_reward"; 
		private static Cfgalive_reward[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_id; 
		private int m_itemId1; 
		private int m_itemNum1; 
		private int m_itemId2; 
		private int m_itemNum2; 

		/// <summary>
		/// Each row owns a separate list, created with the instance and filled once by ParseEx.
		/// </summary>
		List<AliveReward> m_rewards = new List<AliveReward>();

		#region	附加方法
		/// <summary>
		/// Always adds exactly two entries, slot 1 then slot 2, whatever their values. A zero item
		/// id in slot 2 still yields a second entry.
		/// </summary>
		private static void ParseEx(Cfgalive_reward data)
		{	
			AliveReward ar = new AliveReward(data.itemId1, data.itemNum1);
			data.m_rewards.Add(ar);

			ar = new AliveReward(data.itemId2, data.itemNum2);
			data.m_rewards.Add(ar);
		}
		#endregion
		
		public int id { get { return m_id; } } 
		public int itemId1 { get { return m_itemId1; } } 
		public int itemNum1 { get { return m_itemNum1; } } 
		public int itemId2 { get { return m_itemId2; } } 
		public int itemNum2 { get { return m_itemNum2; } } 


		public static Cfgalive_reward Get(int v) 
		{ 
			for(int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null; 
		}

		public static Cfgalive_reward[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } } 
		
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i = 0; i < _rowCount; i++)
			{
                if (arrData[i] == null)
                {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
			}
			return true;
		}

		internal static void Clear() 
		{ 
			arrData = null;
			readedRowCount = 0;
		} 

		internal static void FillBinary(ByteArray ba) 
		{ 
			_rowCount = ba.Read_int(); 


			int strSize = ba.Read_int(); 
			stringDataOffset = ba.position; 
			ba.position += strSize; 

			hasKeyColumn = ba.Read_int() == 1; 
			int lengthOfID = ba.Read_int(); 

			arrID = new int[_rowCount]; 
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgalive_reward[_rowCount]; 

			for (int i = 0; i < _rowCount; i++) 
			{ 
				arrID[i] = ba.Read_int(); 
				arrRowDataPosition[i] = ba.Read_int(); 
			} 

			int dataSize = ba.Read_int(); 
			tableDataOffset = ba.position; 
			ba.position += dataSize; 

		} 

		private static void ReadRow(int rowIndex) 
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll; 
			ba.position = tableDataOffset + dataPosition; 

			Cfgalive_reward data;
			data = new Cfgalive_reward(); 
			arrData[rowIndex] = data; 
			data.m_id = id; 
			data.m_itemId1 = ba.Read_int(); 
			data.m_itemNum1 = ba.Read_int(); 
			data.m_itemId2 = ba.Read_int(); 
			data.m_itemNum2 = ba.Read_int(); 

			// Must run after the four item columns are set, because ParseEx reads them through the
			// getters.
			ParseEx(data);
		} 

		/// <summary>
		/// Returns the row's own list, so adding or removing entries changes the cached row.
		/// </summary>
		public List<AliveReward> Rewards{
			get{
				return m_rewards;
			}
		}

		/// <summary>
		/// 根据排名获取活动奖励
		/// </summary>
		/// <param name="rank">Rank.</param>
		public static Cfgalive_reward GetCfgalive_reward(int rank)
		{
			if(!Cfgalive_reward.CacheAll())
			{
				return null;
			}

			Cfgalive_reward item = null;
			// Treats each id as the upper bound of a rank band and returns the first row in stored
			// order whose id is at least rank. For example, ids 3, 10, 50 give row 3 for rank 3,
			// row 10 for rank 7, and null for rank 60. The bands only work if rows are stored in
			// ascending id order.
			for(int i=0;i<_rowCount;++i)
			{
				item = Cfgalive_reward.arrData[i];
				if(rank<=item.id)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// A plain item id and count pair. The parameterless constructor leaves both at 0.
		/// </summary>
		public class AliveReward{
			public int id;
			public int num;

			public AliveReward(){
			}

			public AliveReward(int _id,int _num){
				id = _id;
				num = _num;
			}
		}
	} 
} 
