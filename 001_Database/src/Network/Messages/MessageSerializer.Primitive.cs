/*
 * Wraps BinaryReader and BinaryWriter calls in one named static method per field type, which the
 * message classes call field by field. The list methods are built on the single-value ones: each
 * writes or reads an Int16 count and then calls the matching single-value method once per element.
 * Readers and writers come in mirrored pairs. A change to one side of a pair must be made to the
 * other, or every message that uses it reads the wrong bytes. The fixed-size helpers take their
 * byte counts from the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Network.Messages
{
	/// <summary>
	/// The primitive readers and writers every generated message and record goes through.
	/// Wire format: numbers little-endian, as BinaryReader/BinaryWriter give them; a bool is one
	/// byte (0 or 1); a string is a UInt16 byte count followed by that many UTF-8 bytes (null is
	/// written as an empty string); a byte array is an Int16 count then the bytes; a list is an
	/// Int16 count then the elements, and a count of 0 or less reads back as null. Fixed-size
	/// strings take exactly the given number of bytes, zero-padded.
	/// </summary>
	public partial class MessageSerializer
	{
		/// <summary>
		/// Sizes of the fixed-size fields in the map files.
		/// </summary>
		public static class StandardLengths
		{
			public const int Bytes4 = 4;
			public const int String4 = 4;
			public const int Bytes32 = 32;
			public const int String32 = 32;
		}

		public static uint Read_UInt32(BinaryReader s)
		{
			// Reads four bytes little-endian. Like the other single-value readers here, it throws
			// EndOfStreamException when the stream ends first.
			return s.ReadUInt32();
		}

		public static void Write_UInt32(BinaryWriter s, uint value)
		{
			s.Write(value);
		}

		public static byte Read_Byte(BinaryReader s)
		{
			return s.ReadByte();
		}

		public static void Write_Byte(BinaryWriter s, byte value)
		{
			s.Write(value);
		}

		public static ulong Read_UInt64(BinaryReader s)
		{
			return s.ReadUInt64();
		}

		public static void Write_UInt64(BinaryWriter s, ulong value)
		{
			s.Write(value);
		}

		public static ushort Read_UInt16(BinaryReader s)
		{
			return s.ReadUInt16();
		}

		public static void Write_UInt16(BinaryWriter s, ushort value)
		{
			s.Write(value);
		}

		public static string Read_String(BinaryReader s)
		{
			// The count is in bytes, not characters, so a string's UTF-8 form can be at most 65535
			// bytes.
			ushort len = s.ReadUInt16();
			// Empty text reads nothing further and gives an empty string, never null.
			if (len == 0)
			{
				return string.Empty;
			}
			// ReadBytes returns fewer bytes instead of throwing when the stream ends early, so a
			// cut-off string decodes shorter.
			return Encoding.UTF8.GetString(s.ReadBytes(len));
		}

		public static void Write_String(BinaryWriter s, string value)
		{
			// Null and empty share a zero count, so a null string reads back as an empty one.
			if (string.IsNullOrEmpty(value))
			{
				s.Write((ushort)0);
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			// The count is the encoded length: "é" is 2 UTF-8 bytes, written as 02 00 C3 A9.
			s.Write((ushort)bytes.Length);
			s.Write(bytes);
		}

		public static int Read_Int32(BinaryReader s)
		{
			return s.ReadInt32();
		}

		public static void Write_Int32(BinaryWriter s, int value)
		{
			s.Write(value);
		}

		public static bool Read_Boolean(BinaryReader s)
		{
			// ReadBoolean takes any nonzero byte as true, while Write_Boolean only writes 0 or 1.
			return s.ReadBoolean();
		}

		public static void Write_Boolean(BinaryWriter s, bool value)
		{
			s.Write(value);
		}

		public static float Read_Single(BinaryReader s)
		{
			// Four bytes in IEEE 754 single precision, as BinaryReader reads them.
			return s.ReadSingle();
		}

		public static void Write_Single(BinaryWriter s, float value)
		{
			s.Write(value);
		}

		public static sbyte Read_SByte(BinaryReader s)
		{
			return s.ReadSByte();
		}

		public static void Write_SByte(BinaryWriter s, sbyte value)
		{
			s.Write(value);
		}

		public static short Read_Int16(BinaryReader s)
		{
			return s.ReadInt16();
		}

		public static void Write_Int16(BinaryWriter s, short value)
		{
			s.Write(value);
		}

		public static long Read_Int64(BinaryReader s)
		{
			return s.ReadInt64();
		}

		public static void Write_Int64(BinaryWriter s, long value)
		{
			s.Write(value);
		}

		public static double Read_Double(BinaryReader s)
		{
			return s.ReadDouble();
		}

		public static void Write_Double(BinaryWriter s, double value)
		{
			s.Write(value);
		}

		public static List<uint> ReadList_UInt32(BinaryReader s)
		{
			// The count is signed 16-bit, so a list holds at most 32767 elements. The bytes FF FF
			// read as -1, which gives null just like a count of 0.
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			// The capacity is set to the count up front, so the list never grows during the loop.
			List<uint> value = new List<uint>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_UInt32(s));
			}
			return value;
		}

		public static void WriteList_UInt32(BinaryWriter s, List<uint> value)
		{
			// Null and empty both write a count of 0, which ReadList_UInt32 turns into null, so an
			// empty list comes back as null.
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_UInt32(s, value[i]);
			}
		}

		public static List<byte> ReadList_Byte(BinaryReader s)
		{
			// Same layout with 1-byte elements: the list [7, 9] is 02 00 07 09.
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<byte> value = new List<byte>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_Byte(s));
			}
			return value;
		}

		public static void WriteList_Byte(BinaryWriter s, List<byte> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_Byte(s, value[i]);
			}
		}

		public static List<ulong> ReadList_UInt64(BinaryReader s)
		{
			// Each element takes 8 bytes after the 2-byte count, so three elements need 26 bytes.
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<ulong> value = new List<ulong>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_UInt64(s));
			}
			return value;
		}

		public static void WriteList_UInt64(BinaryWriter s, List<ulong> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_UInt64(s, value[i]);
			}
		}

		public static List<ushort> ReadList_UInt16(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<ushort> value = new List<ushort>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_UInt16(s));
			}
			return value;
		}

		public static void WriteList_UInt16(BinaryWriter s, List<ushort> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_UInt16(s, value[i]);
			}
		}

		public static List<string> ReadList_String(BinaryReader s)
		{
			// Each element is a string with its own length prefix, so the list's byte size depends
			// on the text. Elements come back empty rather than null.
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<string> value = new List<string>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_String(s));
			}
			return value;
		}

		public static void WriteList_String(BinaryWriter s, List<string> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				// Write_String writes null elements as empty strings.
				Write_String(s, value[i]);
			}
		}

		public static List<int> ReadList_Int32(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<int> value = new List<int>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_Int32(s));
			}
			return value;
		}

		public static void WriteList_Int32(BinaryWriter s, List<int> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_Int32(s, value[i]);
			}
		}

		public static List<bool> ReadList_Boolean(BinaryReader s)
		{
			// Each element is one byte, and any nonzero byte reads as true.
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<bool> value = new List<bool>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_Boolean(s));
			}
			return value;
		}

		public static void WriteList_Boolean(BinaryWriter s, List<bool> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_Boolean(s, value[i]);
			}
		}

		public static List<float> ReadList_Single(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<float> value = new List<float>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_Single(s));
			}
			return value;
		}

		public static void WriteList_Single(BinaryWriter s, List<float> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_Single(s, value[i]);
			}
		}

		public static List<sbyte> ReadList_SByte(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<sbyte> value = new List<sbyte>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_SByte(s));
			}
			return value;
		}

		public static void WriteList_SByte(BinaryWriter s, List<sbyte> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_SByte(s, value[i]);
			}
		}

		public static List<short> ReadList_Int16(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<short> value = new List<short>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_Int16(s));
			}
			return value;
		}

		public static void WriteList_Int16(BinaryWriter s, List<short> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_Int16(s, value[i]);
			}
		}

		public static List<long> ReadList_Int64(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<long> value = new List<long>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_Int64(s));
			}
			return value;
		}

		public static void WriteList_Int64(BinaryWriter s, List<long> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_Int64(s, value[i]);
			}
		}

		public static List<double> ReadList_Double(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<double> value = new List<double>(count);
			for (int i = 0; i < count; ++i)
			{
				value.Add(Read_Double(s));
			}
			return value;
		}

		public static void WriteList_Double(BinaryWriter s, List<double> value)
		{
			if (value == null || value.Count == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				Write_Double(s, value[i]);
			}
		}

		public static void Write_Bytes(BinaryWriter s, byte[] value)
		{
			// Uses the same count-then-data layout as the lists, but writes the array in one call.
			// Null and empty both give a count of 0.
			if (value == null || value.Length == 0)
			{
				Write_Int16(s, 0);
				return;
			}
			Write_Int16(s, (short)value.Length);
			s.Write(value);
		}

		/// <summary>
		/// Reads exactly size bytes and gives the UTF-8 text before the first zero byte.
		/// </summary>
		public static string Read_StringFixSize(BinaryReader s, int size)
		{
			// ReadBytes may return fewer than size bytes at the end of the stream, and the text is
			// then taken from what was read.
			byte[] bytes = s.ReadBytes(size);
			// The text ends at the first zero byte: with size 4, the bytes 41 42 00 00 give "AB".
			int len = Array.IndexOf(bytes, (byte)0);
			if (len < 0)
			{
				// With no zero byte the whole buffer is text, so a field filled to its full size
				// has no terminator.
				len = bytes.Length;
			}
			return Encoding.UTF8.GetString(bytes, 0, len);
		}

		/// <summary>
		/// Writes exactly size bytes: the UTF-8 text, cut to size or padded with zero bytes.
		/// </summary>
		public static void Write_StringFixSize(BinaryWriter s, string value, int size)
		{
			// Null and empty both give a field of all zero bytes.
			byte[] bytes = string.IsNullOrEmpty(value) ? new byte[0] : Encoding.UTF8.GetBytes(value);
			// Longer text is cut to size by bytes, not characters. Shorter text is padded by the
			// loop below, so "AB" with size 4 becomes 41 42 00 00.
			int len = Math.Min(bytes.Length, size);
			s.Write(bytes, 0, len);
			for (int i = len; i < size; ++i)
			{
				s.Write((byte)0);
			}
		}

		public static byte[] Read_BytesFixSize(BinaryReader s, int size)
		{
			// Returns the bytes as read, with no trimming. The array is shorter than size only if
			// the stream ended.
			return s.ReadBytes(size);
		}

		/// <summary>
		/// Writes the array, at most size bytes of it. Tags are written with their own length as
		/// the size, or with a bigger one (the scene file writes its 4-byte tag with
		/// ushort.MaxValue), so nothing is padded.
		/// </summary>
		public static void Write_BytesFixSize(BinaryWriter s, byte[] value, int size)
		{
			// A null array writes nothing at all, so the field takes no bytes rather than size
			// bytes.
			if (value != null)
			{
				s.Write(value, 0, Math.Min(value.Length, size));
			}
		}
	}
}
