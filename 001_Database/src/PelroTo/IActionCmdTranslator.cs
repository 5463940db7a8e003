namespace PelroTo
{
    // ActionCmd 到具体执行的控制指令的转换器接口。此接口目前要求自已的子类处于挂在Entity上适用，并进行除了对ActionMouldule中的初始化外并每帧对ActionModule进行操作，不需要进行能单独对ActionModule进行unity类型的操作接口处理。
    public interface IActionCmdTranslator
    {
		// prepare the control cmd based on the action cmd.
		bool		ActionCmd_Translate(ActionCmd action, CtrCmd cmd);
		/// <summary>
		/// state is an ActionCmdState, which includes the internal Continue value.
		/// </summary>
		void		ActionCmd_StateChange(ActionCmd action, ActionCmdState state);
	}
}
