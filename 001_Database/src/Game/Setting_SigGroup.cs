/*
 * Delivers two settings signals, one for received setting info and one for its EX variant, through
 * separate delegate fields that begin as SigDef placeholders. The slot_ events add and remove
 * handlers while keeping each field non-null. The emit_ getters hand the current chain to whoever
 * raises the signal, and Clear resets both.
 */
namespace Game 
{   
    //SigGourd
    public class Setting_SigGroup
    {
        //触发
        public SigDef.RecvSettingInfo emit_RecvSettingInfo { get { return _onRecvSettingInfo; } }
        public SigDef.RecvSettingInfoEX emit_RecvSettingInfoEX { get { return _onRecvSettingInfoEX; } }

        //监听
        public event SigDef.RecvSettingInfo slot_RecvSettingInfo
        {
            add
            {
                // Example: with the placeholder stored, adding H stores H alone; adding K next
                // stores H then K.
                if (_onRecvSettingInfo == SigDef.dummy_handle_RecvSettingInfo)
                {
                    _onRecvSettingInfo = value;
                }
                else
                {
                    _onRecvSettingInfo += value;
                }
            }
            remove
            {
                // Null after -= means the handler was the only subscriber.
                _onRecvSettingInfo -= value;
                if (_onRecvSettingInfo == null)
                {
                    _onRecvSettingInfo = SigDef.dummy_handle_RecvSettingInfo;
                }
            }
        }
        public event SigDef.RecvSettingInfoEX slot_RecvSettingInfoEX
        {
            add
            {
                if (_onRecvSettingInfoEX == SigDef.dummy_handle_RecvSettingInfoEX)
                {
                    _onRecvSettingInfoEX = value;
                }
                else
                {
                    _onRecvSettingInfoEX += value;
                }
            }
            remove
            {
                // Removing a handler that is absent from the EX chain leaves it unchanged.
                _onRecvSettingInfoEX -= value;
                if (_onRecvSettingInfoEX == null)
                {
                    _onRecvSettingInfoEX = SigDef.dummy_handle_RecvSettingInfoEX;
                }
            }
        }


        //数据
        private SigDef.RecvSettingInfo _onRecvSettingInfo = new SigDef.RecvSettingInfo(SigDef.dummy_handle_RecvSettingInfo);
        private SigDef.RecvSettingInfoEX _onRecvSettingInfoEX = new SigDef.RecvSettingInfoEX(SigDef.dummy_handle_RecvSettingInfoEX);

        public void Clear()
        {
            // Both chains are reseeded with new placeholder delegates, discarding their
            // subscribers.
            _onRecvSettingInfo = new SigDef.RecvSettingInfo(SigDef.dummy_handle_RecvSettingInfo);
            _onRecvSettingInfoEX = new SigDef.RecvSettingInfoEX(SigDef.dummy_handle_RecvSettingInfoEX);
        }
    }
}
