/*
 * Loads the home_area table from a binary buffer and builds area geometry from it. FillBinary
 * indexes the table once, recording row ids, per-row offsets and where the string and row blocks
 * begin. ReadRow then parses each row from ConfigManager.baAll the first time Get, CacheAll or a
 * query needs it. The extension region turns area_position into plantation block positions with
 * parallel info vectors. It also builds a breed-area polygon with edge normals, centre and
 * bounding box, which IsInBreedArea and GetRandomBreedAreaPoint test against. The query helpers
 * cache every row first and then filter by type, level, id or home level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Database
{
	/// <summary>表格配置：安土</summary>
	public class Cfghome_area
	{

		#region 表格天生就有的
		public const string fileName = "home_area";
		static private Cfghome_area[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		/// <summary>
		/// Offset of each row relative to tableDataOffset, in the same order as arrID, so index i
		/// of both arrays describes the same row.
		/// </summary>
		static private int[] arrRowDataPosition;

		private int m_id;
		private int m_type;
		private int m_level;
		private string m_name;
		private int m_homelevel;
		private int[][] m_materials;
		private int[][] m_coin_cost;
		private float[][] m_area_position;
		private int m_position_parm;
		private int[] m_area_limit;
		private int[] m_area_cost;
		public int id { get { return m_id; } }
		public int type { get { return m_type; } }
		public int level { get { return m_level; } }
		public string name { get { return m_name; } }
		public int homelevel { get { return m_homelevel; } }
		public int[][] materials { get { return m_materials; } }
		public int[][] coin_cost { get { return m_coin_cost; } }
		public float[][] area_position { get { return m_area_position; } }
		public int position_parm { get { return m_position_parm; } }
		public int[] area_limit { get { return m_area_limit; } }
		public int[] area_cost { get { return m_area_cost; } }

		/// <summary>
		/// Scans arrID linearly and stops at the first match, so with duplicate ids only the
		/// earliest row is reachable. The row is parsed on first access and reused afterwards; an
		/// unknown id returns null.
		/// </summary>
		static public Cfghome_area Get(int v)
		{
			for (int i = 0; i < _rowCount; i++)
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

		static public Cfghome_area[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		static public int rowCount
		{
			get
			{
				return _rowCount;
			}
		}

		/// <summary>
		/// readedRowCount grows by one per parsed row, so once it reaches _rowCount every row has
		/// been read and the loop is skipped. If no table data was loaded, ReadRow returns early
		/// and the entries stay null. The result is true in every case.
		/// </summary>
		static public bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;//如果已经全部加载过一次，就退出

			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}

			return true;
		}

		/// <summary>
		/// Drops the parsed rows and resets the counter. Only FillBinary allocates arrData again.
		/// </summary>
		static internal void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// Reads the header in this order: row count, string-block length, string block (skipped,
		/// start kept in stringDataOffset), key-column flag, id type, one id/offset pair per row,
		/// row-block length, row block (skipped, start kept in tableDataOffset). ReadRow later
		/// seeks ConfigManager.baAll to these offsets, so they only make sense if that buffer holds
		/// the same bytes.
		/// </summary>
		static internal void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int length = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += length;
			hasKeyColumn = ba.Read_int() == 1;
			int IDType = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfghome_area[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int length2 = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += length2;
		}

		static private void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Seeks the shared buffer to tableDataOffset plus the row's own offset before reading, so
		/// calls in any order parse correctly. The read order must match the column order in the
		/// binary row.
		/// </summary>
		static private void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;//如果文件夹里没有这个文件，则无法读取

			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			var instance = new Cfghome_area();
			arrData[rowIndex] = instance;
			instance.m_id = id;
			instance.m_type = ba.Read_int();
			instance.m_level = ba.Read_int();
			instance.m_name = ba.Read_localize();
			instance.m_homelevel = ba.Read_int();
			instance.m_materials = ba.Read_int_array_2d();
			instance.m_coin_cost = ba.Read_int_array_2d();
			instance.m_area_position = ba.Read_float_array_2d();
			instance.m_position_parm = ba.Read_int();
			instance.m_area_limit = ba.Read_int_array();
			instance.m_area_cost = ba.Read_int_array();
		}
		#endregion

		/// <summary>
		/// Counts parsed rows for CacheAll's early exit.
		/// </summary>
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;

		#region 扩展模块
		/// <summary>
		/// Two parallel lists are filled together, so index k of the position list pairs with index
		/// k of the info list.
		/// </summary>
		private static List<Vector2> _listPlantationBlockPos;
		private static List<Vector3> _listPlantationBlockInfo;
		public static List<Vector2> listPlantationBlockPos
		{
			get
			{
				if(_listPlantationBlockPos == null)
				{
					// Every row must be parsed before arrData[i] is dereferenced below.
					CacheAll();
					_listPlantationBlockPos = new List<Vector2>();
					_listPlantationBlockInfo = new List<Vector3>();
					for(int i =0; i < _rowCount; i++)
					{
						int posparam = arrData[i].position_parm;
						// position_parm values below 1 are raised to 1, e.g. 0 or -3 become 1.
						posparam = posparam < 1 ? 1:posparam;
						if(arrData[i].type == 3 &&
							arrData[i].area_position != null &&
							arrData[i].area_position.Length != 0 &&
							arrData[i].level == 1)
						{

							for(int j = 0; j < arrData[i].area_position.Length; j++)
							{
								var pos = new Vector2(
									arrData[i].area_position[j][0],
									arrData[i].area_position[j][1]);

								_listPlantationBlockPos.Add(pos);
								// Info packs the row id, the 1-based vertex index and the clamped
								// parameter, e.g. the second vertex of row id 12 with parameter 0
								// gives (12, 2, 1).
								_listPlantationBlockInfo.Add(
									new Vector3(
									arrData[i].id,
									j+1,
									posparam
									));
							}
							
						}
					}
				}
				
				return _listPlantationBlockPos;
			}
		}

		public static List<Vector3> listPlantationBlockInfo
		{
			get
			{
				// Reading the position list builds both lists, so this call ensures
				// _listPlantationBlockInfo exists.
				var temp = listPlantationBlockPos;
				return _listPlantationBlockInfo;
			}
		}

		private static Vector4 _breedAreaBorder;//X: leftborder Y: rightborder Z:down W:Up
		private static Vector2 _breedAreaCenter;
		/// <summary>
		/// Interleaved list: even index 2i holds vertex i of row id 3 at level 1, and odd index
		/// 2i+1 holds the normal of the edge from vertex i to the next one.
		/// </summary>
		private static List<Vector2> _listBreedAreaVctr;
		public static List<Vector2> listBreedAreaVctr
		{
			get
			{
				if (_listBreedAreaVctr == null)
				{
					_breedAreaBorder = Vector4.zero;
					int length = 0;
					_breedAreaCenter = Vector2.zero;
					_listBreedAreaVctr = new List<Vector2>();
					var geometry =  GetByIdAndLevel(3,1);


					for (int i = 0; i < geometry.area_position.Length; i++)
					{

						// Each iteration appends the vertex and then its normal, so the vertex
						// just added sits at i*2.
						_listBreedAreaVctr.Add(new Vector2(geometry.area_position[i][0],geometry.area_position[i][1]));
						
						_breedAreaCenter += _listBreedAreaVctr[i*2];
						length ++ ;
						if (i == 0)
						{
							_breedAreaBorder = new Vector4(
								_listBreedAreaVctr[i*2].x,
								_listBreedAreaVctr[i*2].x,
								_listBreedAreaVctr[i*2].y,
								_listBreedAreaVctr[i*2].y);
						}
						else
						{
							if (_listBreedAreaVctr[i*2].x < _breedAreaBorder.x) _breedAreaBorder.x = _listBreedAreaVctr[i*2].x;
							if (_listBreedAreaVctr[i*2].x > _breedAreaBorder.y) _breedAreaBorder.y = _listBreedAreaVctr[i*2].x;
							if (_listBreedAreaVctr[i*2].y < _breedAreaBorder.z) _breedAreaBorder.z = _listBreedAreaVctr[i*2].y;
							if (_listBreedAreaVctr[i*2].y > _breedAreaBorder.w) _breedAreaBorder.w = _listBreedAreaVctr[i*2].y;
						}

						Vector2 localNorm = Vector2.zero;
						// The last vertex's edge wraps back to vertex 0, which closes the polygon.
						if (i == geometry.area_position.Length - 1)
						{
							localNorm = new Vector2(
								geometry.area_position[0][0] - geometry.area_position[i][0],
								geometry.area_position[0][1] - geometry.area_position[i][1]
								);
						}
						else
						{
							localNorm = new Vector2(
								geometry.area_position[i+1][0] - geometry.area_position[i][0],
								geometry.area_position[i+1][1] - geometry.area_position[i][1]
							);
						}

						// Rotates the edge (dx, dy) to (dy, -dx), which points to the right of the
						// edge direction. For the square (0,0),(0,1),(1,1),(1,0), the first edge
						// (0,1) gives the normal (1,0), pointing inside.
						localNorm = new Vector2(localNorm.y,-localNorm.x);
						_listBreedAreaVctr.Add(localNorm);
					}

					// The centre is the plain average of the vertices, e.g. (0.5, 0.5) for the
					// unit square above.
					_breedAreaCenter/=length;


				}
				
				return _listBreedAreaVctr;
			}
		}

		public static Vector2 breedAreaCenter
		{
			get
			{
				var temp = listBreedAreaVctr;
				return _breedAreaCenter;
			}
		}

		/// <summary>
		/// Accessing the list forces the build that fills the border. For the unit square the
		/// border is (0, 1, 0, 1) as minX, maxX, minY, maxY.
		/// </summary>
		public static Vector4 breedAreaBorder
		{
			get
			{
				 var temp = listBreedAreaVctr;
				return _breedAreaBorder;
			}
		}


		/// <summary>
		/// A point passes only if it is on or to the right of every edge, i.e. dot(pos - vertex,
		/// normal) &gt;= 0 for each pair. For the square, (0.5, 0.5) gives 0.5 against the first
		/// edge and passes, while (-1, 0.5) gives -1 and fails.
		/// </summary>
		public static bool IsInBreedArea(Vector2 pos)
		{
			var list = listBreedAreaVctr;
			for(int i = 0; i < list.Count; i+=2)
			{
				if(Vector2.Dot(pos - list[i],list[i+1]) < 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Samples the bounding box up to five times and returns the first sample inside the
		/// polygon. If all five miss, it returns Vector2.zero.
		/// </summary>
		public static Vector2 GetRandomBreedAreaPoint()
		{
			var borderpos = breedAreaBorder;
			int count = 0;
			while(count < 5)
			{
				count++;
				var demandpos = new Vector2(Random.Range(borderpos.x,borderpos.y),Random.Range(borderpos.z,borderpos.w));
				if(IsInBreedArea(demandpos))
				{
					return demandpos;
				}
			}

			return  Vector2.zero;
		}
		
		/// <summary>
		/// Keeps rows of the given type at level 0 whose id is absent from listOpenedId. Contains
		/// is a linear search, so the cost grows with both lists.
		/// </summary>
		public static List<Cfghome_area> GetUnOpenedArea(List<int> listOpenedId,int type)
		{
			CacheAll();

			List<Cfghome_area> listArea = new List<Cfghome_area>();
			
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrData[i].type == type && arrData[i].level == 0 && !listOpenedId.Contains(arrData[i].id))
				{
					listArea.Add(arrData[i]);
				}
			}
			
			return listArea;
		}
		
		public static List<Cfghome_area> GetByTypeAndLevel(int type,int level)
		{
			CacheAll();
			
			List<Cfghome_area> listArea = new List<Cfghome_area>();
			
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrData[i].type == type && arrData[i].level == level)
				{
					listArea.Add(arrData[i]);
				}
			}
			
			return listArea;
		}

		/// <summary>
		/// Matches id and level together, so the same id can appear in several rows that differ by
		/// level. The first match wins; no match gives null.
		/// </summary>
		public static Cfghome_area GetByIdAndLevel(int id,int level)
		{
			CacheAll();
			
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrData[i].id == id && arrData[i].level == level)
				{
					return arrData[i];
				}
			}
			
			return null;
		}

		public static List<Cfghome_area> GetByHomeLevel(int homeLevel)
		{
			CacheAll();
			
			List<Cfghome_area> listArea = new List<Cfghome_area>();
			
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrData[i].homelevel == homeLevel)
				{
					listArea.Add(arrData[i]);
				}
			}
			
			return listArea;
		}

		/// <summary>
		/// For each id among rows with homelevel &lt;= maxHomeLevel, keeps only the highest level.
		/// E.g. id 5 at level 1 (homelevel 1) and level 2 (homelevel 2) with max 2 keeps the level
		/// 2 row. Equal levels keep the earlier row, and a replaced entry moves to the end of the
		/// list.
		/// </summary>
		public static List<Cfghome_area> GetByMaxHomeLevel(int maxHomeLevel)
		{
			CacheAll();
			
			List<Cfghome_area> listArea = new List<Cfghome_area>();
			
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrData[i].homelevel <= maxHomeLevel)
				{
					bool update = true;
					for(int j = 0; j < listArea.Count; j++)
					{
						var config = listArea[j];
						if(config.id == arrData[i].id)
						{
							if(config.level >= arrData[i].level)
							update = false;
							else
							{
								listArea.RemoveAt(j);
							}
							break;
						}
							
					}
					if(update)
					listArea.Add(arrData[i]);
				}
			}
			
			return listArea;
		}
		#endregion
	}
}
