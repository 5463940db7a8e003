/*
 * Resolves localized strings by id from a binary string bank under the Lua database root.
 * LoadStringBank reads the string count, a key-section position and a table of per-string
 * positions, and LocalizeString reads each string on its first request, decodes its escapes and
 * caches it. UnLocalize and LocalizeChs return their input unchanged. Both UTF-8 helpers copy
 * their input into one static 4096-byte buffer before decoding it.
 */
using System;
using System.Text;
using Common;

namespace Database
{
    public static class Dataset
    {
        public static string UnLocalize(string text)
        {
           
            return text;
        }

        public static string LocalizeChs(ref string chsText)
        {
            return chsText;
        }

        private static int stringCount;
        private static string[] arrString = null;
        private static int[] arrBaPosition = null;
        private static ByteArray baString;
        private static int strPositionOffset;

        public static string LocalizeString(int id)
        {
            LoadStringBank();

            // An id out of range, or a bank that is not loaded, yields the id as decimal text, so
            // 42 gives "42".
            if (arrString != null && id >= 0 && id < arrString.Length)
            {
                if (arrString[id] == null)
                    arrString[id] = ReadString(arrBaPosition[id]);
                return arrString[id];
            }
            else
                return id.ToString();
        }
        private static string ReadString(int position)
        {
            baString.position = position + strPositionOffset;
            string s = baString.Read_string();
            s = Common.StringUtils.DecodeEscape(s, null);
            return s;
        }

        public static void LoadStringBank()
        {
            // The bank loads once; if the file is missing arrString stays null, so every later
            // call tries again.
            if (arrString != null)
                return;
            string name = "_LocaleText.bt";

            try
            {
                var path = string.Format("{0}/{1}", UniLuax.LuaDatabase.ROOT, name);
                if (System.IO.File.Exists(path))
                {
                    baString = new ByteArray(path);
                    stringCount = baString.Read_int();
                    int iEndPosition = baString.position;
                    int iKeyStart = baString.Read_int();
                    // The position after the key-section int, where the per-string position table
                    // begins.
                    baString.position = iEndPosition + 4;
                    arrString = new string[stringCount];
                    arrBaPosition = new int[stringCount];
                    for (int i = 0; i < stringCount; i++) arrBaPosition[i] = baString.Read_int();
                    baString.position = iKeyStart;
                    int iKeyCount = baString.Read_int();
                    // String positions in the table are relative to this offset, just past the key
                    // count.
                    strPositionOffset = baString.position;
                }
                else
                {
                    ULogFile.sharedInstance.Log("localize file not exist {0} ", path);
                }
            }
            catch (System.Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }

        }
        private static byte[] m_bytes = new byte[4096];

        public static string DecodeFromUtf8(string utf8String)
        {
            if (!String.IsNullOrEmpty(utf8String))
            {
                for (int i = 0; i < utf8String.Length; i++)
                {
                    // Takes the low byte of each char, treating the string as one UTF-8 byte per
                    // char.
                    m_bytes[i] = (byte)utf8String[i];
                }
                if (utf8String.Length < m_bytes.Length)
                    m_bytes[utf8String.Length] = 0;
                // Decodes exactly Length bytes, so the zero written after them does not change the
                // result.
                return System.Text.Encoding.UTF8.GetString(m_bytes, 0, utf8String.Length);
            }
            return string.Empty;
        }

        public static string DecodeFromUtf8Bytes(byte[] utf8String)
        {
            if (utf8String != null)
            {
                for (int i = 0; i < utf8String.Length; i++)
                {
                    m_bytes[i] = utf8String[i];
                }
                return System.Text.Encoding.UTF8.GetString(m_bytes, 0, utf8String.Length);
            }
            return string.Empty;
        }

    }
}
