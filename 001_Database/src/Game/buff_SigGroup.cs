/*
 * Holds two signals as private delegate fields, each fired through a read-only emit_ property and
 * subscribed to through a slot_ event. A field starts as a wrapper around the matching SigDef
 * dummy handler. The first subscriber replaces that placeholder, and it comes back when the last
 * subscriber is removed, so add and remove leave emit_ non-null. Clear restores both placeholders.
 */
namespace Game
{
    public class buff_SigGroup
    {
        /// <summary>
        /// Returns the stored delegate itself; delegates cannot change once made, so a value read
        /// here keeps the subscriber list it had when it was read.
        /// </summary>
        public SigDef.GetPKProtectBuff emit_GetPKProtectBuff
        {
            get { return _onGetPKProtectBuff; }
        }
        public SigDef.EndPKProtectBuff emit_EndPKProtectBuff
        {
            get { return _onEndPKProtectBuff; }
        }

        private SigDef.GetPKProtectBuff _onGetPKProtectBuff = new SigDef.GetPKProtectBuff(SigDef.dummy_handle_GetPKProtectBuff);
        public event SigDef.GetPKProtectBuff slot_GetPKProtectBuff
        {
            add
            {
                // Delegate equality compares method and target, so a fresh dummy wrapper equals
                // the stored one. Example: with no subscribers, adding H leaves just H, not dummy
                // plus H.
                if (this._onGetPKProtectBuff == new SigDef.GetPKProtectBuff(SigDef.dummy_handle_GetPKProtectBuff))
                {
                    this._onGetPKProtectBuff = value;
                }
                else
                {
                    this._onGetPKProtectBuff += value;
                }
            }
            remove
            {
                this._onGetPKProtectBuff -= value;
                if (this._onGetPKProtectBuff == null)
                {
                    this._onGetPKProtectBuff = new SigDef.GetPKProtectBuff(SigDef.dummy_handle_GetPKProtectBuff);
                }
            }
        }
        private SigDef.EndPKProtectBuff _onEndPKProtectBuff = new SigDef.EndPKProtectBuff(SigDef.dummy_handle_EndPKProtectBuff);
        public event SigDef.EndPKProtectBuff slot_EndPKProtectBuff
        {
            add
            {
                if (this._onEndPKProtectBuff == new SigDef.EndPKProtectBuff(SigDef.dummy_handle_EndPKProtectBuff))
                {
                    this._onEndPKProtectBuff = value;
                }
                else
                {
                    this._onEndPKProtectBuff += value;
                }
            }
            remove
            {
                this._onEndPKProtectBuff -= value;
                if (this._onEndPKProtectBuff == null)
                {
                    this._onEndPKProtectBuff = new SigDef.EndPKProtectBuff(SigDef.dummy_handle_EndPKProtectBuff);
                }
            }
        }
        /// <summary>
        /// Drops every handler without going through the remove accessors, so a later removal of an
        /// old handler finds only the dummy and changes nothing.
        /// </summary>
        public void Clear()
        {
            _onGetPKProtectBuff = new SigDef.GetPKProtectBuff(SigDef.dummy_handle_GetPKProtectBuff);
            _onEndPKProtectBuff = new SigDef.EndPKProtectBuff(SigDef.dummy_handle_EndPKProtectBuff);
        }
    }
}
