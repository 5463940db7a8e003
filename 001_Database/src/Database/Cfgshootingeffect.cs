/*
 * Gives lazy, key-based access to a shooting-effect config table in the shared binary buffer.
 * FillBinary indexes row keys and offsets, and ReadRow decodes a row from ConfigManager.baAll when
 * Get, GetAll or CacheAll first needs it. The effectpath string is fetched from the string block
 * only when it is first read.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Database
{
	public class Cfgshootingeffect
	{
		public const string fileName = "shootingeffect";
		private static Cfgshootingeffect[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		//数据数组是否读取完毕
		private static int readedRowCount = 0;
		//文件数据开始的地方
		private static int tableDataOffset = -1;
		//字符串数据开始的地方
		private static int stringDataOffset = -1;
		
		//键集合
		private static int[] arrID;
		//简化后的数据位置集合
		private static int[] arrRowDataPosition;
		
		//表实例化开始----------------------------------------------
		private int m_ID;
		private string m_effectname;
		private string m_effectpath;
		/// <summary>
		/// -1 means empty, -2 means already resolved, and any other value is an offset from
		/// stringDataOffset.
		/// </summary>
		private int m_effectpath_ba_pos;
		
		public int ID {
			get { return m_ID; }
		}
		
		public string effectname {
			get { return m_effectname; }
		}
		
		//该字段已经启用了延迟加载,首次访问需要去文件中加载
		public string effectpath {
			get {
				// Resolves the path once and caches it; the read moves the shared buffer's
				// position.
				if (m_effectpath_ba_pos != -2) {
					if (m_effectpath_ba_pos == -1) {
						m_effectpath = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_effectpath_ba_pos;
						m_effectpath = ba.Read_string();
					}
					m_effectpath_ba_pos = -2;
				}
				return m_effectpath;
			}
		}
		//表实例化结束------------------------------------------------
		
		//通过Key值获得记录
		//key:
		//	ID
		//return:
		//	Cfgshootingeffect
		public static Cfgshootingeffect Get(int v) {
			// Linear search over the keys; returns null when the key is absent, including before
			// FillBinary has run.
			for (int i = 0; i < _rowCount; ++i) {
				if (arrID[i] == v) {
					if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			
			return null;
		}
		
		//获得所有记录
		static public Cfgshootingeffect[] GetAll() {
			CacheAll();
			return arrData;
		}
		
		//获得行数
		public static int rowCount {
			get { return _rowCount; }
		}
		
		//缓存所有数据
		public static bool CacheAll() {
			if (readedRowCount >= _rowCount) {
				return true;
			}
			
			for (int i = 0; i < _rowCount; ++i) {
				if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		
		//清除所有数据
		internal static void Clear() {
			arrData = null;
			readedRowCount = 0;
		}
		
		internal static void FillBinary(ByteArray ba) {
			_rowCount = ba.Read_int();
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //保留 tableCount
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgshootingeffect[_rowCount];
			for (int i = 0; i < _rowCount; ++i) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int dataLen = ba.Read_int();
			
			tableDataOffset = ba.position;
			ba.position += dataLen;
		}
		
		
		private static void ReadRow(int rowIndex) {
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition) {
			// No row is built until FillBinary has recorded the data offset.
			if (tableDataOffset == -1) return;			
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			
			Cfgshootingeffect row = new Cfgshootingeffect();
			arrData[rowIndex] = row;
			
			row.m_ID = id;
			row.m_effectname = ba.Read_localize();
			// Only the string offset is read here, so this row's data ends with this int.
			row.m_effectpath_ba_pos = ba.Read_int();
		}
	}
}
