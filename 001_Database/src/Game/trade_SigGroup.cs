/*
 * Carries three trade signals, trade list query, trade info query and trade operation result. Each
 * is stored in a private delegate field that starts as its SigDef placeholder. Listeners attach
 * through the slot_ events, where the first handler replaces the placeholder and later handlers
 * are combined after it. When the last handler detaches, the placeholder is put back. The emit_
 * getters return the chain for invocation, and Clear reseeds all three fields.
 */
namespace Game
{   
    //SigGourd
    public class trade_SigGroup
    {
        //触发
        public SigDef.QueryTradeList emit_QueryTradeList { get { return _onQueryTradeList; } }
        public SigDef.QueryTradeInfo emit_QueryTradeInfo { get { return _onQueryTradeInfo; } }
        /// <summary>
        /// Each getter returns the field at the moment of the call; later changes produce new
        /// delegates and are not reflected.
        /// </summary>
        public SigDef.OpTradeResult emit_OpTradeResult { get { return _onOpTradeResult; } }

        //监听
        public event SigDef.QueryTradeList slot_QueryTradeList
        {
            add
            {
                // Holds only while the placeholder is the sole entry in the field.
                if (_onQueryTradeList == SigDef.dummy_handle_QueryTradeList)
                {
                    _onQueryTradeList = value;
                }
                else
                {
                    _onQueryTradeList += value;
                }
            }
            remove
            {
                // Subtracting from a single-handler chain yields null, which the next check turns
                // back into the placeholder.
                _onQueryTradeList -= value;
                if (_onQueryTradeList == null)
                {
                    _onQueryTradeList = SigDef.dummy_handle_QueryTradeList;
                }
            }
        }
        public event SigDef.QueryTradeInfo slot_QueryTradeInfo
        {
            add
            {
                if (_onQueryTradeInfo == SigDef.dummy_handle_QueryTradeInfo)
                {
                    _onQueryTradeInfo = value;
                }
                else
                {
                    _onQueryTradeInfo += value;
                }
            }
            remove
            {
                _onQueryTradeInfo -= value;
                if (_onQueryTradeInfo == null)
                {
                    _onQueryTradeInfo = SigDef.dummy_handle_QueryTradeInfo;
                }
            }
        }
        public event SigDef.OpTradeResult slot_OpTradeResult
        {
            add
            {
                if (_onOpTradeResult == SigDef.dummy_handle_OpTradeResult)
                {
                    _onOpTradeResult = value;
                }
                else
                {
                    // A handler added twice fires twice per emit and is removed one occurrence per
                    // unsubscribe.
                    _onOpTradeResult += value;
                }
            }
            remove
            {
                _onOpTradeResult -= value;
                if (_onOpTradeResult == null)
                {
                    _onOpTradeResult = SigDef.dummy_handle_OpTradeResult;
                }
            }
        }


        //数据
        private SigDef.QueryTradeList _onQueryTradeList = new SigDef.QueryTradeList(SigDef.dummy_handle_QueryTradeList);
        private SigDef.QueryTradeInfo _onQueryTradeInfo = new SigDef.QueryTradeInfo(SigDef.dummy_handle_QueryTradeInfo);
        private SigDef.OpTradeResult _onOpTradeResult = new SigDef.OpTradeResult(SigDef.dummy_handle_OpTradeResult);

        public void Clear()
        {
            // Subscribers of all three trade signals are dropped together.
            _onQueryTradeList = new SigDef.QueryTradeList(SigDef.dummy_handle_QueryTradeList);
            _onQueryTradeInfo = new SigDef.QueryTradeInfo(SigDef.dummy_handle_QueryTradeInfo);
            _onOpTradeResult = new SigDef.OpTradeResult(SigDef.dummy_handle_OpTradeResult);
        }
    }
}
