/*
 * Handles three diamond signals, a single slot update, a merge result and a merge failure. Each
 * uses a private delegate field that starts as its SigDef placeholder. The slot_ events let
 * listeners join and leave while keeping every field non-null. Code raising a signal invokes the
 * chain returned by the matching emit_ getter, and Clear resets all three chains together.
 */
namespace Game
{   
    //SigGourd
    public class diamond_SigGroup
    {
        //触发
        public SigDef.UpdateSlotOne emit_UpdateSlotOne { get { return _onUpdateSlotOne; } }
        public SigDef.MergeResult emit_MergeResult { get { return _onMergeResult; } }
        /// <summary>
        /// The merge result and merge failure chains are separate, so a listener that needs both
        /// must subscribe to each.
        /// </summary>
        public SigDef.MergeFail emit_MergeFail { get { return _onMergeFail; } }

        //监听
        public event SigDef.UpdateSlotOne slot_UpdateSlotOne
        {
            add
            {
                // The first subscriber replaces the placeholder instead of joining it, so the
                // placeholder is invoked only while no one listens.
                if (_onUpdateSlotOne == SigDef.dummy_handle_UpdateSlotOne)
                {
                    _onUpdateSlotOne = value;
                }
                else
                {
                    _onUpdateSlotOne += value;
                }
            }
            remove
            {
                // Example: with A and B subscribed, removing A leaves B. Removing B empties the
                // chain and brings the placeholder back.
                _onUpdateSlotOne -= value;
                if (_onUpdateSlotOne == null)
                {
                    _onUpdateSlotOne = SigDef.dummy_handle_UpdateSlotOne;
                }
            }
        }
        public event SigDef.MergeResult slot_MergeResult
        {
            add
            {
                if (_onMergeResult == SigDef.dummy_handle_MergeResult)
                {
                    _onMergeResult = value;
                }
                else
                {
                    _onMergeResult += value;
                }
            }
            remove
            {
                _onMergeResult -= value;
                if (_onMergeResult == null)
                {
                    _onMergeResult = SigDef.dummy_handle_MergeResult;
                }
            }
        }
        public event SigDef.MergeFail slot_MergeFail
        {
            add
            {
                if (_onMergeFail == SigDef.dummy_handle_MergeFail)
                {
                    _onMergeFail = value;
                }
                else
                {
                    _onMergeFail += value;
                }
            }
            remove
            {
                // Removing a handler that was never added leaves the chain unchanged, so the null
                // check stays false.
                _onMergeFail -= value;
                if (_onMergeFail == null)
                {
                    _onMergeFail = SigDef.dummy_handle_MergeFail;
                }
            }
        }


        //数据
        private SigDef.UpdateSlotOne _onUpdateSlotOne = new SigDef.UpdateSlotOne(SigDef.dummy_handle_UpdateSlotOne);
        private SigDef.MergeResult _onMergeResult = new SigDef.MergeResult(SigDef.dummy_handle_MergeResult);
        private SigDef.MergeFail _onMergeFail = new SigDef.MergeFail(SigDef.dummy_handle_MergeFail);

        public void Clear()
        {
            // New placeholder delegates replace the three chains, dropping every subscriber.
            _onUpdateSlotOne = new SigDef.UpdateSlotOne(SigDef.dummy_handle_UpdateSlotOne);
            _onMergeResult = new SigDef.MergeResult(SigDef.dummy_handle_MergeResult);
            _onMergeFail = new SigDef.MergeFail(SigDef.dummy_handle_MergeFail);
        }
    }
}
