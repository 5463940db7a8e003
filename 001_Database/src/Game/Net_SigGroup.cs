namespace Game
{
    //SigGourd
    public class Net_SigGroup
    {
        //触发
        public SigDef.HeartBeatReceived emit_HeartBeatReceived { get { return _onHeartBeatReceived; } }
        public SigDef.HeartBeatSent emit_HeartBeatSent { get { return _onHeartBeatSent; } }

        //监听
        public event SigDef.HeartBeatReceived slot_HeartBeatReceived
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onHeartBeatReceived == SigDef.dummy_handle_HeartBeatReceived)
                {
                    _onHeartBeatReceived = value;
                }
                else
                {
                    _onHeartBeatReceived += value;
                }
            }
            remove
            {
                _onHeartBeatReceived -= value;
                // The default comes back after the last listener leaves, so emit_HeartBeatReceived stays callable.
                if (_onHeartBeatReceived == null)
                {
                    _onHeartBeatReceived = SigDef.dummy_handle_HeartBeatReceived;
                }
            }
        }

        public event SigDef.HeartBeatSent slot_HeartBeatSent
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onHeartBeatSent == SigDef.dummy_handle_HeartBeatSent)
                {
                    _onHeartBeatSent = value;
                }
                else
                {
                    _onHeartBeatSent += value;
                }
            }
            remove
            {
                _onHeartBeatSent -= value;
                // The default comes back after the last listener leaves, so emit_HeartBeatSent stays callable.
                if (_onHeartBeatSent == null)
                {
                    _onHeartBeatSent = SigDef.dummy_handle_HeartBeatSent;
                }
            }
        }

        //数据
        private SigDef.HeartBeatReceived _onHeartBeatReceived = new SigDef.HeartBeatReceived(SigDef.dummy_handle_HeartBeatReceived);
        private SigDef.HeartBeatSent _onHeartBeatSent = new SigDef.HeartBeatSent(SigDef.dummy_handle_HeartBeatSent);
    }
}
