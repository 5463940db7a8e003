using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
	/// <summary>
	/// String helpers: building, display length, the \uXXXX form used to keep text in
	/// PlayerPrefs, and escape sequences in the string bank.
	/// </summary>
	public static class StringUtils
	{
		/// <summary>
		/// A new, empty builder on each read.
		/// </summary>
		public static StringBuilder newStringBuilder
		{
			get { return new StringBuilder(); }
		}

		public static string CombineString(params object[] parts)
		{
			return string.Concat(parts);
		}

		/// <summary>
		/// Adds value unless it is empty or already in the list.
		/// </summary>
		public static void AddNotRepeatList(List<string> list, string value)
		{
			if (!string.IsNullOrEmpty(value) && !list.Contains(value))
			{
				list.Add(value);
			}
		}

		/// <summary>
		/// Display length: a character beyond Latin-1 (Chinese, for one) counts 2, others 1.
		/// </summary>
		public static int ByteLength(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return 0;
			}
			int length = 0;
			for (int i = 0; i < str.Length; i++)
			{
				length += str[i] > 0xFF ? 2 : 1;
			}
			return length;
		}

		/// <summary>
		/// True when the display length of str lies within min and max, both included.
		/// </summary>
		public static bool ValidStringLength(ref string str, int min, int max)
		{
			int length = ByteLength(str);
			return length >= min && length <= max;
		}

		public static bool HasChinese(ref string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return false;
			}
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] >= '\u4e00' && str[i] <= '\u9fa5')
				{
					return true;
				}
			}
			return false;
		}

		public static int CountOf(string str, char c)
		{
			if (str == null)
			{
				return 0;
			}
			int count = 0;
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == c)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Writes every character as \uXXXX, so any text survives storage as plain ASCII.
		/// </summary>
		public static string WordToUnicode(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder(str.Length * 6);
			for (int i = 0; i < str.Length; i++)
			{
				sb.Append("\\u");
				sb.Append(((int)str[i]).ToString("x4"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads back the \uXXXX form; other characters are kept as they are.
		/// </summary>
		public static string UnicodeToWord(string str)
		{
			return DecodeEscape(str, null);
		}

		/// <summary>
		/// Replaces the escapes \n \r \t \\ \" \' and \uXXXX by the characters they stand for;
		/// an unknown escape is kept as written. sb, when given, is used as the work buffer.
		/// </summary>
		public static string DecodeEscape(string str, StringBuilder sb)
		{
			if (string.IsNullOrEmpty(str) || str.IndexOf('\\') < 0)
			{
				return str ?? string.Empty;
			}
			if (sb == null)
			{
				sb = new StringBuilder(str.Length);
			}
			else
			{
				sb.Length = 0;
			}
			int i = 0;
			while (i < str.Length)
			{
				char c = str[i];
				if (c != '\\' || i + 1 >= str.Length)
				{
					sb.Append(c);
					i++;
					continue;
				}
				char next = str[i + 1];
				switch (next)
				{
					case 'n': sb.Append('\n'); i += 2; break;
					case 'r': sb.Append('\r'); i += 2; break;
					case 't': sb.Append('\t'); i += 2; break;
					case '\\': sb.Append('\\'); i += 2; break;
					case '"': sb.Append('"'); i += 2; break;
					case '\'': sb.Append('\''); i += 2; break;
					case 'u':
						int code;
						if (i + 6 <= str.Length && int.TryParse(str.Substring(i + 2, 4), System.Globalization.NumberStyles.HexNumber, null, out code))
						{
							sb.Append((char)code);
							i += 6;
						}
						else
						{
							sb.Append(c);
							i++;
						}
						break;
					default:
						sb.Append(c);
						i++;
						break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Bytes as text: "512 B", "1.50 KB", "2.25 MB", "1.00 GB".
		/// </summary>
		public static string FormatMemorySize(long bytes)
		{
			if (bytes < 1024)
			{
				return bytes + " B";
			}
			if (bytes < 1024 * 1024)
			{
				return (bytes / 1024.0).ToString("0.00") + " KB";
			}
			if (bytes < 1024L * 1024 * 1024)
			{
				return (bytes / (1024.0 * 1024.0)).ToString("0.00") + " MB";
			}
			return (bytes / (1024.0 * 1024.0 * 1024.0)).ToString("0.00") + " GB";
		}

		/// <summary>
		/// MD5 of the UTF-8 bytes of str, as upper-case hex.
		/// </summary>
		public static string ConvertToMd5(string str)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				for (int i = 0; i < hash.Length; i++)
				{
					sb.Append(hash[i].ToString("X2"));
				}
				return sb.ToString();
			}
		}
	}
}
