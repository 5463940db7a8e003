/*
 * Handler type receiving a GS2U_BuffInfo network message.
 */
using Network.Messages;
namespace PelnoTra
{
	public delegate void Handle_BuffInfo(GS2U_BuffInfo msg);
}
