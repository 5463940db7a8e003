namespace PelroTo
{
    public enum ActionCmdState
    {
		/// <summary>
		/// New is zero, the default for a freshly created command.
		/// </summary>
		New,	   //————————新生
		Running,   //————————执行中

		Finished,  //————————完成

		TimeOver,  //————————超时

		Killed,	   //————————被终止

		//the following is internal state.
		Continue,  //————————继续
	}
}
