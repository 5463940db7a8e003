/*
 * Routes two network-state signals, a condition change and a cancel of the disconnected state,
 * through private delegate fields seeded with SigDef placeholders. Listeners join and leave
 * through the slot_ events, which keep each field holding either real handlers or the placeholder.
 * Senders read emit_ and invoke it, and Clear resets both fields.
 */
namespace Game {
    //SigGourd
    public class NetCondition_SigGroup {
        //触发
        public SigDef.NetConditionChanged emit_NetConditionChanged { get { return _onNetConditionChanged; } }
        /// <summary>
        /// Returns a snapshot: later subscribes or unsubscribes produce new delegate instances and
        /// do not alter it.
        /// </summary>
        public SigDef.CancelDisconnectedState emit_CancelDisconnectedState { get { return _onCancelDisconnectedState; } }

        //监听
        public event SigDef.NetConditionChanged slot_NetConditionChanged {
            add {
                // True only while the placeholder is alone in the field.
                if (_onNetConditionChanged == SigDef.dummy_handle_NetConditionChanged) {
                    _onNetConditionChanged = value;
                }
                else {
                    _onNetConditionChanged += value;
                }
            }
            remove {
                _onNetConditionChanged -= value;
                if (_onNetConditionChanged == null) {
                    _onNetConditionChanged = SigDef.dummy_handle_NetConditionChanged;
                }
            }
        }
        public event SigDef.CancelDisconnectedState slot_CancelDisconnectedState {
            add {
                if (_onCancelDisconnectedState == SigDef.dummy_handle_CancelDisconnectedState) {
                    _onCancelDisconnectedState = value;
                }
                else {
                    _onCancelDisconnectedState += value;
                }
            }
            remove {
                // A handler subscribed twice needs two removals before the chain empties.
                _onCancelDisconnectedState -= value;
                if (_onCancelDisconnectedState == null) {
                    _onCancelDisconnectedState = SigDef.dummy_handle_CancelDisconnectedState;
                }
            }
        }

        //数据
        private SigDef.NetConditionChanged _onNetConditionChanged = new SigDef.NetConditionChanged(SigDef.dummy_handle_NetConditionChanged);
        private SigDef.CancelDisconnectedState _onCancelDisconnectedState = new SigDef.CancelDisconnectedState(SigDef.dummy_handle_CancelDisconnectedState);

        /// <summary>
        /// Unsubscribes every listener of both signals in one call.
        /// </summary>
        public void Clear() {
            _onNetConditionChanged = new SigDef.NetConditionChanged(SigDef.dummy_handle_NetConditionChanged);
            _onCancelDisconnectedState = new SigDef.CancelDisconnectedState(SigDef.dummy_handle_CancelDisconnectedState);
        }
    }
}
