/*
 * Converts the raw text of a data-table cell into typed values: int, float, string, Vector3, one-
 * and two-dimensional arrays, and lists of key-value maps. Every converter takes the cell text
 * plus a table name and column index, but only the text affects the result. Text that fails to
 * parse becomes 0 instead of raising an error. The 2D converters split the text into rows and pass
 * each row to the matching 1D converter.
 */
namespace Database
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;

	public static class DataConvert
	{
		#region 单个结果
		public static int Convert_int(string strValue, string strTable, int cloumnIndex)
		{
			int result;
			// Uses the current culture, and unparsable text such as "abc" yields 0.
			if(int.TryParse(strValue, out result))
				return result;
			return 0;
		}

		public static float Convert_float(string strValue, string strTable, int cloumnIndex)
		{
			float result;
			// The invariant culture makes "1.5" parse the same in every locale.
			if(float.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;
			return 0;
		}

		public static string Convert_string(string strValue, string strTable, int cloumnIndex)
		{
			return strValue;
		}

		public static string Convert_localize(string strValue, string strTable, int cloumnIndex)
		{
			return strValue;
		}

		public static Vector3 Convert_vector3(string strValue, string strTable, int cloumnIndex)
		{
			bool isSucceed = true;
			strValue = strValue.Replace("[", "");
			strValue = strValue.Replace("]", "");
			if(string.IsNullOrEmpty(strValue))
				return Vector3.zero;
			string[] strArray = strValue.Split(new char[] { ',' });
			// Fewer than three parts gives the zero vector, and parts after the third are ignored.
			if(strArray.Length < 3)
				return Vector3.zero;
			Vector3 result = new Vector3();
			// The non-short-circuit & runs all three TryParse calls, so a bad component becomes 0
			// without affecting the others: "[1,x,3]" gives (1,0,3).
			isSucceed &= float.TryParse(strArray[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result.x) &
				float.TryParse(strArray[1], NumberStyles.Float, CultureInfo.InvariantCulture, out result.y) &
				float.TryParse(strArray[2], NumberStyles.Float, CultureInfo.InvariantCulture, out result.z);
			return result;
		}
		#endregion

		#region 数组
		/// <summary>
		/// The separators between inner rows, in both square and curly bracket styles.
		/// </summary>
		static readonly string[] arr2DArraySplit = new String[] { "],[", "},{" };
		public static int[] Convert_int_array(string strValue, string strTable, int cloumnIndex)
		{
			strValue = strValue.Replace("[", "");
			strValue = strValue.Replace("]", "");
			strValue = strValue.Replace("}", "");
			strValue = strValue.Replace("{", "");
			// Only the ends are trimmed, so a cell of spaces becomes empty and returns an empty
			// array.
			strValue = strValue.Trim(' ');
			if(string.IsNullOrEmpty(strValue))
				return new int[] { };
			string[] sList = strValue.Split(new char[] { ',' });
			int length = sList.Length;
			int[] result = new int[length];
			bool isSucceed = true;
			for(int i = 0; i < length; i++)
				isSucceed &= int.TryParse(sList[i], out result[i]);
			return result;
		}

		public static float[] Convert_float_array(string strValue, string strTable, int cloumnIndex)
		{
			strValue = strValue.Replace("[", "");
			strValue = strValue.Replace("]", "");
			if(string.IsNullOrEmpty(strValue))
				return new float[] { }; ;
			string[] sList = strValue.Split(new char[] { ',' });
			int length = sList.Length;
			float[] result = new float[length];
			bool isSucceed = true;
			for(int i = 0; i < length; i++)
				isSucceed &= float.TryParse(sList[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
			return result;
		}

		public static string[] Convert_string_array(string strValue, string strTable, int cloumnIndex)
		{
			strValue = strValue.Replace("[", "");
			strValue = strValue.Replace("]", "");
			if(string.IsNullOrEmpty(strValue))
				return new string[] { }; ;
			// Elements keep any spaces around the commas.
			return strValue.Split(new char[] { ',' });
		}

		/// <summary>
		/// 表格先填写 脚本名称
		/// 例如:
		/// {DialogAIConfig={x=100,y=130}}
		/// </summary>
		public static List<Dictionary<string, string>> Convert_script(string strValue, string strTable, int cloumnIndex)
		{
			// All braces are removed, so nesting is flattened: "{DialogAIConfig={x=100,y=130}}"
			// becomes "DialogAIConfig=x=100,y=130". That splits into "DialogAIConfig=x=100", which
			// maps DialogAIConfig to x, and "y=130", which maps y to 130.
			strValue = strValue.Replace("}", "");
			strValue = strValue.Replace("{", "");
			var paramList = new List<Dictionary<string, string>>();
			if(string.IsNullOrEmpty(strValue))
				return paramList;
			string[] strList = strValue.Split(new char[] { ',' });
			for(int i = 0, len = strList.Length; i < len; i++)
			{
				string action = strList[i];
				string[] paramKV = action.Split(new char[] { '=' });
				// A part without '=' is dropped, and each pair gets its own one-entry dictionary.
				if(paramKV.Length >= 2)
				{
					Dictionary<string, string> item = new Dictionary<string, string>();
					item[paramKV[0].Trim(' ')] = paramKV[1].Trim(' ');
					paramList.Add(item);
				}
			}
			return paramList;
		}

		public static float[][] Convert_float_array_2d(string strValue, string strTable, int cloumnIndex)
		{
			if(string.IsNullOrEmpty(strValue))
				return new float[][] { };
			// "[[1,2],[3,4]]" splits into "[[1,2" and "3,4]]", and the stray brackets are stripped
			// per row, giving {1,2} and {3,4}.
			string[] sList = strValue.Split(arr2DArraySplit, StringSplitOptions.RemoveEmptyEntries);
			int length = sList.Length;
			float[][] result = new float[length][];
			for(int i = 0; i < length; i++)
			{
				string s = sList[i];
				s = s.Replace("[", "");
				s = s.Replace("]", "");
				s = s.Replace("}", "");
				s = s.Replace("{", "");
				// The float row converter removes only square brackets, so braces must be stripped
				// here first.
				result[i] = Convert_float_array(s, strTable, cloumnIndex);
			}
			return result;
		}

		public static int[][] Convert_int_array_2d(string strValue, string strTable, int cloumnIndex)
		{
			if(string.IsNullOrEmpty(strValue))
				return new int[][] { };
			string[] sList = strValue.Split(arr2DArraySplit, StringSplitOptions.RemoveEmptyEntries);
			int length = sList.Length;
			int[][] result = new int[length][];
			for(int i = 0; i < length; i++)
			{
				string s = sList[i];
				s = s.Replace("[", "");
				s = s.Replace("]", "");
				s = s.Replace("}", "");
				s = s.Replace("{", "");
				result[i] = Convert_int_array(s, strTable, cloumnIndex);
			}
			return result;
		}
		#endregion
	}
}
