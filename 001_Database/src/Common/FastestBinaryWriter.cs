using System.IO;
using System.Text;

namespace Common
{
	/// <summary>
	/// Writes message fields to a stream: little-endian numbers and UTF-8 strings, as
	/// BinaryWriter does, into a fixed buffer that a reader may share.
	/// </summary>
	public class FastestBinaryWriter : BinaryWriter
	{
		public FastestBinaryWriter(byte[] buffer) : base(new MemoryStream(buffer, true), Encoding.UTF8)
		{
		}
	}
}
