/*
 * Turns numbers into display strings for UI text. It formats attribute values as integers,
 * two-decimal numbers or percentages, and shortens large counts with localized ten-thousand,
 * hundred-million, thousand, million or billion suffixes. Most decimal paths cut digits with an
 * int cast and then pass the text through AdjustStr, which trims trailing zeros and a dangling
 * point. GetStrNum, and the FormatNum overload that takes a NumShowUnit, pick their unit ladder
 * from the shared static curNumShowType, so changing that field changes every later call.
 */
using UnityEngine;

public class UIData
{
    public enum NumShowType
    {
        TenThousand,
        Thousand,
    }

    public enum NumShowUnit
    {
        Unit,
    }

    //默认显示类型
    public static NumShowType curNumShowType = NumShowType.TenThousand;

    /// <summary>
    /// 属性值格式：为0显示整数 为1显示小数点后两位 为2显示小数后两位加百分号 为3显示小数后一位加百分号
    /// </summary>
    public static string GetAttributrInfo(int i, float value, bool calcType = false)
    {
        // calcType overrides i, so a caller passing true always gets the two-decimal percent form
        // whatever format code it gave.
        if (calcType) { i = 2; }
        switch (i)
        {
            case 0:
                {
                    return ((int)value).ToString();
                }
            case 1:
                {
                    // The 0.001f nudge stops a float product that lands just under a whole number
                    // from losing a digit in the truncating int cast. For example, 1.5 becomes
                    // 150.001, truncates to 150, divides back to 1.5, formats as "1.50" and ends
                    // as "1.5" after AdjustStr.
                    value = (int)(value * 100 + 0.001f) / 100.0f;
                    return AdjustStr(value.ToString("0.00"));
                }
            case 2:
                {
                    // The value is treated as a fraction. For example, 0.125 becomes 1250.001,
                    // truncates to 1250, divides to 12.5, formats as "12.50" and trims to "12.5%".
                    value = (int)(10000 * value + 0.001f) / 100.0f;
                    return AdjustStr(value.ToString("0.00")) + "%";
                }
            case 3:
                {
                    // Same scaling as case 2 but with one decimal in the format string, so 0.1234
                    // gives 12.34, which "0.0" renders as "12.3" before the percent sign.
                    value = (int)(10000 * value + 0.001f) / 100.0f;
                    return AdjustStr(value.ToString("0.0")) + "%";
                }
        }

        // Format codes other than 0 to 3 fall through to null.
        return null;
    }

    /// <summary>
    /// 去掉一个str右边的0
    /// </summary>
    public static string AdjustStr(string str, int maxLength = -1)
    {
        // Truncation happens before zero trimming, so a cut can drop the point entirely: "12345.6"
        // with maxLength 4 becomes "1234" and is returned as is.
        if (maxLength > 0 && str.Length > maxLength) { str = str.Substring(0, maxLength); }
        // Strings without a point must return here, otherwise the loop below would strip integer
        // zeros and turn "100" into "1".
        if (!str.Contains(".")) { return str; }
        string lastChar;
        while (true)
        {
            lastChar = str.Substring(str.Length - 1, 1);
            if (lastChar == "0")
            {
                str = str.Remove(str.Length - 1);
            }
            else break;
        }
        // Only a point left at the end is removed: "2.50" trims to "2.5", while "0.00" trims to
        // "0." and then to "0".
        if (lastChar == ".")
        {
            return str.Remove(str.Length - 1);
        }

        return str;
    }

