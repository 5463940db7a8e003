namespace Game
{
    //SigGourd
    public class InputPriority_SigGroup
    {
        //触发
        public SigDef.InputPriorityChange emit_InputPriorityChange { get { return _onInputPriorityChange; } }

        //监听
        public event SigDef.InputPriorityChange slot_InputPriorityChange
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onInputPriorityChange == SigDef.dummy_handle_InputPriorityChange)
                {
                    _onInputPriorityChange = value;
                }
                else
                {
                    _onInputPriorityChange += value;
                }
            }
            remove
            {
                _onInputPriorityChange -= value;
                // The default comes back after the last listener leaves, so emit_InputPriorityChange stays callable.
                if (_onInputPriorityChange == null)
                {
                    _onInputPriorityChange = SigDef.dummy_handle_InputPriorityChange;
                }
            }
        }

        //数据
        private SigDef.InputPriorityChange _onInputPriorityChange = new SigDef.InputPriorityChange(SigDef.dummy_handle_InputPriorityChange);
    }
}
