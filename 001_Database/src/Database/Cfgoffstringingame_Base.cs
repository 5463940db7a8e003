/*
 * Matches text against a character tree stored in this table's data so it can mask or detect
 * listed words. Init reads it once from tableDataOffset: a first-character index, then the tree
 * itself. FindSensitiveWord picks the entry for the first character, and FindToTreeEnd walks the
 * tree nodes in step with the input. Folding covers only ASCII A–Z, which become lowercase.
 */
using Common;
using UnityEngine;

namespace Database
{
	public partial class Cfgoffstringingame
	{
		#region Functions
		
		static int firstCharCount;
		static char[] arrChar;
		static int[] arrCharBtPos;
		/// <summary>
		/// Each tree node is stored as a char code, a child count, and then its children in full,
		/// one after another.
		/// </summary>
		static ByteArray btTree;
		
		static void Init()
		{
			if( hasInit ) return;
			hasInit = true;

			// Requires FillBinary to have run, since reading starts at tableDataOffset in the
			// shared buffer.
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset;
			ByteArray firstCharsData = ba.ReadByteArray();
			btTree = ba.ReadByteArray();
			
			firstCharCount = firstCharsData.Read_int();
			arrChar = new char[firstCharCount];
			arrCharBtPos = new int[firstCharCount];
			for (int i = 0; i < firstCharCount; i++)
			{
				arrChar[i] = (char)firstCharsData.Read_int();
				arrCharBtPos[i] = firstCharsData.Read_int();
			}
		} // Init();
		
		static bool hasInit = false;
		
		public static string ReplaceKeyWords( string str )
		{
			Init();

			if( arrChar == null || btTree == null )
			{
				return str;
			}
			
			char[] arrStrChar = str.ToCharArray();
			int i = 0;
			while (i < str.Length)
			{
				// For example, with the single word "ab" stored, "xAbz" finds a match of length 2
				// at index 1 and returns "x**z".
				int sensitiveWordLength = FindSensitiveWord(arrStrChar, i);
				if (sensitiveWordLength > 0)
				{
					for (int j = 0; j < sensitiveWordLength; j++)
					{
						arrStrChar[i + j] = '*';
					}// end for;
					i = i + sensitiveWordLength;
				}// end if;
				else
				{
					i = i + 1;
				}// end else
			}// end while;

			return new string(arrStrChar);
		}// end method;
		
		static int maxDepthOfFind = 0;
		/// <summary>
		/// Equals 32, the distance from 'A' to 'a'.
		/// </summary>
		static int Aa = 'a' - 'A';
		static int FindSensitiveWord( char[] strToChars, int startIndex )
		{
			int findedMax = 0;

			char firstChar = strToChars[startIndex];
			if( firstChar >= 'A' && firstChar <= 'Z' ){ firstChar = (char)(firstChar + Aa); } // to lowerChar
			for( int i = 0; i < firstCharCount; i++ )
			{
				if( firstChar == arrChar[i] ) // first char find;
				{
					// Shared state, reset for each search: the deepest position matched so far.
					maxDepthOfFind = 0;
					btTree.position = arrCharBtPos[i];
					findedMax = FindToTreeEnd( strToChars, startIndex, 0 );
					break;
				}
			}
			return findedMax;
		}// end method;

		static int FindToTreeEnd( char[] strToChars, int startIndex, int currAddIndex )
		{
			// The node's char must be read before the checks below, so that ReadAllChild starts at
			// the child count.
			int data = btTree.Read_int();
			if( strToChars.Length <= startIndex + currAddIndex )
			{
				ReadAllChild();
				return 0;
			}

			char chara = strToChars[startIndex + currAddIndex];
			if( chara >= 'A' && chara <= 'Z' ){ chara = (char)(chara + Aa); } // to lowerChar
			// On a mismatch or at the end of the input, the node's whole subtree is skipped, which
			// leaves btTree at the next sibling node.
			if( data != chara )
			{
				ReadAllChild();
				return 0;
			}

			if( maxDepthOfFind < currAddIndex )
			{
				maxDepthOfFind = currAddIndex;
			}

			int childCount = btTree.Read_int();
			// A match length is returned only when a matched node has no children: for a match at
			// depth 1 that is 2 characters.
			if( childCount == 0 )
			{
				return currAddIndex + 1;
			}

			for( int i = 0; i < childCount; i++ )
			{
				// Once a deeper node has matched, the remaining siblings at this depth are not
				// tried.
				if( currAddIndex < maxDepthOfFind )
				{
					break;
				}

				int add = FindToTreeEnd( strToChars, startIndex, currAddIndex + 1 );
				if( add > 0 )
				{
					return add;
				}
			}
			return 0;
		} // method;

		static void ReadAllChild()
		{
			int childCount = btTree.Read_int();
			for( int i = 0; i < childCount; i++ )
			{
				btTree.Read_int();
				ReadAllChild();
			}
		} // method;

		/// <summary>
		/// Checks whether the string contains a sensitive word.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static bool IsContainsSensitiveWord( string str )
		{
			Init();

			if( arrChar == null || btTree == null )
			{
				return false;
			}

			char[] arrStrChar = str.ToCharArray();
			
			// Returns true at the first position where any word matches; an empty string returns
			// false.
			for (int i = 0; i < str.Length; i++)
			{
				int sensitiveWordLength = FindSensitiveWord(arrStrChar, i);
				if (sensitiveWordLength > 0)
				{
					return true;
				}// end if;
			}// end for;
			return false;
		}// end method;

		#endregion
	} // Cfgoffstringingame

} // Database
