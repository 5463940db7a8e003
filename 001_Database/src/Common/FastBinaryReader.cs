using System.IO;
using System.Text;

namespace Common
{
	/// <summary>
	/// Reads message fields from a stream: little-endian numbers and UTF-8 strings, as
	/// BinaryReader does; the stream stays open when the reader is disposed.
	/// </summary>
	public class FastBinaryReader : BinaryReader
	{
		public FastBinaryReader(Stream input) : base(input, Encoding.UTF8, true)
		{
		}
	}
}
