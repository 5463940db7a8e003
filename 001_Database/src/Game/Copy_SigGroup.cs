/*
 * Carries two independent signals, process changes and highest-score changes, each in its own
 * delegate field seeded with a SigDef dummy_handle_ placeholder. Subscribing swaps the placeholder
 * out for the first handler and appends later ones. Unsubscribing restores the placeholder once
 * the chain empties, and Clear reseeds both fields at once. Emitters fetch the delegate through
 * the emit_ getters and call it.
 */
namespace Game {
    //SigGourd
    public class Copy_SigGroup {
        //触发
        public SigDef.ProcessChanged emit_ProcessChanged { get { return _onProcessChanged; } }
        /// <summary>
        /// Returns the chain as it stands now; delegates are immutable, so a handler added after
        /// this call is not in the returned instance.
        /// </summary>
        public SigDef.HightestScoreChanged emit_HightestScoreChanged { get { return _onHightestScoreChanged; } }

        //监听
        public event SigDef.ProcessChanged slot_ProcessChanged {
            add {
                if (_onProcessChanged == SigDef.dummy_handle_ProcessChanged) {
                    _onProcessChanged = value;
                }
                else {
                    _onProcessChanged += value;
                }
            }
            remove {
                _onProcessChanged -= value;
                if (_onProcessChanged == null) {
                    _onProcessChanged = SigDef.dummy_handle_ProcessChanged;
                }
            }
        }
        public event SigDef.HightestScoreChanged slot_HightestScoreChanged {
            add {
                if (_onHightestScoreChanged == SigDef.dummy_handle_HightestScoreChanged) {
                    _onHightestScoreChanged = value;
                }
                else {
                    _onHightestScoreChanged += value;
                }
            }
            remove {
                // A handler subscribed twice is removed one occurrence at a time, the most
                // recently added first.
                _onHightestScoreChanged -= value;
                if (_onHightestScoreChanged == null) {
                    _onHightestScoreChanged = SigDef.dummy_handle_HightestScoreChanged;
                }
            }
        }

        //数据
        private SigDef.ProcessChanged _onProcessChanged = new SigDef.ProcessChanged(SigDef.dummy_handle_ProcessChanged);
        private SigDef.HightestScoreChanged _onHightestScoreChanged = new SigDef.HightestScoreChanged(SigDef.dummy_handle_HightestScoreChanged);

        public void Clear() {
            _onProcessChanged = new SigDef.ProcessChanged(SigDef.dummy_handle_ProcessChanged);
            _onHightestScoreChanged = new SigDef.HightestScoreChanged(SigDef.dummy_handle_HightestScoreChanged);
        }
    }
}
