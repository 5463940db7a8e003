/*
 * Bundles the five friend signals (online, offline, info changed, added and deleted) into one
 * object. Each is backed by a private delegate field that starts as its SigDef dummy_handle_
 * placeholder. Every event follows the same rule: subscribing replaces the placeholder with the
 * first handler and combines any further ones. Unsubscribing puts the placeholder back when the
 * chain empties, and the emit_ getters return the chain for a caller to invoke. Clear reseeds all
 * five fields.
 */
namespace Game 
{   
    //SigGourd
    public class Friend_SigGroup
    {
        //触发
        public SigDef.OnFriendOnline emit_OnFriendOnline { get { return _onOnFriendOnline; } }
        /// <summary>
        /// Each emit_ getter hands out the current field value; invoking it runs the handlers in
        /// the order they were subscribed.
        /// </summary>
        public SigDef.OnFriendOffline emit_OnFriendOffline { get { return _onOnFriendOffline; } }
        public SigDef.OnFriendInfoChanged emit_OnFriendInfoChanged { get { return _onOnFriendInfoChanged; } }
        public SigDef.AddFriend emit_AddFriend { get { return _onAddFriend; } }
        public SigDef.DelFriend emit_DelFriend { get { return _onDelFriend; } }

        //监听
        public event SigDef.OnFriendOnline slot_OnFriendOnline
        {
            add
            {
                // Compares by delegate equality, so this branch is taken only while the
                // placeholder is the sole entry.
                if (_onOnFriendOnline == SigDef.dummy_handle_OnFriendOnline)
                {
                    _onOnFriendOnline = value;
				}
				else
				{
                    // Combining creates a new delegate instance; a chain already fetched through
                    // emit_OnFriendOnline keeps its old list.
                    _onOnFriendOnline += value;
				}
			}
			remove
			{
                _onOnFriendOnline -= value;
                // Example: with handlers A and B subscribed, removing A leaves B. Removing B then
                // leaves null, and the placeholder is restored.
                if (_onOnFriendOnline == null)
                {
                    _onOnFriendOnline = SigDef.dummy_handle_OnFriendOnline;
				}
			}
		}
        public event SigDef.OnFriendOffline slot_OnFriendOffline
        {
            add
            {
                if (_onOnFriendOffline == SigDef.dummy_handle_OnFriendOffline)
                {
                    _onOnFriendOffline = value;
                }
                else
                {
                    _onOnFriendOffline += value;
                }
            }
            remove
            {
                // Unsubscribing while only the placeholder is stored changes nothing, because the
                // handler being removed is not in the chain.
                _onOnFriendOffline -= value;
                if (_onOnFriendOffline == null)
                {
                    _onOnFriendOffline = SigDef.dummy_handle_OnFriendOffline;
                }
            }
        }
        public event SigDef.OnFriendInfoChanged slot_OnFriendInfoChanged
        {
            add
            {
                if (_onOnFriendInfoChanged == SigDef.dummy_handle_OnFriendInfoChanged)
                {
                    _onOnFriendInfoChanged = value;
                }
                else
                {
                    _onOnFriendInfoChanged += value;
                }
            }
            remove
            {
                _onOnFriendInfoChanged -= value;
                if (_onOnFriendInfoChanged == null)
                {
                    _onOnFriendInfoChanged = SigDef.dummy_handle_OnFriendInfoChanged;
                }
            }
        }
        /// <summary>
        /// Subscribing the same handler twice makes it fire twice per emit, and it takes two
        /// unsubscribes to remove it.
        /// </summary>
        public event SigDef.AddFriend slot_AddFriend
        {
            add
            {
                if (_onAddFriend == SigDef.dummy_handle_AddFriend)
                {
                    _onAddFriend = value;
                }
                else
                {
                    _onAddFriend += value;
                }
            }
            remove
            {
                _onAddFriend -= value;
                if (_onAddFriend == null)
                {
                    _onAddFriend = SigDef.dummy_handle_AddFriend;
                }
            }
        }
        public event SigDef.DelFriend slot_DelFriend
        {
            add
            {
                if (_onDelFriend == SigDef.dummy_handle_DelFriend)
                {
                    _onDelFriend = value;
                }
                else
                {
                    _onDelFriend += value;
                }
            }
            remove
            {
                // With several subscribers, only the most recent occurrence of this handler is
                // taken out.
                _onDelFriend -= value;
                if (_onDelFriend == null)
                {
                    _onDelFriend = SigDef.dummy_handle_DelFriend;
                }
            }
        }

        //数据
        private SigDef.OnFriendOnline _onOnFriendOnline = new SigDef.OnFriendOnline(SigDef.dummy_handle_OnFriendOnline);
        /// <summary>
        /// Fields start non-null, so emitting before any subscription still invokes a valid
        /// delegate, the placeholder.
        /// </summary>
        private SigDef.OnFriendOffline _onOnFriendOffline = new SigDef.OnFriendOffline(SigDef.dummy_handle_OnFriendOffline);
        private SigDef.OnFriendInfoChanged _onOnFriendInfoChanged = new SigDef.OnFriendInfoChanged(SigDef.dummy_handle_OnFriendInfoChanged);
        private SigDef.AddFriend _onAddFriend = new SigDef.AddFriend(SigDef.dummy_handle_AddFriend);
        private SigDef.DelFriend _onDelFriend = new SigDef.DelFriend(SigDef.dummy_handle_DelFriend);

        /// <summary>
        /// Drops all five subscriber chains; handlers that unsubscribe later find nothing to remove
        /// and leave the placeholders as they are.
        /// </summary>
        public void Clear()
        {
            _onOnFriendOnline = new SigDef.OnFriendOnline(SigDef.dummy_handle_OnFriendOnline);
            _onOnFriendOffline = new SigDef.OnFriendOffline(SigDef.dummy_handle_OnFriendOffline);
            _onOnFriendInfoChanged = new SigDef.OnFriendInfoChanged(SigDef.dummy_handle_OnFriendInfoChanged);
            _onAddFriend = new SigDef.AddFriend(SigDef.dummy_handle_AddFriend);
            _onDelFriend = new SigDef.DelFriend(SigDef.dummy_handle_DelFriend);
        }
    }
}
