/*
 * Holds an id-keyed table of group-buy entries. Each entry has a group, a display threshold, a
 * localized name, an icon path, a quality, two prices, five rebate tiers of count and price, five
 * item id and count pairs, and a score. It uses the same on-demand loading as the other tables.
 * FillBinary indexes the rows and ReadRow builds one object per row when it is first needed. The
 * name is decoded while the row is built, but the icon text is fetched from the string section
 * only on its first read.
 */
namespace Database
{
	/// <summary>
	/// 奖励预购物品
	/// </summary>
	public class Cfggroup_buy
	{
				/// <summary>
		/// 构造函数
		/// </summary>
		public Cfggroup_buy()
		{
			
		}
		
		private static int readedRowCount = 0;
		
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static Cfggroup_buy[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		public const string fileName = "group_buy";
		
		// 活动所用id
		private int m_id;
		/// <summary>
		/// 活动所用id
		/// </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		
		// 集团id
		private int m_group;
		/// <summary>
		/// 集团id
		/// </summary>
		public int group
		{
			get
			{
				return m_group;
			}
		}
		
		// 展示物品所需集团人数
		private int m_collect_num;
		/// <summary>
		/// 展示物品所需集团人数
		/// </summary>
		public int collect_num
		{
			get
			{
				return m_collect_num;
			}
		}
		
		// 物品名称
		private string m_product_name;
		/// <summary>
		/// 物品名称
		/// </summary>
		public string product_name
		{
			get
			{
				return m_product_name;
			}
		}
		
		// 物品图片
		private string m_product_icon;
		/// <summary>
		/// Holds -1 for no icon, -2 once the text has been read, and otherwise an offset from
		/// stringDataOffset.
		/// </summary>
		private int m_product_icon_ba_pos;
		/// <summary>
		/// 物品图片
		/// </summary>
		public string product_icon
		{
			get
			{
				// Example: if the stored offset is 40 and stringDataOffset is 500, the icon text
				// is read at 540. Setting the offset to -2 afterward makes later reads return the
				// same string without touching the buffer.
				if (m_product_icon_ba_pos != -2)
				{
					if (m_product_icon_ba_pos == -1)
					{
						m_product_icon = "";
					}
					else
					{
						 ByteArray ba = ConfigManager.baAll;
						 ba.position = stringDataOffset + m_product_icon_ba_pos;
						 m_product_icon = ba.Read_string();
					}
					m_product_icon_ba_pos = -2;
				}
				return m_product_icon;
			}
		}
		
		// 物品等级
		private int m_product_quality;
		/// <summary>
		/// 物品等级
		/// </summary>
		public int product_quality
		{
			get
			{
				return m_product_quality;
			}
		}
		
		// 单个物品价格
		private int m_price;
		/// <summary>
		/// 单个物品价格
		/// </summary>
		public int price
		{
			get
			{
				return m_price;
			}
		}
		
		// 真实价格
		private int m_true_price;
		/// <summary>
		/// 真实价格
		/// </summary>
		public int true_price
		{
			get
			{
				return m_true_price;
			}
		}
		
		// 返利档位1（默认值-1为无值）
		private int m_rebate1_num;
		/// <summary>
		/// 返利档位1（默认值-1为无值）
		/// </summary>
		public int rebate1_num
		{
			get
			{
				return m_rebate1_num;
			}
		}
		
		// 返利档位1对应价格（默认值-1为无值）
		private int m_rebate1_price;
		/// <summary>
		/// 返利档位1对应价格（默认值-1为无值）
		/// </summary>
		public int rebate1_price
		{
			get
			{
				return m_rebate1_price;
			}
		}
		
		// 返利档位2（默认值-1为无值）
		private int m_rebate2_num;
		/// <summary>
		/// 返利档位2（默认值-1为无值）
		/// </summary>
		public int rebate2_num
		{
			get
			{
				return m_rebate2_num;
			}
		}
		
		// 返利档位2对应价格（默认值-1为无值）
		private int m_rebate2_price;
		/// <summary>
		/// 返利档位2对应价格（默认值-1为无值）
		/// </summary>
		public int rebate2_price
		{
			get
			{
				return m_rebate2_price;
			}
		}
		
		// 返利档位3（默认值-1为无值）
		private int m_rebate3_num;
		/// <summary>
		/// 返利档位3（默认值-1为无值）
		/// </summary>
		public int rebate3_num
		{
			get
			{
				return m_rebate3_num;
			}
		}
		
		// 返利档位3对应价格（默认值-1为无值）
		private int m_rebate3_price;
		/// <summary>
		/// 返利档位3对应价格（默认值-1为无值）
		/// </summary>
		public int rebate3_price
		{
			get
			{
				return m_rebate3_price;
			}
		}
		
		// 返利档位4（默认值-1为无值）
		private int m_rebate4_num;
		/// <summary>
		/// 返利档位4（默认值-1为无值）
		/// </summary>
		public int rebate4_num
		{
			get
			{
				return m_rebate4_num;
			}
		}
		
		// 返利档位4对应价格（默认值-1为无值）
		private int m_rebate4_price;
		/// <summary>
		/// 返利档位4对应价格（默认值-1为无值）
		/// </summary>
		public int rebate4_price
		{
			get
			{
				return m_rebate4_price;
			}
		}
		
		// 返利档位5（默认值-1为无值）
		private int m_rebate5_num;
		/// <summary>
		/// 返利档位5（默认值-1为无值）
		/// </summary>
		public int rebate5_num
		{
			get
			{
				return m_rebate5_num;
			}
		}
		
		// 返利档位5对应价格（默认值-1为无值）
		private int m_rebate5_price;
		/// <summary>
		/// 返利档位5对应价格（默认值-1为无值）
		/// </summary>
		public int rebate5_price
		{
			get
			{
				return m_rebate5_price;
			}
		}
		
		// 物品id1
		private int m_item1_id;
		/// <summary>
		/// 物品id1
		/// </summary>
		public int item1_id
		{
			get
			{
				return m_item1_id;
			}
		}
		
		// 物品id1对应数量
		private int m_item1_num;
		/// <summary>
		/// 物品id1对应数量
		/// </summary>
		public int item1_num
		{
			get
			{
				return m_item1_num;
			}
		}
		
		// 物品id2
		private int m_item2_id;
		/// <summary>
		/// 物品id2
		/// </summary>
		public int item2_id
		{
			get
			{
				return m_item2_id;
			}
		}
		
		// 物品id2对应数量
		private int m_item2_num;
		/// <summary>
		/// 物品id2对应数量
		/// </summary>
		public int item2_num
		{
			get
			{
				return m_item2_num;
			}
		}
		
		// 物品id3
		private int m_item3_id;
		/// <summary>
		/// 物品id3
		/// </summary>
		public int item3_id
		{
			get
			{
				return m_item3_id;
			}
		}
		
		// 物品id3对应数量
		private int m_item3_num;
		/// <summary>
		/// 物品id3对应数量
		/// </summary>
		public int item3_num
		{
			get
			{
				return m_item3_num;
			}
		}
		
		// 物品id4
		private int m_item4_id;
		/// <summary>
		/// 物品id4
		/// </summary>
		public int item4_id
		{
			get
			{
				return m_item4_id;
			}
		}
		
		// 物品id4对应数量
		private int m_item4_num;
		/// <summary>
		/// 物品id4对应数量
		/// </summary>
		public int item4_num
		{
			get
			{
				return m_item4_num;
			}
		}
		
		// 物品id5
		private int m_item5_id;
		/// <summary>
		/// 物品id5
		/// </summary>
		public int item5_id
		{
			get
			{
				return m_item5_id;
			}
		}
		
		// 物品id5对应数量
		private int m_item5_num;
		/// <summary>
		/// 物品id5对应数量
		/// </summary>
		public int item5_num
		{
			get
			{
				return m_item5_num;
			}
		}
		
		// 积分
		private int m_score;
		/// <summary>
		/// 积分
		/// </summary>
		public int score
		{
			get
			{
				return m_score;
			}
		}
		
		/// <summary>
		/// Searches the keys from the start and builds a row the first time its key is found; an
		/// unknown id returns null.
		/// </summary>
		public static Cfggroup_buy Get(int v)
		{
			for (int i = 0; i < _rowCount; ++i)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}				
			}
			return null;
		}
		public static Cfggroup_buy[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		/// <summary>
		/// Builds every row not yet built; a row is built here only if its slot is still null.
		/// </summary>
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			
			for (int i = 0; i < _rowCount; ++i)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		/// <summary>
		/// Resets the built rows and the counter, but keeps _rowCount and the offset index.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// The string section start kept here is what product_icon later adds its per-row offset
		/// to.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			// int cnt
			_rowCount = ba.Read_int();
			
			// stringLength
			int serverStringOffsetDelta = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += serverStringOffsetDelta;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			// tableLength
			ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			
			arrData = new Cfggroup_buy[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			// int tableDataLength
			int tableDataLength = ba.Read_int();
			
			tableDataOffset = ba.position;
			ba.position += tableDataLength;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		/// <summary>
		/// Reads 28 columns after the key, in a fixed order that must match the binary layout.
		/// Adding or moving a column needs the same change in the data.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			
			Cfggroup_buy data = new Cfggroup_buy();
			arrData[rowIndex] = data;
			data.m_id = id;
			data.m_group = ba.Read_int();
			data.m_collect_num = ba.Read_int();
			// The name is decoded now with Read_localize, unlike the icon, which stores only an
			// offset.
			data.m_product_name = ba.Read_localize();
			data.m_product_icon_ba_pos = ba.Read_int();
			data.m_product_quality = ba.Read_int();
			data.m_price = ba.Read_int();
			data.m_true_price = ba.Read_int();
			// Each rebate tier is read as a count followed by its price, tiers 1 through 5.
			data.m_rebate1_num = ba.Read_int();
			data.m_rebate1_price = ba.Read_int();
			data.m_rebate2_num = ba.Read_int();
			data.m_rebate2_price = ba.Read_int();
			data.m_rebate3_num = ba.Read_int();
			data.m_rebate3_price = ba.Read_int();
			data.m_rebate4_num = ba.Read_int();
			data.m_rebate4_price = ba.Read_int();
			data.m_rebate5_num = ba.Read_int();
			data.m_rebate5_price = ba.Read_int();
			// Each item is read as an id followed by its count, items 1 through 5.
			data.m_item1_id = ba.Read_int();
			data.m_item1_num = ba.Read_int();
			data.m_item2_id = ba.Read_int();
			data.m_item2_num = ba.Read_int();
			data.m_item3_id = ba.Read_int();
			data.m_item3_num = ba.Read_int();
			data.m_item4_id = ba.Read_int();
			data.m_item4_num = ba.Read_int();
			data.m_item5_id = ba.Read_int();
			data.m_item5_num = ba.Read_int();
			// The score is the last column in the row.
			data.m_score = ba.Read_int();
		}
	}
}
