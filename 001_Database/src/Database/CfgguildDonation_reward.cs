/*
 * Holds the guild donation reward table, building row objects from the shared config buffer only
 * when first needed. FillBinary reads just the row count and a per-row index of key id and byte
 * offset into static arrays. Get, CacheAll and GetDataByGroupAndStar call ReadRow, which seeks
 * ConfigManager.baAll to a row's offset and decodes its fields. ReadRow then runs ParseEx to
 * flatten the item and money arrays into the Rewards list. FillBinary must run before any lookup,
 * because it creates every static array.
 */
using System.Collections.Generic;

namespace Database
{
	public class CfgguildDonation_reward
	{ 

		public const string fileName="guildDonation_reward";

		private static CfgguildDonation_reward[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private static int readedRowCount=0;
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// ID
		/// </summary>
		public int groupid { get{ return m_groupid; } }

		/// <summary>
		/// 任务星级
		/// </summary>
		public int  task_star { get{ return m_task_star; } }

		/// <summary>
		/// 物品道具奖励
		/// </summary>
		public int[][]  reward_item1 { get{ return m_reward_item1; } }

		/// <summary>
		/// 货币奖励[0]:r,gold  1:[1,coin]
		/// </summary>
		public int[][]  reward_money { get{ return m_reward_money; } }



		public static CfgguildDonation_reward  Get(int id)
		{ 
			// Linear scan of the key array, so cost grows with row count. The first matching id
			// wins, and an unknown id returns null.
			for(int i=0;i<_rowCount;i++) 
			{
				if(arrID[i]==id) 
				{
					if(arrData[i]==null) {
						ReadRow(arrID[i],i,arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null; 
		}
		public static CfgguildDonation_reward[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount { get{ return _rowCount;} }


		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount) {
				return true;
			}
			for(int i=0; i<_rowCount; i++) 
			{				
				if(arrData[i]==null) {
					ReadRow(arrID[i],i,arrRowDataPosition[i]);
				}
			}
			return true;
		}

		//对这个文件 执行重要更新后调用。。比如热更新后
		internal static void Clear () 
		{
			arrData = null;
			readedRowCount=0;
		}


		//Static Functions


		internal static void FillBinary (ByteArray ba)
		{
			// Reads the row count, then the string block length, skipping the block but keeping
			// its start. Next come a key-column flag, one more int that is skipped, an (id,
			// offset) pair per row, and finally the row-data size and block.
			_rowCount=ba.Read_int();
			var strLen=ba.Read_int();	
			stringDataOffset=ba.position;	
			ba.position+=strLen;
			
			hasKeyColumn=(ba.Read_int()==1);
			ba.Read_int();

			arrID=new int[_rowCount];
			arrRowDataPosition=new int[_rowCount];
			arrData=new CfgguildDonation_reward[_rowCount];

			int i;
			for(i=0; i<_rowCount; i++) 
			{
				arrID[i]=ba.Read_int();
				arrRowDataPosition[i]=ba.Read_int();
			}
			int allRowDataSize=ba.Read_int();
			tableDataOffset=ba.position;
			ba.position+=allRowDataSize;
			//行数据 只读取行数据头 数据等真正用到再读取

		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex],rowIndex,arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id,int rowIndex,int dataPosition)
		{
			if(tableDataOffset==-1) {
				return; 
			}
			readedRowCount++;
			ByteArray ba=ConfigManager.baAll;
			// Offsets are relative to the row-data block. With tableDataOffset 400 and
			// dataPosition 36, decoding starts at byte 436, so rows can be built in any order.
			ba.position=tableDataOffset+dataPosition;

			CfgguildDonation_reward data=new CfgguildDonation_reward();
			arrData[rowIndex]=data;
			data.m_groupid = id;

			data.m_task_star = ba.Read_int();
			data.m_reward_item1 = ba.Read_int_array_2d();
			data.m_reward_money = ba.Read_int_array_2d();

			//生成完用来解析工具自己的struction 其他bean能直接引用该数据
			ParseEx (data);
		}


		//属性
		/// <summary>
		/// ID
		/// </summary>
		
		private int m_groupid=0;
		/// <summary>
		/// 任务星级
		/// </summary>
		
		private int m_task_star=0;
		/// <summary>
		/// 物品道具奖励
		/// </summary>
		
		private int[][] m_reward_item1;
		/// <summary>
		/// 货币奖励[0]:r,gold  1:[1,coin]
		/// </summary>
		
		private int[][] m_reward_money;
		

		/// <summary>
		/// Clears the list first so it holds only this row's rewards. Each non-empty entry gives
		/// [0] as id and [1] as count, with items as type 1 and money as type 0, and items listed
		/// before money. Example: reward_item1 [[1001,5],[]] and reward_money [[1,200]] give
		/// (1001,5,1) then (1,200,0).
		/// </summary>
		private static void ParseEx(CfgguildDonation_reward data){
			Donation_reward reward = null;
			data.rewards.Clear ();
			for (int i = 0; i < data.reward_item1.Length; i++) {
				if(data.reward_item1[i].Length==0)
					continue;
				reward = new Donation_reward(data.reward_item1[i][0],data.reward_item1[i][1],1);
				data.rewards.Add(reward);
			}

			for (int i = 0; i < data.reward_money.Length; i++) {
				if(data.reward_money[i].Length==0)
					continue;
				reward = new Donation_reward(data.reward_money[i][0],data.reward_money[i][1],0);
				data.rewards.Add(reward);
			}

		}

		public class Donation_reward{
			public int id;
			public int count;
			public int type;
			public Donation_reward(int _id,int _count,int _type){
				this.id = _id;
				this.count = _count;
				this.type = _type;
			}
		}
		public List<Donation_reward> Rewards{
			get{ return rewards;}
		}
		private List<Donation_reward> rewards = new List<Donation_reward> ();
		/// <summary>
		/// CacheAll runs first because the loop reads arrData[i] fields without a null check.
		/// Returns the first row matching both values, otherwise null; groupid is filled from the
		/// row's key id.
		/// </summary>
		public static CfgguildDonation_reward GetDataByGroupAndStar(int groupID,int taskStar){
			CacheAll ();
			for (int i = 0; i < _rowCount; i++) {
				if(arrData[i].groupid == groupID && arrData[i].task_star == taskStar)
					return arrData[i];
			}
			return null;
		}

	}
} //namespace
