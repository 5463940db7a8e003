/*
 * Publisher contract: Tick with a float time, type id, auto-tick toggle defaulting true.
 */
namespace Common.BitMsger
{
	public interface MessagePublisherBase
	{
		void Tick(float time);
		int GetMessageTypeId();
		bool IsAutoTickMsg();
		void EnableAutoTickMsg(bool enable = true);
	}
}
