/*
 * Collects two app-level signals, memory warning and becoming active from background, each in a
 * private delegate field seeded with its SigDef placeholder. Subscribing through slot_ replaces
 * the placeholder with the first handler and combines later ones. Unsubscribing restores the
 * placeholder when the chain empties, and Clear reseeds both fields. Emitters call the delegate
 * returned by the emit_ getters.
 */
namespace Game 
{   
    //SigGourd
    public class System_SigGroup
    {
        //触发
        public SigDef.MemoryWarning emit_MemoryWarning { get { return _onMemoryWarning; } }
        /// <summary>
        /// Invoking the returned delegate runs handlers in subscription order; a delegate fetched
        /// earlier does not see later changes.
        /// </summary>
        public SigDef.AppBecomeActiveFromBackground emit_AppBecomeActiveFromBackground { get { return _onAppBecomeActiveFromBackground; } }

        //监听
        public event SigDef.MemoryWarning slot_MemoryWarning
        {
            add
            {
                // Equality holds only while the placeholder is the sole entry.
                if (_onMemoryWarning == SigDef.dummy_handle_MemoryWarning)
                {
                    _onMemoryWarning = value;
                }
                else
                {
                    _onMemoryWarning += value;
                }
            }
            remove
            {
                _onMemoryWarning -= value;
                if (_onMemoryWarning == null)
                {
                    _onMemoryWarning = SigDef.dummy_handle_MemoryWarning;
                }
            }
        }
        public event SigDef.AppBecomeActiveFromBackground slot_AppBecomeActiveFromBackground
        {
            add
            {
                if (_onAppBecomeActiveFromBackground == SigDef.dummy_handle_AppBecomeActiveFromBackground)
                {
                    _onAppBecomeActiveFromBackground = value;
                }
                else
                {
                    _onAppBecomeActiveFromBackground += value;
                }
            }
            remove
            {
                _onAppBecomeActiveFromBackground -= value;
                // Without this reset the field would stay null and
                // emit_AppBecomeActiveFromBackground would return null.
                if (_onAppBecomeActiveFromBackground == null)
                {
                    _onAppBecomeActiveFromBackground = SigDef.dummy_handle_AppBecomeActiveFromBackground;
                }
            }
        }

        //数据
        private SigDef.MemoryWarning _onMemoryWarning = new SigDef.MemoryWarning(SigDef.dummy_handle_MemoryWarning);
        private SigDef.AppBecomeActiveFromBackground _onAppBecomeActiveFromBackground = new SigDef.AppBecomeActiveFromBackground(SigDef.dummy_handle_AppBecomeActiveFromBackground);

        /// <summary>
        /// Drops the subscribers of both signals at once.
        /// </summary>
        public void Clear()
        {
            _onMemoryWarning = new SigDef.MemoryWarning(SigDef.dummy_handle_MemoryWarning);
            _onAppBecomeActiveFromBackground = new SigDef.AppBecomeActiveFromBackground(SigDef.dummy_handle_AppBecomeActiveFromBackground);
        }
    }
}
