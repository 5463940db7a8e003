/*
 * Extends the bit message with typed parameters and with text parsing for them. Params holds
 * ordered (type, value) pairs that callers read back by position with TryGet. Text is turned into
 * Params either by guessing each token's type or by following the format string of the named
 * message definition, and Parse ties the definition lookup to that parsing. SendParams writes each
 * pair's value, with no type tag, into the message writer in list order, so the reader must know
 * the order and types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using Common.BitMsger;
using Network.Messages;

namespace PelroTo
{
    public class Message : BitMsg
    {
        /// <summary>
        /// Tag for each parameter; ParseValue boxes its result as the matching C# type, which the
        /// TryGet casts rely on.
        /// </summary>
        public enum DataType
        {
            Unknown = 0,
            Bool = 1,
            UnsignedInteger = 2,
            Integer = 3,
            Float = 4,
            String = 5,
            UnsignedInteger64 = 6,
        };

        /// <summary>
        /// Ordered typed parameters; position matters, since TryGet and SendParams both follow list
        /// order.
        /// </summary>
        public class Params : List<KeyValuePair<DataType, object>>
        {
            /// <summary>
            /// An index past the end reports a mismatch rather than throwing.
            /// </summary>
            public bool CheckType(DataType type, int index)
            {
                if (Count > index)
                {
                    return this[index].Key == type;
                }
                return false;
            }

            /// <summary>
            /// Each overload matches one exact tag, so a value stored as Integer is not returned by
            /// the uint or ulong overload; on a mismatch it yields 0, false or an empty string and
            /// returns false.
            /// </summary>
            public bool TryGet(out ulong value, int index)
            {
                if (CheckType(DataType.UnsignedInteger64, index))
                {
                    value = (ulong)this[index].Value;
                    return true;
                }
                value = 0;
                return false;
            }

            public bool TryGet(out uint value, int index)
            {
                if (CheckType(DataType.UnsignedInteger, index))
                {
                    value = (uint)this[index].Value;
                    return true;
                }
                value = 0;
                return false;
            }

            public bool TryGet(out string value, int index)
            {
                if (CheckType(DataType.String, index))
                {
                    value = this[index].Value as string;
                    return true;
                }
                value = string.Empty;
                return false;
            }

            public bool TryGet(out int value, int index)
            {
                if (CheckType(DataType.Integer, index))
                {
                    value = (int)this[index].Value;
                    return true;
                }
                value = 0;
                return false;
            }

            public bool TryGet(out bool value, int index)
            {
                if (CheckType(DataType.Bool, index))
                {
                    value = (bool)this[index].Value;
                    return true;
                }
                value = false;
                return false;
            }

            public bool TryGet(out float value, int index)
            {
                if (CheckType(DataType.Float, index))
                {
                    value = (float)this[index].Value;
                    return true;
                }
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Typed view of the base class's integer id.
        /// </summary>
        public MessageId msgId
        {
            get
            {
                return (MessageId)this.id;
            }
            set
            {
                this.id = (int)value;
            }
        }

        /// <summary>
        /// An unknown name gives MessageId.UnDefine with an empty format.
        /// </summary>
        public static MessageId FromMsgName(string name, out string format)
        {
            format = string.Empty;
            MessageDef def = MessageDef.GetDef(name);
            if (def != null)
            {
                format = def.format;
                return def.id;
            }
            return MessageId.UnDefine;
        }

        public static void SendParams(Message msg, Message.Params o)
        {
            // The writer is reset before writing, so the message carries only this list's values.
            msg.ResetWriter();
            FastestBinaryWriter writer = msg.writer;
            for (int i = 0; i < o.Count; i++)
            {
                KeyValuePair<DataType, object> item = o[i];
                switch (item.Key)
                {
                    case DataType.Bool:
                        MessageSerializer.Write_Boolean(writer, (bool)item.Value);
                        break;

                    case DataType.Integer:
                        MessageSerializer.Write_Int32(writer, (int)item.Value);
                        break;

                    case DataType.UnsignedInteger:
                        MessageSerializer.Write_UInt32(writer, (uint)item.Value);
                        break;

                    case DataType.Float:
                        MessageSerializer.Write_Single(writer, (float)item.Value);
                        break;

                    case DataType.String:
                        MessageSerializer.Write_String(writer, (string)item.Value);
                        break;

                    case DataType.UnsignedInteger64:
                        MessageSerializer.Write_UInt64(writer, (ulong)item.Value);
                        break;

                    // A pair with an unhandled tag is logged and skipped, and the remaining pairs
                    // are still written.
                    default:
                        ULogFile.sharedInstance.LogError("Unknown data value!");
                        break;
                }
            }
        }

        /// <summary>
        /// Guesses a token's type from its character classes; other characters such as '-' are not
        /// counted. "3.14" gives Float, "-5" Integer, "1.2.3" Integer (ParseValue then fails),
        /// "TRUE" Bool, "1e5" String. It only ever returns Float, Integer, Bool or String.
        /// </summary>
        public static DataType ParseType(string value)
        {
            int countdigit = 0;
            int countdot = 0;
            int countchar = 0;
            for (int i = 0; i < value.Length; i++)
            {
                Char ch = value[i];
                if (Char.IsDigit(ch))
                {
                    countdigit++;
                    continue;
                }
                if (Char.IsLetter(ch))
                {
                    countchar++;
                    continue;
                }
                if (ch == '.')
                {
                    countdot++;
                    continue;
                }
            }
            // The float test comes first so a single-dot number like "2.5" is not taken as
            // Integer.
            if (countdot == 1 && countchar == 0 && countdigit >= 1)
            {
                return DataType.Float;
            }
            if (countchar == 0 && countdigit >= 1)
            {
                return DataType.Integer;
            }
            // Bool is tested after the numeric cases, so "1" is Integer, not Bool.
            if (value.Equals("true", StringComparison.InvariantCultureIgnoreCase) || value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
            {
                return DataType.Bool;
            }
            return DataType.String;
        }

        /// <summary>
        /// Converts text to a boxed value of type t, or returns null after logging when it cannot;
        /// String returns the source unchanged.
        /// </summary>
        public static object ParseValue(DataType t, string source)
        {
            switch (t)
            {
                case DataType.Bool:
                    {
                        bool bRet = false;
                        bool bSucc = true;
                        if (source.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                        {
                            bRet = true;
                        }
                        else if (source.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                        {
                            bRet = false;
                        }
                        else
                        {
                            // Other spellings go through bool.TryParse, then an integer test: "0"
                            // becomes false, "7" becomes true, and anything else fails.
                            if (!bool.TryParse(source, out bRet))
                            {
                                int value = 0;
                                if (int.TryParse(source, out value))
                                {
                                    bRet = value != 0;
                                }
                                else
                                {
                                    bSucc = false;
                                }
                            }

                            if (!bSucc)
                            {
                                ULogFile.sharedInstance.LogError("parse bool value failed!");
                            }
                        }
                        if (bSucc)
                        {
                            return bRet;
                        }
                        // A failed bool parse falls through to the final null.
                        break;
                    }

                case DataType.Integer:
                    {
                        int value = 0;
                        // Integer styles with the current culture, so "1,000" fails here.
                        if (int.TryParse(source, out value))
                        {
                            return value;
                        }
                        ULogFile.sharedInstance.LogError("parse int value failed!");
                        break;
                    }

                case DataType.String:
                    {
                        return source;
                    }

                case DataType.Float:
                    {
                        // AllowThousands lets "1,234.5" parse as 1234.5, although the splitting in
                        // ParseParams already breaks such tokens at the comma.
                        float value = 0;
                        // Parsed with the invariant culture, so '.' is always the decimal mark
                        // whatever the current culture is.
                        if (float.TryParse(source, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                        {
                            return value;
                        }
                        ULogFile.sharedInstance.LogError("parse int float failed!");
                        break;
                    }

                case DataType.UnsignedInteger:
                    {
                        uint value = 0;
                        if (uint.TryParse(source, out value))
                        {
                            return value;
                        }
                        ULogFile.sharedInstance.LogError("parse uint value failed!");
                        break;
                    }

                case DataType.UnsignedInteger64:
                    {
                        ulong value = 0;
                        if (ulong.TryParse(source, out value))
                        {
                            return value;
                        }
                        ULogFile.sharedInstance.LogError("parse uint64 value failed!" + source);
                        break;
                    }

                default:
                    ULogFile.sharedInstance.LogError("Invalid msg param type!");
                    break;
            }
            // Every failure path ends here, so callers treat null as failure.
            return null;
        }

        /// <summary>
        /// Comma, semicolon and space all separate tokens, and empty pieces are dropped afterwards,
        /// so "1,,2; 3" yields three tokens.
        /// </summary>
        static char[] ParamSep = new char[] { ',', ';', ' ' };
        /// <summary>
        /// Fills o from text. With a null o or empty source, o is left as it was, not cleared. With
        /// no format every token's type is guessed, with format "s" the whole source is one string,
        /// and otherwise tokens are paired with format type names.
        /// </summary>
        public static void ParseParams(ref Message.Params o, string source, string format)
        {
            if (o == null || string.IsNullOrEmpty(source))
                return;
            o.Clear();
            // no format string, just guess the type.
            if (string.IsNullOrEmpty(format))
            {
                // In guess mode the first token that fails to parse is logged and parsing stops,
                // leaving the pairs already added in o.
                List<string> arr = source.Split(ParamSep).ToList();
                arr.RemoveAll(s => string.IsNullOrEmpty(s));
                for (int i = 0; i < arr.Count; i++)
                {
                    var t = ParseType(arr[i]);
                    if (t != DataType.Unknown)
                    {
                        object v = Message.ParseValue(t, arr[i]);
                        if (v != null)
                        {
                            o.Add(new KeyValuePair<DataType, object>(t, v));
                            continue;
                        }
                    }
                    ULogFile.sharedInstance.LogError("Invalid paramter: " + arr[i]);
                    return;
                }
                return;
            }
            // just 1 string param
            if (format.Equals("s", StringComparison.InvariantCultureIgnoreCase))
            {
                // Separators are not split here, so "a, b" stays one string.
                var pair = new KeyValuePair<DataType, object>(DataType.String, string.IsNullOrEmpty(source) ? string.Empty : source);
                o.Add(pair);
                return;
            }
            // 获取类型列表，源数据列表
            List<string> typeList = format.Split(ParamSep).ToList();
            // Values are split on the same separators as the type names.
            List<string> valueList = source.Split(ParamSep).ToList();
            typeList.RemoveAll(s => string.IsNullOrEmpty(s));
            valueList.RemoveAll(s => string.IsNullOrEmpty(s));

            bool hasMore = false;
            // Type i is paired with value i, and the loop ends at the shorter list unless a "..."
            // entry was reached. For format "i,f,..." and source "3 2.5 x true 7": Integer 3,
            // Float 2.5, then from "..." on each value is guessed, so String "x", Bool true,
            // Integer 7.
            for (int i = 0; (i < typeList.Count || hasMore) && i < valueList.Count; i++)
            {
                if (!hasMore && typeList[i].Length == 0)
                    break;
                var t = DataType.Unknown;
                string s = hasMore ? null : typeList[i];
                if (!hasMore && s == "...")
                {
                    hasMore = true;
                }
                if (!hasMore)
                {
                    s = typeList[i];
                    // Only the first letter of a lowercased type name counts, so "i", "int" and
                    // "Integer" all mean Integer, and a name starting with 'l' means unsigned
                    // 64-bit.
                    s = s.Trim();
                    s = s.ToLower();
                    t = DataType.Unknown;
                    switch (s[0])
                    {
                        case 's':
                            t = DataType.String;
                            break;

                        case 'f':
                            t = DataType.Float;
                            break;

                        case 'i':
                            t = DataType.Integer;
                            break;

                        case 'u':
                            t = DataType.UnsignedInteger;
                            break;

                        case 'b':
                            t = DataType.Bool;
                            break;
                        case 'l':
                            t = DataType.UnsignedInteger64;
                            break;

                        default:
                            // The type stays Unknown, so ParseValue returns null and the check
                            // below ends parsing.
                            ULogFile.sharedInstance.LogError("Invalid typename list! [{0}]", format);
                            break;
                    }
                }
                else
                {
                    t = ParseType(valueList[i]);
                }

                // Parsing stops at the first bad value, keeping the pairs added before it.
                object value = Message.ParseValue(t, valueList[i]);
                if (value == null)
                {
                    ULogFile.sharedInstance.LogError("parse parameter failed: [{0}]", valueList[i]);
                    return;
                }
                o.Add(new KeyValuePair<DataType, object>(t, value));
            }
        }

        /// <summary>
        /// Same three modes as the string overload, but on tokens already split. Empty entries are
        /// removed from the caller's list itself. In "s" mode only the first entry is used.
        /// </summary>
        public static void ParseParams(ref Message.Params o, List<string> source, string format)
        {
            if (o == null || source == null || source.Count == 0)
                return;
            o.Clear();
            // no format string, just guess the type.
            if (string.IsNullOrEmpty(format))
            {
                List<string> arr = source;
                // arr is the caller's list, so this RemoveAll changes it.
                arr.RemoveAll(s => string.IsNullOrEmpty(s));
                for (int i = 0; i < arr.Count; i++)
                {
                    var t = ParseType(arr[i]);
                    if (t != DataType.Unknown)
                    {
                        object v = Message.ParseValue(t, arr[i]);
                        if (v != null)
                        {
                            o.Add(new KeyValuePair<DataType, object>(t, v));
                            continue;
                        }
                    }
                    ULogFile.sharedInstance.LogError("Invalid paramter: " + arr[i]);
                    return;
                }
                return;
            }
            // just 1 string param
            if (format.Equals("s", StringComparison.InvariantCultureIgnoreCase))
            {
                var pair = new KeyValuePair<DataType, object>(DataType.String, string.IsNullOrEmpty(source[0]) ? string.Empty : source[0]);
                o.Add(pair);
                return;
            }
            // 获取类型列表，源数据列表
            List<string> typeList = format.Split(ParamSep).ToList();
            // valueList is the caller's list, so the RemoveAll below changes it too.
            List<string> valueList = source;
            typeList.RemoveAll(s => string.IsNullOrEmpty(s));
            valueList.RemoveAll(s => string.IsNullOrEmpty(s));

            bool hasMore = false;
            for (int i = 0; (i < typeList.Count || hasMore) && i < valueList.Count; i++)
            {
                if (!hasMore && typeList[i].Length == 0)
                    break;
                var t = DataType.Unknown;
                string s = hasMore ? null : typeList[i];
                if (!hasMore && s == "...")
                {
                    hasMore = true;
                }
                if (!hasMore)
                {
                    s = typeList[i];
                    s = s.Trim();
                    s = s.ToLower();
                    t = DataType.Unknown;
                    switch (s[0])
                    {
                        case 's':
                            t = DataType.String;
                            break;

                        case 'f':
                            t = DataType.Float;
                            break;

                        case 'i':
                            t = DataType.Integer;
                            break;

                        case 'u':
                            t = DataType.UnsignedInteger;
                            break;

                        case 'b':
                            t = DataType.Bool;
                            break;
                        case 'l':
                            t = DataType.UnsignedInteger64;
                            break;

                        default:
                            ULogFile.sharedInstance.LogError("Invalid typename list! [{0}]", format);
                            break;
                    }
                }
                else
                {
                    t = ParseType(valueList[i]);
                }

                object value = Message.ParseValue(t, valueList[i]);
                if (value == null)
                {
                    ULogFile.sharedInstance.LogError("parse parameter failed: [{0}]", valueList[i]);
                    return;
                }
                o.Add(new KeyValuePair<DataType, object>(t, value));
            }
        }

        /// <summary>
        /// Looks up the message definition by name. Only a known name fills o, using the
        /// definition's format; an unknown name returns UnDefine and leaves o untouched.
        /// </summary>
        public static MessageId Parse(ref Message.Params o, string name, string source)
        {
            string format = string.Empty;
            MessageId msgId = FromMsgName(name, out format);
            if (msgId != MessageId.UnDefine)
            {
                ParseParams(ref o, source, format);
            }
            return msgId;
        }
    }
}
