/*
 * Loads the server-string config table from a shared binary buffer and turns server-sent text into
 * display text. FillBinary records where the table's pieces sit in the buffer and builds the key
 * index, but leaves every row unbuilt. Get, GetAll and CacheAll build rows on demand through
 * ReadRow, which seeks ConfigManager.baAll. Localize resolves marker-delimited spans in a string
 * through LocalizePart, which looks rows up with Get. ParseNotice separately picks the section of
 * a tagged notice that matches the current language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

namespace Database
{
	public class Cfgserverstrings
	{
		public const string fileName = "serverstrings";
		/// <summary>
		/// Row cache parallel to arrID; each slot stays null until ReadRow builds that row.
		/// </summary>
		private static Cfgserverstrings[] arrData;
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
		private int m_id;
		private string m_stringID;
		/// <summary>
		/// -1 means the text is empty, -2 means it has already been resolved into m_stringID, and
		/// any other value is an offset inside the string block that starts at stringDataOffset.
		/// </summary>
		private int m_stringID_ba_pos;
		private string m_chs;
		
		public int id {
			get { return m_id; }
		}
		
		//该字段已经启用了延迟加载,首次访问需要去文件中加载
		public string stringID {
			get {
				// Resolves the text once, then sets the marker to -2 so later reads return the
				// cached string without touching the buffer.
				if (m_stringID_ba_pos != -2) {
					if (m_stringID_ba_pos == -1) {
						m_stringID = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						// This moves the position of the shared buffer, so code that reads from
						// baAll must not rely on the position staying put across this getter.
						ba.position = stringDataOffset + m_stringID_ba_pos;
						m_stringID = ba.Read_string();
					}
					m_stringID_ba_pos = -2;
				}
				return m_stringID;
			}
		}
		
		public string chs {
			get { return m_chs; }
		}
		//表实例化结束------------------------------------------------
		
		//通过Key值获得记录
		//key:
		//	id
		//return:
		//	Cfgserverstrings
		public static Cfgserverstrings Get(int v) {
			// Linear search that stops at the first matching key; it returns null when nothing
			// matches, which includes any call made before FillBinary while _rowCount is still 0.
			for (int i = 0; i < _rowCount; ++i) {
				if (arrID[i] == v) {
					if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			
			return null;
		}
		
		//获得所有记录
		static public Cfgserverstrings[] GetAll() {
			CacheAll();
			return arrData;
		}
		
		//获得行数
		public static int rowCount {
			get { return _rowCount; }
		}
		
		//缓存所有数据
		public static bool CacheAll() {
			// readedRowCount counts the rows ReadRow has built, so once it reaches _rowCount every
			// slot is filled and the scan below is skipped.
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
			// Header layout read in this order: row count, string block length, string block,
			// key-column flag, a reserved int, then one (key, row offset) pair per row, then the
			// data block length and the data block.
			_rowCount = ba.Read_int();
			int stringDataLen = ba.Read_int();
			// The string block is not parsed here; only its start is kept, and the lazy string
			// getters add their stored offsets to it.
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //保留 tableCount
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgserverstrings[_rowCount];
			for (int i = 0; i < _rowCount; ++i) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int dataLen = ba.Read_int();
			
			// Row offsets are relative to this point. ReadRow and the lazy getters apply these
			// offsets to ConfigManager.baAll, so they assume that buffer holds the same bytes as
			// ba.
			tableDataOffset = ba.position;
			ba.position += dataLen;
		}
		
		
		private static void ReadRow(int rowIndex) {
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition) {
			// Before FillBinary the data offset is still -1, so the row is not built and its slot
			// stays null.
			if (tableDataOffset == -1) return;			
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			
			Cfgserverstrings row = new Cfgserverstrings();
			arrData[rowIndex] = row;
			
			row.m_id = id;
			// Only the offset of stringID is stored here; the text itself is read later by the
			// stringID getter.
			row.m_stringID_ba_pos = ba.Read_int();
			row.m_chs = ba.Read_localize();
		}
		
		/// <summary>
		/// Resolves every span that opens with 0x7f and closes with 0x0b, then passes the rewritten
		/// string through LocalizePart once more. For example, 0x7f "12" 0x0b sends 0x7f "12" to
		/// LocalizePart, which returns the chs text of row 12, and that text replaces all four
		/// characters.
		/// </summary>
		public static string Localize(string from)
		{
            char FLAG_START = '\x7f';
            char FLAG_END = '\x0b';
            string oriArg = from;
            try
            {
                List<Op> opz = new List<Op>();
                int idx = 0;

                while (idx < from.Length)
                {
                    char ch = from[idx];
                    // Each opening marker pushes a new open span, so spans can nest and an end
                    // marker always closes the most recent one.
                    if (ch == FLAG_START)
                    {
                        Op op = new Op();
                        op.sp = idx;

                        opz.Add(op);
                    }
                    else if (ch == FLAG_END)
                    {
                        if (opz.Count > 0)
                        {
                            Op op = opz[opz.Count - 1];
                            op.ep = idx;

                            // The substring keeps the opening 0x7f but drops the end marker, which
                            // is the form LocalizePart expects.
                            string temp = LocalizePart(from.Substring(op.sp, op.ep - op.sp));
                            from = from.Remove(op.sp, op.ep - op.sp + 1);
                            from = from.Insert(op.sp, temp);

                            // While outer spans are still open, scanning restarts at the start of
                            // the inserted text, so the result is read again as part of the
                            // enclosing span.
                            idx = op.sp;
                            opz.Remove(op);

                            if (opz.Count == 0)
                            {
                                // When nothing is left open, the scan jumps to the end of the
                                // inserted text.
                                idx = op.sp + temp.Length;
                            }
                            continue;
                        }
                        else
                        {
                            // An end marker with no open span is logged, and the scan then moves
                            // past it.
                            Common.ULogFile.sharedInstance.Log("Error format: {0}", oriArg);
                        }
                    }

                    ++idx;
                }
            }
            catch (Exception ex)
            {
                Common.ULogFile.sharedInstance.Log("Parse serverstring error: {0} \r\n {1}", oriArg, UnityEngine.StackTraceUtility.ExtractStringFromException(ex));
            }

            // On an exception, the partly rewritten string is still passed to LocalizePart.
            return LocalizePart(from);
		}

        protected static string LocalizePart(string from)
        {
            string oriArg = from;
            try
            {
                if (!string.IsNullOrEmpty(from))
                {
                    // Character 8 separates a format row reference from its arguments. For
                    // example, 0x7f "5", char 8, "abc" with row 5 chs "Got {0}" gives "Got abc".
                    string[] bys = from.Split(new char[] { (char)8 }, from.Length);
                    if (bys.Length > 1)
                    {
                        int intege = int.MinValue;
                        // The first character of the head piece is skipped whatever it is, and the
                        // rest must parse as a row key.
                        if (int.TryParse(bys[0].Substring(1), out intege))
                        {
                            Cfgserverstrings data = Get(intege);
                            if (data != null && !string.IsNullOrEmpty(data.chs))
                            {
                                string bfm = data.chs;
                                string[] extras = new string[bys.Length - 1];
                                for (int ii = 1; ii < bys.Length; ii++)
                                {
                                    // An argument that starts with 0x1b is resolved through
                                    // Dataset.LocalizeChs, one that starts with 0x7f and a number
                                    // is replaced by that row's chs, and any other argument is
                                    // passed through unchanged.
                                    if (bys[ii].Length > 0 && bys[ii][0] == 0x1b)
                                    {
                                        string subKey = bys[ii].Substring(1);
                                        extras[ii - 1] = Database.Dataset.LocalizeChs(ref subKey);
                                    }
                                    else if (bys[ii].Length > 0 && bys[ii][0] == 0x7f)
                                    {
                                        string subKeySub = bys[ii].Substring(1);
                                        int subRefNum = 0;
                                        if (int.TryParse(subKeySub, out subRefNum))
                                        {
                                            Cfgserverstrings ss = Get(subRefNum);
                                            extras[ii - 1] = ss == null ? bys[ii] : ss.chs;
                                        }
                                        else
                                        {
                                            extras[ii - 1] = bys[ii];
                                        }
                                    }
                                    else
                                    {
                                        extras[ii - 1] = bys[ii];
                                    }
                                }

                                // If the head key is missing, its chs is empty, or the format
                                // fails, the input comes back unchanged; a format exception is
                                // caught below.
                                oriArg = string.Format(bfm, extras);
                            }
                        }
                    }
                    else
                    {
                        // Without separators, the whole string must start with 0x1b or 0x7f to be
                        // translated; otherwise it is returned as is.
                        if (from.Length > 0 && from[0] == 0x1b)
                        {
                            string subKey = from.Substring(1);
                            oriArg = Database.Dataset.LocalizeChs(ref subKey);
                        }
                        else if (from.Length > 0 && from[0] == 0x7f)
                        {
                            string se = from.Substring(1);
                            int serverStringID = 0;
                            if (int.TryParse(se, out serverStringID))
                            {
                                Cfgserverstrings ss = Get(serverStringID);
                                oriArg = ss == null ? from : ss.chs;
                            }
                            else if (se.Length > 0 && se[0] == 0x1b)
                            {
                                se = se.Substring(1);
                                oriArg = Database.Dataset.LocalizeChs(ref se);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                Common.ULogFile.sharedInstance.Log("Localize {0} failed", from);
            }

            return oriArg;
        }

        class Op
        {
            /// <summary>
            /// Start and end indexes of one open span; -1 means the index is not set yet.
            /// </summary>
            public int sp = -1, ep = -1;
            public Op()
            {
                sp = -1;
                ep = -1;
            }
        }

		private static string[] lanFlag = null;
		public static string ParseNotice(string src)
		{
			string returnValue = "";
			try
			{
				if(lanFlag == null)
				{
					// Ten opening and closing tag pairs; the pair at index i is stored under
					// (LanguageType)i.
					lanFlag = new string[] {"<chs>","</chs>","<cht>","</cht>","<eng>","</eng>","<tha>","</tha>","<rus>","</rus>","<kor>","</kor>","<jpn>","</jpn>","<enu>","</enu>","<vietnam>","</vietnam>","<version>","</version>"};
				}
				Dictionary<LanguageType,string> table = new Dictionary<LanguageType,string>();
				for(int i = 0;i < 10;++i)
				{
					int index = i * 2;
					// Only the first occurrence of each opening tag is used, and its closing tag
					// is searched for from that point on.
					int start = src.IndexOf(lanFlag[index]);
					if(start >= 0)
					{
						int end = src.IndexOf(lanFlag[index + 1],start);
						if(end > start)
						{
							table.Add((LanguageType)i,src.Substring(start + lanFlag[index].Length,end - start - lanFlag[index].Length));
							// The whole tagged block is cut out, so the src that is returned at
							// the end holds only the text outside all matched tags. For example,
							// "<chs>A</chs><eng>B</eng>rest" yields entries for pairs 0 and 2 and
							// leaves "rest".
							src = src.Remove(start,end - start + lanFlag[index + 1].Length);
						}
					}
				}
				// A section for the current language wins; otherwise the untagged remainder is
				// returned.
				if(table.TryGetValue(Database.Localize.language,out returnValue))
				{
					return returnValue;
				}
				
				return src;
			}
			catch(Exception ex)
			{
				// On failure, such as a null src, the error and the input are logged and src is
				// returned.
				Common.ULogFile.sharedInstance.Log(ex.ToString());
				Common.ULogFile.sharedInstance.Log(src);
				returnValue = src;
			}
			
			return returnValue;
		}
	}
}
