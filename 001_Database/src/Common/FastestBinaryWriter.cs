using System.IO;
using System.Text;

namespace Common
{
	/// <summary>
	/// Writes message fields to a stream: little-endian numbers and UTF-8 strings, as
	/// BinaryWriter does; the stream stays open when the writer is disposed.
	/// </summary>
	public class FastestBinaryWriter : BinaryWriter
	{
		public FastestBinaryWriter(Stream output) : base(output, Encoding.UTF8, true)
		{
		}
	}
}
