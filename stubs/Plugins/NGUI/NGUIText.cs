// Stands in for the NGUI library: NGUIText, text settings and measuring. With no fonts here, the printed
// size is estimated: a wide (CJK) character takes the font size, any other half of it.
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static float spacingX = 0f;
	public static float spacingY = 0f;
	public static bool encoding = false;
	public static int maxLines = 0;

	/// <summary>Text without its [rrggbb], [-], [b], [i], [u], [s], [sub], [sup], [url=..] markup.</summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text ?? string.Empty;
		StringBuilder sb = new StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			if (text[i] == '[')
			{
				int close = text.IndexOf(']', i);
				if (close > i && IsSymbol(text.Substring(i + 1, close - i - 1)))
				{
					i = close + 1;
					continue;
				}
			}
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	static bool IsSymbol(string s)
	{
		if (s == "-" || s == "b" || s == "/b" || s == "i" || s == "/i" || s == "u" || s == "/u" || s == "s" || s == "/s"
			|| s == "sub" || s == "/sub" || s == "sup" || s == "/sup" || s == "c" || s == "/c" || s == "/url") return true;
		if (s.StartsWith("url=")) return true;
		if (s.Length == 6 || s.Length == 8 || s.Length == 2)
		{
			for (int i = 0; i < s.Length; ++i) if (!System.Uri.IsHexDigit(s[i])) return false;
			return true;
		}
		return false;
	}

	static float CharWidth(char c)
	{
		return (c >= 0x2E80 ? fontSize : fontSize * 0.5f) * fontScale;
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		if (encoding) text = StripSymbols(text);
		string[] lines = text.Split('\n');
		float maxWidth = 0f;
		for (int l = 0; l < lines.Length; ++l)
		{
			string line = lines[l];
			float w = 0f;
			for (int i = 0; i < line.Length; ++i) w += CharWidth(line[i]);
			if (line.Length > 1) w += spacingX * (line.Length - 1);
			if (w > maxWidth) maxWidth = w;
		}
		float h = lines.Length * fontSize * fontScale + (lines.Length - 1) * spacingY;
		return new Vector2(maxWidth, h);
	}

	public static string EncodeColor24(Color c)
	{
		int i = 0xFFFFFF & (ColorToInt(c) >> 8);
		return i.ToString("X6");
	}

	public static string EncodeColor(Color c) { return EncodeColor24(c); }

	public static string EncodeColor(string text, Color c) { return "[c][" + EncodeColor24(c) + "]" + text + "[-][/c]"; }

	static int ColorToInt(Color c)
	{
		int retVal = 0;
		retVal |= Mathf.RoundToInt(c.r * 255f) << 24;
		retVal |= Mathf.RoundToInt(c.g * 255f) << 16;
		retVal |= Mathf.RoundToInt(c.b * 255f) << 8;
		retVal |= Mathf.RoundToInt(c.a * 255f);
		return retVal;
	}

	static int HexToDecimal(char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0xF;
	}

	/// <summary>The color of six hex digits (rrggbb) at the offset.</summary>
	public static Color ParseColor24(string text, int offset)
	{
		int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
		int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
		int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
		float f = 1f / 255f;
		return new Color(f * r, f * g, f * b);
	}
}
