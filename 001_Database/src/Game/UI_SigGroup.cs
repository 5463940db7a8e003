/*
 * Keeps the play-sound signal in one delegate field. The field holds the SigDef placeholder until
 * a handler subscribes, and again after the last one unsubscribes or Clear runs.
 */
namespace Game {
    //SigGourd
    public class UI_SigGroup {
        //触发
        public SigDef.PlaySound emit_PlaySound { get { return _onPlaySound; } }

        //监听
        public event SigDef.PlaySound slot_PlaySound {
            add {
                if (_onPlaySound == SigDef.dummy_handle_PlaySound) {
                    _onPlaySound = value;
                }
                else {
                    _onPlaySound += value;
                }
            }
            remove {
                // Removes the most recent occurrence of the handler; a handler that was never
                // added leaves the chain as it was.
                _onPlaySound -= value;
                if (_onPlaySound == null) {
                    _onPlaySound = SigDef.dummy_handle_PlaySound;
                }
            }
        }

        //数据
        private SigDef.PlaySound _onPlaySound = new SigDef.PlaySound(SigDef.dummy_handle_PlaySound);

        public void Clear() {
            _onPlaySound = new SigDef.PlaySound(SigDef.dummy_handle_PlaySound);
        }
    }
}
