namespace Game
{
    //SigGourd
    public class QA_SigGroup
    {
        //触发
        public SigDef.OnRecvAnswerInfo emit_OnRecvAnswerInfo { get { return _onOnRecvAnswerInfo; } }
        public SigDef.OnRecvAnswerResult emit_OnRecvAnswerResult { get { return _onOnRecvAnswerResult; } }
        public SigDef.OnRecvLastResult emit_OnRecvLastResult { get { return _onOnRecvLastResult; } }
        public SigDef.OnRecvQuestion emit_OnRecvQuestion { get { return _onOnRecvQuestion; } }

        //监听
        public event SigDef.OnRecvAnswerInfo slot_OnRecvAnswerInfo
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onOnRecvAnswerInfo == SigDef.dummy_handle_OnRecvAnswerInfo)
                {
                    _onOnRecvAnswerInfo = value;
                }
                else
                {
                    _onOnRecvAnswerInfo += value;
                }
            }
            remove
            {
                _onOnRecvAnswerInfo -= value;
                // The default comes back after the last listener leaves, so emit_OnRecvAnswerInfo stays callable.
                if (_onOnRecvAnswerInfo == null)
                {
                    _onOnRecvAnswerInfo = SigDef.dummy_handle_OnRecvAnswerInfo;
                }
            }
        }

        public event SigDef.OnRecvAnswerResult slot_OnRecvAnswerResult
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onOnRecvAnswerResult == SigDef.dummy_handle_OnRecvAnswerResult)
                {
                    _onOnRecvAnswerResult = value;
                }
                else
                {
                    _onOnRecvAnswerResult += value;
                }
            }
            remove
            {
                _onOnRecvAnswerResult -= value;
                // The default comes back after the last listener leaves, so emit_OnRecvAnswerResult stays callable.
                if (_onOnRecvAnswerResult == null)
                {
                    _onOnRecvAnswerResult = SigDef.dummy_handle_OnRecvAnswerResult;
                }
            }
        }

        public event SigDef.OnRecvLastResult slot_OnRecvLastResult
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onOnRecvLastResult == SigDef.dummy_handle_OnRecvLastResult)
                {
                    _onOnRecvLastResult = value;
                }
                else
                {
                    _onOnRecvLastResult += value;
                }
            }
            remove
            {
                _onOnRecvLastResult -= value;
                // The default comes back after the last listener leaves, so emit_OnRecvLastResult stays callable.
                if (_onOnRecvLastResult == null)
                {
                    _onOnRecvLastResult = SigDef.dummy_handle_OnRecvLastResult;
                }
            }
        }

        public event SigDef.OnRecvQuestion slot_OnRecvQuestion
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onOnRecvQuestion == SigDef.dummy_handle_OnRecvQuestion)
                {
                    _onOnRecvQuestion = value;
                }
                else
                {
                    _onOnRecvQuestion += value;
                }
            }
            remove
            {
                _onOnRecvQuestion -= value;
                // The default comes back after the last listener leaves, so emit_OnRecvQuestion stays callable.
                if (_onOnRecvQuestion == null)
                {
                    _onOnRecvQuestion = SigDef.dummy_handle_OnRecvQuestion;
                }
            }
        }

        //数据
        private SigDef.OnRecvAnswerInfo _onOnRecvAnswerInfo = new SigDef.OnRecvAnswerInfo(SigDef.dummy_handle_OnRecvAnswerInfo);
        private SigDef.OnRecvAnswerResult _onOnRecvAnswerResult = new SigDef.OnRecvAnswerResult(SigDef.dummy_handle_OnRecvAnswerResult);
        private SigDef.OnRecvLastResult _onOnRecvLastResult = new SigDef.OnRecvLastResult(SigDef.dummy_handle_OnRecvLastResult);
        private SigDef.OnRecvQuestion _onOnRecvQuestion = new SigDef.OnRecvQuestion(SigDef.dummy_handle_OnRecvQuestion);
    }
}
