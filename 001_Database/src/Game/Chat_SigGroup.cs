/*
 * Holds one delegate chain for the window-changed signal and keeps it non-null. It starts as the
 * SigDef dummy_handle_ placeholder. The first subscriber replaces that placeholder and later ones
 * are combined after it. emit_WindowChanged hands the current chain to callers to invoke.
 */
namespace Game
{   
    //SigGourd
    public class Chat_SigGroup
    {
        //触发
        public SigDef.WindowChanged emit_WindowChanged { get { return _onWindowChanged; } }

        //监听
        public event SigDef.WindowChanged slot_WindowChanged
        {
            add
            {
                // Delegate equality: true only while the placeholder is the sole entry in the
                // field.
                if (_onWindowChanged == SigDef.dummy_handle_WindowChanged)
                {
                    _onWindowChanged = value;
                }
                else
                {
                    _onWindowChanged += value;
                }
            }
            remove
            {
                _onWindowChanged -= value;
                // Removing the last subscriber leaves null, so the placeholder goes back in.
                if (_onWindowChanged == null)
                {
                    _onWindowChanged = SigDef.dummy_handle_WindowChanged;
                }
            }
        }

        //数据
        private SigDef.WindowChanged _onWindowChanged = new SigDef.WindowChanged(SigDef.dummy_handle_WindowChanged);

        public void Clear()
        {
            _onWindowChanged = new SigDef.WindowChanged(SigDef.dummy_handle_WindowChanged);
        }
    }
}
