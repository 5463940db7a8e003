/*
 * Turns a numeric error code into display text: ErrorCode.GetCodeDesc supplies the template,
 * printf-style markers (%i %u %f %d %s %l) become numbered string.Format slots, and args fill them
 * in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
	public class PartialErrorDesc
    {
        const string UnknownError = "UnknownError";
        public static string GetErrorFullDesc(int code, List<string> args, out int codeType)
        {
            codeType = (int)CodeType.None;

            string text;
            if (ErrorCode.GetCodeDesc(code, out text, out codeType))
            {//找到对应的错误码
                int count = 0;
                int index = 0;

                while ((index = text.IndexOf("%", index)) >= 0)
                {//替换%f %d
                    if (index >= text.Length - 1)
                    {//"%"是最后一个字符
                        break;
                    }

                    char tag = text[index + 1];
                    if (tag == 'i' || tag == 'u' || tag == 'f' || tag == 'd' || tag == 's' || tag == 'l')
                    {
                        text = text.Remove(index, 2);
                        // Markers are numbered in the order they appear, e.g. "hp %d of %d"
                        // becomes "hp {0} of {1}".
                        text = text.Insert(index, "{" + count + "}");
                        count++;
                    }
                    index++;
                }
                // With too few args, the rewritten template is returned with its slots left
                // unfilled; string.Format would throw a FormatException here.
                if (count > 0 && args != null && args.Count >= count)
                {
                    return string.Format(text, args.ToArray());
                }
                else
                {
                    return text;
                }
            }
            return text;
        }
	}
}
