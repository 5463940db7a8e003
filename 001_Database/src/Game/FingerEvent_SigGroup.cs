/*
 * Groups two slash signals, a normal one and an expert one, each in a separate delegate field with
 * its own SigDef placeholder. Event add and remove keep each field non-null, and the emit_ getters
 * give callers the chain to fire. The two chains never share subscribers.
 */
namespace Game {
    public class FingerEvent_SigGroup {
        //触发
        public SigDef.OnSlashSucc emit_OnSlashSucc { get { return _onOnSlashSucc; } }
        public SigDef.OnSlashSuccExpert emit_OnSlashSuccExpert { get { return _onOnSlashSuccExpert; } }

        //监听
        public event SigDef.OnSlashSucc slot_OnSlashSucc {
            add {
                // Example: with the placeholder stored, adding A gives A alone; adding B next
                // gives A then B, invoked in that order.
                if (_onOnSlashSucc == SigDef.dummy_handle_OnSlashSucc) {
                    _onOnSlashSucc = value;
                }
                else {
                    _onOnSlashSucc += value;
                }
            }
            remove {
                // -= builds a new chain without the handler; null here means it was the only one.
                _onOnSlashSucc -= value;
                if (_onOnSlashSucc == null) {
                    _onOnSlashSucc = SigDef.dummy_handle_OnSlashSucc;
                }
            }
        }
        public event SigDef.OnSlashSuccExpert slot_OnSlashSuccExpert {
            add {
                if (_onOnSlashSuccExpert == SigDef.dummy_handle_OnSlashSuccExpert) {
                    _onOnSlashSuccExpert = value;
                }
                else {
                    _onOnSlashSuccExpert += value;
                }
            }
            remove {
                _onOnSlashSuccExpert -= value;
                if (_onOnSlashSuccExpert == null) {
                    _onOnSlashSuccExpert = SigDef.dummy_handle_OnSlashSuccExpert;
                }
            }
        }

        //数据
        private SigDef.OnSlashSucc _onOnSlashSucc = new SigDef.OnSlashSucc(SigDef.dummy_handle_OnSlashSucc);
        private SigDef.OnSlashSuccExpert _onOnSlashSuccExpert = new SigDef.OnSlashSuccExpert(SigDef.dummy_handle_OnSlashSuccExpert);

        /// <summary>
        /// Resets both chains together, unsubscribing every listener of either slash signal.
        /// </summary>
        public void Clear() {
            _onOnSlashSucc = new SigDef.OnSlashSucc(SigDef.dummy_handle_OnSlashSucc);
            _onOnSlashSuccExpert = new SigDef.OnSlashSuccExpert(SigDef.dummy_handle_OnSlashSuccExpert);
        }
    }
}
