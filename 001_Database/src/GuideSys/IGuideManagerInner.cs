/*
 * Inner guide manager: pause flag, queuing next action config, UI layer injection, function-open
 * check.
 */
using Database;
namespace GuideSys
{
	public interface IGuideManagerInner
	{
		bool Pasue
		{
			get;
			set;
		}
		void PushInNext(CfgguideAction cfg);
		void SetGuideUILayer(IGuideUILayer iguideUiLayer);
		bool FunctionOpen(CfgguideAction cfg);
	}
}
