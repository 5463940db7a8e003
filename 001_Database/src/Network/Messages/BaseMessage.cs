using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Base of every network message. A message is a record with a number: GetId gives the
	/// MessageType that goes in front of the body on the wire. Outgoing messages override
	/// Serialize, incoming ones Deserialize and a static Create that MessageFactory registers.
	/// </summary>
	public abstract class BaseMessage : SerializeAble
	{
		public abstract MessageType GetId();
	}
}