    public static string GetStrNum(ulong num, int maxLength = 4)
    {
        string str = null;
        switch (curNumShowType)
        {
            case NumShowType.TenThousand:
                {
                    // Values are truncated to one decimal, not rounded. For example, 123456789
                    // divides to about 1.23, times 10 casts to 12, and shows as "1.2" plus the
                    // hundred-million text, while 19999 shows as 1.9 plus the ten-thousand text.
                    if (num >= 100000000)
                    {
                        double a = ((int)(num / (float)100000000 * 10)) / 10.0;
                        str = AdjustStr(a.ToString(), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.common_hundred_million);
                    }
                    else if (num >= 10000)
                    {
                        double a = ((int)(num / (float)10000 * 10)) / 10.0;
                        // This branch trims to a fixed length of 6 rather than to maxLength.
                        str = AdjustStr(a.ToString(), 6) + Locale.TextManager.GetText_S(Locale.TextDef.common_ten_thousand);
                    }
                    else
                    { str = num.ToString(); }
                    break;
                }
            case NumShowType.Thousand:
                {
                    // The billion and thousand tests use a strict greater-than, so exactly
                    // 1000000000 goes to the million branch and exactly 1000 prints raw as "1000".
                    if (num > 1000000000)
                    {
                        double a = ((int)(num / (float)1000000000 * 10)) / 10.0;
                        str = AdjustStr(a.ToString(), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.common_billion);
                    }
                    else if (num >= 1000000)
                    {
                        double a = ((int)(num / (float)1000000 * 10)) / 10.0;
                        str = AdjustStr(a.ToString(), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.common_million);
                    }
                    else if (num > 1000)
                    {
                        double a = ((int)(num / (float)1000 * 10)) / 10.0;
                        str = AdjustStr(a.ToString(), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.common_thousand);
                    }
                    else
                    { str = num.ToString(); }
                    break;
                }
        }

        return str;
    }

    public static string FormatNum(int num, int length = 1)
    {
        // Builds a fixed-decimal format with length zeros after the point, for example "0.0" for
        // length 1 and "0.00" for length 2.
        string str = "0.";
        for (int i = 0; i < length; i++)
        {
            str += "0";
        }
        string result = "";

        // Unlike GetStrNum, ToString here rounds and keeps trailing zeros. For example, 12345
        // gives "1.2" plus the ten-thousand text, 20000 gives "2.0", and 1500 gives "1.5" plus the
        // thousand text. Values under 1000, negatives included, print as integers.
        if (num >= Mathf.Pow(10, 8))
        {
            result = (num / Mathf.Pow(10, 8)).ToString(str) + Locale.TextManager.GetText_S(Locale.TextDef.common_hundred_million);
        }
        else if (num >= Mathf.Pow(10, 4))
        {
            result = (num / Mathf.Pow(10, 4)).ToString(str) + Locale.TextManager.GetText_S(Locale.TextDef.common_ten_thousand);
        }
        else if (num >= Mathf.Pow(10, 3))
        {
            result = (num / Mathf.Pow(10, 3)).ToString(str) + Locale.TextManager.GetText_S(Locale.TextDef.common_thousand);
        }
        else
        {
            result = num.ToString();
        }
        return result;
    }

    public static string FormatNum(ulong num, int length = 1)
    {
        string str = "0.";
        for (int i = 0; i < length; i++)
        {
            str += "0";
        }
        string result = "";

        if (num >= Mathf.Pow(10, 8))
        {
            result = (num / Mathf.Pow(10, 8)).ToString(str) + Locale.TextManager.GetText_S(Locale.TextDef.common_hundred_million);
        }
        else if (num >= Mathf.Pow(10, 4))
        {
            result = (num / Mathf.Pow(10, 4)).ToString(str) + Locale.TextManager.GetText_S(Locale.TextDef.common_ten_thousand);
        }
        else if (num >= Mathf.Pow(10, 3))
        {
            result = (num / Mathf.Pow(10, 3)).ToString(str) + Locale.TextManager.GetText_S(Locale.TextDef.common_thousand);
        }
        else
        {
            result = num.ToString();
        }
        return result;
    }

    /// <summary>
    /// Unit: the amount in the unit of the current display type (see GetStrNum).
    /// </summary>
    public static string FormatNum(ulong num, NumShowUnit showUnit)
    {
        // showUnit only selects this overload; the result is what GetStrNum gives for the current
        // curNumShowType with its default maxLength of 4.
        return GetStrNum(num);
    }

    public static string FormatNumber(ulong num)
    {
        string strNum = "";
        // Uses a single threshold and a literal W suffix instead of localized text: 12345 gives
        // "1.2W", 20000 gives "2.0W", and anything below 10000 prints raw.
        if (num >= Mathf.Pow(10, 4))
        {
            strNum = (num / Mathf.Pow(10, 4)).ToString("0.0") + "W";
        }
        else
        {
            strNum = num.ToString();
        }
        return strNum;
    }
}
