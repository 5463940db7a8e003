/*
 * Wraps the command signal in one delegate field that subscribing, unsubscribing and Clear never
 * leave null, so emit_Command can be invoked without a null check.
 */
namespace Game {
    public class Cmd_SigGroup {
        //触发
        public SigDef.Command emit_Command { get { return _onCommand; } }

        //监听
        public event SigDef.Command slot_Command {
            add {
                if (_onCommand == SigDef.dummy_handle_Command) {
                    _onCommand = value;
                }
                else {
                    _onCommand += value;
                }
            }
            remove {
                // Removing a handler that was never added leaves the chain unchanged.
                _onCommand -= value;
                if (_onCommand == null) {
                    _onCommand = SigDef.dummy_handle_Command;
                }
            }
        }

        //数据
        private SigDef.Command _onCommand = new SigDef.Command(SigDef.dummy_handle_Command);

        public void Clear() {
            _onCommand = new SigDef.Command(SigDef.dummy_handle_Command);
        }
    }
}
