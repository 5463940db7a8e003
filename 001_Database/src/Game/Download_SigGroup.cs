/*
 * Keeps a single download-progress signal in a delegate field that holds either subscribers or the
 * SigDef dummy_handle_ placeholder, so emit_ProgressChanged can be called even when nobody
 * listens.
 */
namespace Game 
{   
    //SigGourd
    public class Download_SigGroup
    {
        //触发
        public SigDef.ProgressChanged emit_ProgressChanged { get { return _onProgressChanged; } }

        //监听
        public event SigDef.ProgressChanged slot_ProgressChanged
        {
            add
            {
                if (_onProgressChanged == SigDef.dummy_handle_ProgressChanged)
                {
                    // The first handler takes the placeholder's place, so the placeholder is not
                    // invoked alongside real subscribers.
                    _onProgressChanged = value;
                }
                else
                {
                    _onProgressChanged += value;
                }
            }
            remove
            {
                _onProgressChanged -= value;
                if (_onProgressChanged == null)
                {
                    _onProgressChanged = SigDef.dummy_handle_ProgressChanged;
                }
            }
        }

        //数据
        private SigDef.ProgressChanged _onProgressChanged = new SigDef.ProgressChanged(SigDef.dummy_handle_ProgressChanged);

        public void Clear()
        {
            // Drops every subscriber at once; any later unsubscribe then leaves the placeholder
            // untouched.
            _onProgressChanged = new SigDef.ProgressChanged(SigDef.dummy_handle_ProgressChanged);
        }
    }
}
