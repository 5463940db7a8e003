namespace Game
{
    //SigGourd
    public class OperatorActivity_SigGroup
    {
        //触发
        public SigDef.OnActStateChanged emit_OnActStateChanged { get { return _onOnActStateChanged; } }
        public SigDef.OnRecvActivity emit_OnRecvActivity { get { return _onOnRecvActivity; } }
        public SigDef.OnRecvGetRewardAck emit_OnRecvGetRewardAck { get { return _onOnRecvGetRewardAck; } }

        //监听
        public event SigDef.OnActStateChanged slot_OnActStateChanged
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onOnActStateChanged == SigDef.dummy_handle_OnActStateChanged)
                {
                    _onOnActStateChanged = value;
                }
                else
                {
                    _onOnActStateChanged += value;
                }
            }
            remove
            {
                _onOnActStateChanged -= value;
                // The default comes back after the last listener leaves, so emit_OnActStateChanged stays callable.
                if (_onOnActStateChanged == null)
                {
                    _onOnActStateChanged = SigDef.dummy_handle_OnActStateChanged;
                }
            }
        }

        public event SigDef.OnRecvActivity slot_OnRecvActivity
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onOnRecvActivity == SigDef.dummy_handle_OnRecvActivity)
                {
                    _onOnRecvActivity = value;
                }
                else
                {
                    _onOnRecvActivity += value;
                }
            }
            remove
            {
                _onOnRecvActivity -= value;
                // The default comes back after the last listener leaves, so emit_OnRecvActivity stays callable.
                if (_onOnRecvActivity == null)
                {
                    _onOnRecvActivity = SigDef.dummy_handle_OnRecvActivity;
                }
            }
        }

        public event SigDef.OnRecvGetRewardAck slot_OnRecvGetRewardAck
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onOnRecvGetRewardAck == SigDef.dummy_handle_OnRecvGetRewardAck)
                {
                    _onOnRecvGetRewardAck = value;
                }
                else
                {
                    _onOnRecvGetRewardAck += value;
                }
            }
            remove
            {
                _onOnRecvGetRewardAck -= value;
                // The default comes back after the last listener leaves, so emit_OnRecvGetRewardAck stays callable.
                if (_onOnRecvGetRewardAck == null)
                {
                    _onOnRecvGetRewardAck = SigDef.dummy_handle_OnRecvGetRewardAck;
                }
            }
        }

        //数据
        private SigDef.OnActStateChanged _onOnActStateChanged = new SigDef.OnActStateChanged(SigDef.dummy_handle_OnActStateChanged);
        private SigDef.OnRecvActivity _onOnRecvActivity = new SigDef.OnRecvActivity(SigDef.dummy_handle_OnRecvActivity);
        private SigDef.OnRecvGetRewardAck _onOnRecvGetRewardAck = new SigDef.OnRecvGetRewardAck(SigDef.dummy_handle_OnRecvGetRewardAck);
    }
}
