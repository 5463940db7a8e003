using System.IO;
using System.Text;

namespace Common
{
	/// <summary>
	/// Reads message fields from a stream: little-endian numbers and UTF-8 strings, as
	/// BinaryReader does, from a fixed buffer that a writer may share.
	/// </summary>
	public class FastestBinaryReader : BinaryReader
	{
		public FastestBinaryReader(byte[] buffer) : base(new MemoryStream(buffer, false), Encoding.UTF8)
		{
		}
	}
}
