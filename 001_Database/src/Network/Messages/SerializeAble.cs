using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Base of every record that goes over the wire inside a message. A record writes its fields in
	/// declaration order through MessageSerializer and reads them back in the same order; both
	/// return the number of bytes they moved the stream. A record that only travels one way keeps
	/// the other direction at its default, which moves nothing and returns 0.
	/// </summary>
	public class SerializeAble
	{
		public virtual int Serialize(BinaryWriter writer)
		{
			return 0;
		}

		public virtual int Deserialize(BinaryReader reader)
		{
			return 0;
		}
	}
}
