/*
 * Holds three mount signals, info changed, model changed and new model obtained, each in its own
 * delegate field. The slot_ events maintain the chains: the first handler replaces the SigDef
 * placeholder and later handlers append. The placeholder returns when the last handler leaves.
 * Code that raises a signal reads the matching emit_ getter and invokes it.
 */
namespace Game
{   
    //SigGourd
    public class Mount_SigGroup
    {
        //触发
        public SigDef.InfoChanged emit_InfoChanged { get { return _onInfoChanged; } }
        public SigDef.ModelChanged emit_ModelChanged { get { return _onModelChanged; } }
        /// <summary>
        /// The getter exposes the delegate itself, so the caller invokes every current subscriber
        /// directly.
        /// </summary>
        public SigDef.GetNewModel emit_GetNewModel { get { return _onGetNewModel; } }

        //监听
        public event SigDef.InfoChanged slot_InfoChanged
        {
            add
            {
                // Swapping rather than combining keeps the placeholder out of the chain once a
                // real handler exists.
                if (_onInfoChanged == SigDef.dummy_handle_InfoChanged)
                {
                    _onInfoChanged = value;
                }
                else
                {
                    _onInfoChanged += value;
                }
            }
            remove
            {
                _onInfoChanged -= value;
                if (_onInfoChanged == null)
                {
                    _onInfoChanged = SigDef.dummy_handle_InfoChanged;
                }
            }
        }
        public event SigDef.ModelChanged slot_ModelChanged
        {
            add
            {
                if (_onModelChanged == SigDef.dummy_handle_ModelChanged)
                {
                    _onModelChanged = value;
                }
                else
                {
                    _onModelChanged += value;
                }
            }
            remove
            {
                // Removing an unknown handler returns the same chain, so the null check below
                // stays false.
                _onModelChanged -= value;
                if (_onModelChanged == null)
                {
                    _onModelChanged = SigDef.dummy_handle_ModelChanged;
                }
            }
        }
        public event SigDef.GetNewModel slot_GetNewModel
        {
            add
            {
                if (_onGetNewModel == SigDef.dummy_handle_GetNewModel)
                {
                    _onGetNewModel = value;
                }
                else
                {
                    _onGetNewModel += value;
                }
            }
            remove
            {
                // Example: with only C subscribed, -= C yields null, so the field goes back to the
                // placeholder.
                _onGetNewModel -= value;
                if (_onGetNewModel == null)
                {
                    _onGetNewModel = SigDef.dummy_handle_GetNewModel;
                }
            }
        }


        //数据
        private SigDef.InfoChanged _onInfoChanged = new SigDef.InfoChanged(SigDef.dummy_handle_InfoChanged);
        private SigDef.ModelChanged _onModelChanged = new SigDef.ModelChanged(SigDef.dummy_handle_ModelChanged);
        private SigDef.GetNewModel _onGetNewModel = new SigDef.GetNewModel(SigDef.dummy_handle_GetNewModel);

        public void Clear()
        {
            // Each field gets a new placeholder delegate, dropping all earlier subscribers.
            _onInfoChanged = new SigDef.InfoChanged(SigDef.dummy_handle_InfoChanged);
            _onModelChanged = new SigDef.ModelChanged(SigDef.dummy_handle_ModelChanged);
            _onGetNewModel = new SigDef.GetNewModel(SigDef.dummy_handle_GetNewModel);
        }
    }
}
