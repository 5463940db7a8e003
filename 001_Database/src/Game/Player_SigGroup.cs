/*
 * Stores the death-response signal as one delegate field. It starts as the SigDef placeholder, is
 * replaced by the first slot_DeadResponse subscriber and is restored when the last subscriber
 * leaves. As a result, emit_DeadResponse returns a delegate even when no one is subscribed.
 */
namespace Game
{   
    //SigGourd
    public class Player_SigGroup
    {
        //触发
        public SigDef.DeadResponse emit_DeadResponse { get { return _onDeadResponse; } }

        //监听
        public event SigDef.DeadResponse slot_DeadResponse
        {
            add
            {
                // Delegate equality against the placeholder decides whether to replace or combine.
                if (_onDeadResponse == SigDef.dummy_handle_DeadResponse)
                {
                    _onDeadResponse = value;
                }
                else
                {
                    _onDeadResponse += value;
                }
            }
            remove
            {
                _onDeadResponse -= value;
                if (_onDeadResponse == null)
                {
                    _onDeadResponse = SigDef.dummy_handle_DeadResponse;
                }
            }
        }

        //数据
        private SigDef.DeadResponse _onDeadResponse = new SigDef.DeadResponse(SigDef.dummy_handle_DeadResponse);

        public void Clear()
        {
            // Every subscriber is dropped; only a new placeholder remains.
            _onDeadResponse = new SigDef.DeadResponse(SigDef.dummy_handle_DeadResponse);
        }
    }
}
