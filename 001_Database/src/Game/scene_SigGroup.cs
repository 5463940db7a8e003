/*
 * Keeps one multicast delegate per scene signal, lets other code subscribe through custom event
 * accessors, and lets it fire a signal through read-only emit_ properties. Each private _on field
 * starts as the matching SigDef dummy handler, so an emit_ getter has something to invoke before
 * anyone subscribes. An add accessor drops that dummy when the first real handler arrives and
 * chains any later ones onto it. A remove accessor puts the dummy back once the list empties.
 * Clear resets all nineteen fields to their dummies at once and drops every subscriber.
 */
namespace Game
{
    /// <summary>
    /// Each signal repeats one pattern: a private delegate field, a public event whose add and
    /// remove keep the dummy in place when nothing is subscribed, and an emit_ property that hands
    /// out the current delegate. A new signal needs all three pieces plus its own reset line in
    /// Clear.
    /// </summary>
    public class scene_SigGroup
    {
        /// <summary>
        /// The getter returns the delegate as it is at that moment. Delegates are immutable, so a
        /// handler added or removed while the returned delegate is running does not change that
        /// run.
        /// </summary>
        public SigDef.RequestEnterWorld emit_RequestEnterWorld { get { return _onRequestEnterWorld; } }

        /// <summary>
        /// A caller fires a signal by invoking the returned delegate directly with the arguments
        /// SigDef.EnterScene takes. With no subscribers, that call reaches only the dummy handler.
        /// </summary>
        public SigDef.EnterScene emit_EnterScene { get { return _onEnterScene; } }

        public SigDef.ExitScene emit_ExitScene { get { return _onExitScene; } }

        public SigDef.ExitGame emit_ExitGame { get { return _onExitGame; } }

        public SigDef.RequestChangeMap emit_RequestChangeMap { get { return _onRequestChangeMap; } }

        /// <summary>
        /// None of the emit_ properties has a setter, so each field changes only through its event
        /// accessors and through Clear.
        /// </summary>
        public SigDef.UpdateItem emit_UpdateItem { get { return _onUpdateItem; } }

        public SigDef.UpdateAllItems emit_UpdateAllItems { get { return _onUpdateAllItems; } }

        public SigDef.AddItem emit_AddItem { get { return _onAddItem; } }

        public SigDef.RemoveItem emit_RemoveItem { get { return _onRemoveItem; } }

        public SigDef.RoleDead emit_RoleDead { get { return _onRoleDead; } }

        public SigDef.Disapear emit_Disapear { get { return _onDisapear; } }

        public SigDef.QuitToLogin emit_QuitToLogin { get { return _onQuitToLogin; } }

        public SigDef.LeaveWorldState emit_LeaveWorldState { get { return _onLeaveWorldState; } }
        
        public SigDef.HangUpModelChange emit_HangUpModelChange { get { return _onHangUpModelChange; } }

        public SigDef.ChangeMap emit_ChangeMap { get { return _onChangeMap; } }

        public SigDef.CopyMapResult emit_CopyMapResult { get { return _onCopyMapResult; } }
        
        public SigDef.OpenLoadingPanel emit_OpenLoadingPanel { get { return _onOpenLoadingPanel; } }
        
        public SigDef.ClosePanel emit_ClosePanel { get { return _onClosePanel; } }

        public SigDef.FunctionOpen emit_FunctionOpen { get { return _onFunctionOpen; } }
        
        /// <summary>
        /// The field starts as the dummy so it holds a delegate before the first subscription. The
        /// add accessor below compares against this exact value.
        /// </summary>
        private SigDef.RequestEnterWorld _onRequestEnterWorld = (SigDef.dummy_handle_RequestEnterWorld);
        
        public event SigDef.RequestEnterWorld slot_RequestEnterWorld
        {
        
            add
            {
                // Delegate equality compares target and method, so this is true only when the
                // field no longer equals the dummy, that is, when at least one real handler is
                // attached.
                if ((_onRequestEnterWorld != SigDef.dummy_handle_RequestEnterWorld))
                {
                    // Combining appends the value to the end of the invocation list. Adding the
                    // same handler twice makes it run twice on each emit.
                    _onRequestEnterWorld += value;
                }
                else
                {
                    // Replacing instead of combining keeps the dummy out of the invocation list,
                    // so the dummy is not called alongside a real handler.
                    _onRequestEnterWorld = value;
                }
            }

            remove
            {
                // Subtraction removes the last matching occurrence. A handler that was never added
                // leaves the field unchanged.
                _onRequestEnterWorld -= value;
                // Removing the only handler leaves null, and this branch restores the dummy so
                // emit_RequestEnterWorld still returns something callable. For example, the dummy
                // becomes A after adding A, then A+B after adding B, then B after removing A, then
                // null after removing B, and then the dummy again.
                if ((_onRequestEnterWorld == null))
                {
                    _onRequestEnterWorld = SigDef.dummy_handle_RequestEnterWorld;
                }
            }
        }
        
        /// <summary>
        /// This field uses the same dummy-initialised pattern for the EnterScene signal, with its
        /// own separate invocation list.
        /// </summary>
        private SigDef.EnterScene _onEnterScene = (SigDef.dummy_handle_EnterScene);
        
        public event SigDef.EnterScene slot_EnterScene
        {
        
            add
            {
                // The test has to come before any combine. Combining onto the dummy would keep it
                // in the list, and it would then run on every emit next to the real handlers.
                if ((_onEnterScene != SigDef.dummy_handle_EnterScene))
                {
                    _onEnterScene += value;
                }
                else
                {
                    _onEnterScene = value;
                }
            }

            remove
            {
                _onEnterScene -= value;
                // The order is subtract first, then check. The field can only become null as a
                // result of removing its last handler, so a check made before the subtraction
                // would miss that case.
                if ((_onEnterScene == null))
                {
                    _onEnterScene = SigDef.dummy_handle_EnterScene;
                }
            }
        }
        
        /// <summary>
        /// ExitScene keeps a list separate from EnterScene, so subscribing to one does not
        /// subscribe to the other.
        /// </summary>
        private SigDef.ExitScene _onExitScene = (SigDef.dummy_handle_ExitScene);
        
        public event SigDef.ExitScene slot_ExitScene
        {
        
            add
            {
                if ((_onExitScene != SigDef.dummy_handle_ExitScene))
                {
                    _onExitScene += value;
                }
                else
                {
                    // The first subscriber to ExitScene replaces the dummy outright, and the next
                    // one is combined with it.
                    _onExitScene = value;
                }
            }
            
            remove
            {
                _onExitScene -= value;
                if ((_onExitScene == null))
                {
                    _onExitScene = SigDef.dummy_handle_ExitScene;
                }
            }
        }
        
        /// <summary>
        /// ExitGame follows the same invariant: the field equals its dummy exactly when no real
        /// handler is attached.
        /// </summary>
        private SigDef.ExitGame _onExitGame = (SigDef.dummy_handle_ExitGame);
        
        public event SigDef.ExitGame slot_ExitGame
        {
        
            add
            {
                if ((_onExitGame != SigDef.dummy_handle_ExitGame))
                {
                    _onExitGame += value;
                }
                else
                {
                    _onExitGame = value;
                }
            }

            remove
            {
                _onExitGame -= value;
                // If a caller passes the dummy itself to remove while the field holds only the
                // dummy, the field also becomes null, and this branch puts the dummy back.
                if ((_onExitGame == null))
                {
                    _onExitGame = SigDef.dummy_handle_ExitGame;
                }
            }
        }
        
        /// <summary>
        /// Outside code can change this field only through the accessors below or through Clear.
        /// The event keyword blocks direct assignment from other classes.
        /// </summary>
        private SigDef.RequestChangeMap _onRequestChangeMap = (SigDef.dummy_handle_RequestChangeMap);
        
        public event SigDef.RequestChangeMap slot_RequestChangeMap
        {
        
            add
            {
                if ((_onRequestChangeMap != SigDef.dummy_handle_RequestChangeMap))
                {
                    _onRequestChangeMap += value;
                }
                else
                {
                    _onRequestChangeMap = value;
                }
            }

            remove
            {
                _onRequestChangeMap -= value;
                if ((_onRequestChangeMap == null))
                {
                    _onRequestChangeMap = SigDef.dummy_handle_RequestChangeMap;
                }
            }
        }
        
        /// <summary>
        /// Handlers run in subscription order, because each += adds the new handler at the end of
        /// the invocation list.
        /// </summary>
        private SigDef.UpdateItem _onUpdateItem = (SigDef.dummy_handle_UpdateItem);
        
        public event SigDef.UpdateItem slot_UpdateItem
        {
        
            add
            {
                if ((_onUpdateItem != SigDef.dummy_handle_UpdateItem))
                {
                    _onUpdateItem += value;
                }
                else
                {
                    _onUpdateItem = value;
                }
            }

            remove
            {
                _onUpdateItem -= value;
                if ((_onUpdateItem == null))
                {
                    _onUpdateItem = SigDef.dummy_handle_UpdateItem;
                }
            }
        }
        
        /// <summary>
        /// Each item signal has its own field, so subscribing to UpdateAllItems does not subscribe
        /// to UpdateItem, AddItem or RemoveItem.
        /// </summary>
        private SigDef.UpdateAllItems _onUpdateAllItems = (SigDef.dummy_handle_UpdateAllItems);
        
        public event SigDef.UpdateAllItems slot_UpdateAllItems
        {
        
            add
            {
                if ((_onUpdateAllItems != SigDef.dummy_handle_UpdateAllItems))
                {
                    _onUpdateAllItems += value;
                }
                else
                {
                    _onUpdateAllItems = value;
                }
            }

            remove
            {
                _onUpdateAllItems -= value;
                if ((_onUpdateAllItems == null))
                {
                    _onUpdateAllItems = SigDef.dummy_handle_UpdateAllItems;
                }
            }
        }
        
        /// <summary>
        /// AddItem and RemoveItem are paired signals, but the code does not link them in any way;
        /// each keeps its own dummy and its own list.
        /// </summary>
        private SigDef.AddItem _onAddItem = (SigDef.dummy_handle_AddItem);
        
        public event SigDef.AddItem slot_AddItem
        {
        
            add
            {
                if ((_onAddItem != SigDef.dummy_handle_AddItem))
                {
                    _onAddItem += value;
                }
                else
                {
                    _onAddItem = value;
                }
            }

            remove
            {
                _onAddItem -= value;
                if ((_onAddItem == null))
                {
                    _onAddItem = SigDef.dummy_handle_AddItem;
                }
            }
        }
        
        private SigDef.RemoveItem _onRemoveItem = (SigDef.dummy_handle_RemoveItem);
        
        public event SigDef.RemoveItem slot_RemoveItem
        {
        
            add
            {
                if ((_onRemoveItem != SigDef.dummy_handle_RemoveItem))
                {
                    _onRemoveItem += value;
                }
                else
                {
                    _onRemoveItem = value;
                }
            }

            remove
            {
                _onRemoveItem -= value;
                if ((_onRemoveItem == null))
                {
                    _onRemoveItem = SigDef.dummy_handle_RemoveItem;
                }
            }
        }
        
        /// <summary>
        /// RoleDead is guarded the same way. After its last handler is removed, emitting it reaches
        /// only the dummy.
        /// </summary>
        private SigDef.RoleDead _onRoleDead = (SigDef.dummy_handle_RoleDead);
        
        public event SigDef.RoleDead slot_RoleDead
        {
        
            add
            {
                if ((_onRoleDead != SigDef.dummy_handle_RoleDead))
                {
                    _onRoleDead += value;
                }
                else
                {
                    _onRoleDead = value;
                }
            }

            remove
            {
                _onRoleDead -= value;
                if ((_onRoleDead == null))
                {
                    _onRoleDead = SigDef.dummy_handle_RoleDead;
                }
            }
        }
        
        /// <summary>
        /// The spelling Disapear is shared with SigDef.Disapear and SigDef.dummy_handle_Disapear.
        /// Renaming it here alone would break the references to those members.
        /// </summary>
        private SigDef.Disapear _onDisapear = (SigDef.dummy_handle_Disapear);
        
        public event SigDef.Disapear slot_Disapear
        {
        
            add
            {
                if ((_onDisapear != SigDef.dummy_handle_Disapear))
                {
                    _onDisapear += value;
                }
                else
                {
                    _onDisapear = value;
                }
            }

            remove
            {
                _onDisapear -= value;
                if ((_onDisapear == null))
                {
                    _onDisapear = SigDef.dummy_handle_Disapear;
                }
            }
        }
        
        /// <summary>
        /// QuitToLogin differs from the blocks above only in spacing; its add and remove logic is
        /// the same.
        /// </summary>
        private SigDef.QuitToLogin _onQuitToLogin = (SigDef.dummy_handle_QuitToLogin);
        
        public event SigDef.QuitToLogin slot_QuitToLogin
        {
            add
            {
                if ((_onQuitToLogin != SigDef.dummy_handle_QuitToLogin))
                {
                    _onQuitToLogin += value;
                }
                else
                {
                    _onQuitToLogin = value;
                }
            }
            remove
            {
                _onQuitToLogin -= value;
                if ((_onQuitToLogin == null))
                {
                    _onQuitToLogin = SigDef.dummy_handle_QuitToLogin;
                }
            }
        }
        
        /// <summary>
        /// LeaveWorldState starts as its dummy like the others and returns to it after its final
        /// remove.
        /// </summary>
        private SigDef.LeaveWorldState _onLeaveWorldState = (SigDef.dummy_handle_LeaveWorldState);

        public event SigDef.LeaveWorldState slot_LeaveWorldState
        {
            add
            {
                if ((_onLeaveWorldState != SigDef.dummy_handle_LeaveWorldState))
                {
                    _onLeaveWorldState += value;
                }
                else
                {
                    _onLeaveWorldState = value;
                }
            }
            remove
            {
                _onLeaveWorldState -= value;
                if ((_onLeaveWorldState == null))
                {
                    _onLeaveWorldState = SigDef.dummy_handle_LeaveWorldState;
                }
            }
        }
        
        /// <summary>
        /// HangUpModelChange follows the same swap-in and restore rules as every other signal in
        /// this class.
        /// </summary>
        private SigDef.HangUpModelChange _onHangUpModelChange = (SigDef.dummy_handle_HangUpModelChange);
        
        public event SigDef.HangUpModelChange slot_HangUpModelChange
        {
            add
            {
                if ((_onHangUpModelChange != SigDef.dummy_handle_HangUpModelChange))
                {
                    _onHangUpModelChange += value;
                }
                else
                {
                    _onHangUpModelChange = value;
                }
            }
            remove
            {
                _onHangUpModelChange -= value;
                if ((_onHangUpModelChange == null))
                {
                    _onHangUpModelChange = SigDef.dummy_handle_HangUpModelChange;
                }
            }
        }
        
        /// <summary>
        /// ChangeMap is a separate signal from RequestChangeMap, with its own field and dummy, and
        /// the two share no handlers.
        /// </summary>
        private SigDef.ChangeMap _onChangeMap = (SigDef.dummy_handle_ChangeMap);
        
        public event SigDef.ChangeMap slot_ChangeMap
        {

            add
            {
                if ((_onChangeMap != SigDef.dummy_handle_ChangeMap))
                {
                    _onChangeMap += value;
                }
                else
                {
                    _onChangeMap = value;
                }
            }
            remove
            {
                _onChangeMap -= value;
                if ((_onChangeMap == null))
                {
                    _onChangeMap = SigDef.dummy_handle_ChangeMap;
                }
            }
        }
        
        /// <summary>
        /// CopyMapResult handlers are invoked only through emit_CopyMapResult. The class never
        /// invokes any field itself.
        /// </summary>
        private SigDef.CopyMapResult _onCopyMapResult = (SigDef.dummy_handle_CopyMapResult);
        
        public event SigDef.CopyMapResult slot_CopyMapResult
        {
            add
            {
                if ((_onCopyMapResult != SigDef.dummy_handle_CopyMapResult))
                {
                    _onCopyMapResult += value;
                }
                else
                {
                    _onCopyMapResult = value;
                }
            }
            remove
            {
                _onCopyMapResult -= value;
                if ((_onCopyMapResult == null))
                {
                    _onCopyMapResult = SigDef.dummy_handle_CopyMapResult;
                }
            }
        }
        
        /// <summary>
        /// OpenLoadingPanel and ClosePanel below are independent signals. Removing a handler from
        /// one has no effect on the other.
        /// </summary>
        private SigDef.OpenLoadingPanel _onOpenLoadingPanel = (SigDef.dummy_handle_OpenLoadingPanel);
        
        public event SigDef.OpenLoadingPanel slot_OpenLoadingPanel
        {
            add
            {
                if ((_onOpenLoadingPanel != SigDef.dummy_handle_OpenLoadingPanel))
                {
                    _onOpenLoadingPanel += value;
                }
                else
                {
                    _onOpenLoadingPanel = value;
                }
            }
            remove
            {
                _onOpenLoadingPanel -= value;
                if ((_onOpenLoadingPanel == null))
                {
                    _onOpenLoadingPanel = SigDef.dummy_handle_OpenLoadingPanel;
                }
            }
        }

        /// <summary>
        /// Like every field here, ClosePanel is initialised from a SigDef dummy, and Clear resets
        /// it to that same dummy.
        /// </summary>
        private SigDef.ClosePanel _onClosePanel = (SigDef.dummy_handle_ClosePanel);

        public event SigDef.ClosePanel slot_ClosePanel
        {
            add
            {
                if ((_onClosePanel != SigDef.dummy_handle_ClosePanel))
                {
                    _onClosePanel += value;
                }
                else
                {
                    _onClosePanel = value;
                }
            }
            remove
            {
                _onClosePanel -= value;
                if ((_onClosePanel == null))
                {
                    _onClosePanel = SigDef.dummy_handle_ClosePanel;
                }
            }
        }

        /// <summary>
        /// FunctionOpen is the last of the nineteen signals, and it ends the set that Clear resets.
        /// </summary>
        private SigDef.FunctionOpen _onFunctionOpen = (SigDef.dummy_handle_FunctionOpen);

        public event SigDef.FunctionOpen slot_FunctionOpen
        {
            add
            {
                if ((_onFunctionOpen != SigDef.dummy_handle_FunctionOpen))
                {
                    _onFunctionOpen += value;
                }
                else
                {
                    _onFunctionOpen = value;
                }
            }
            remove
            {
                _onFunctionOpen -= value;
                if ((_onFunctionOpen == null))
                {
                    _onFunctionOpen = SigDef.dummy_handle_FunctionOpen;
                }
            }
        }

        /// <summary>
        /// Sets every field back to its dummy in one step, so subscribers do not have to remove
        /// themselves one by one. Afterwards each emit_ property returns a dummy again, and later
        /// adds start new lists.
        /// </summary>
        public void Clear()
        {
            // Direct assignment skips the remove accessors, so no handler is told it was dropped.
            // A delegate fetched earlier through an emit_ property still holds the old invocation
            // list.
            _onRequestEnterWorld = (SigDef.dummy_handle_RequestEnterWorld);
            _onEnterScene = (SigDef.dummy_handle_EnterScene);
            _onExitScene = (SigDef.dummy_handle_ExitScene);
            _onExitGame = (SigDef.dummy_handle_ExitGame);
            _onRequestChangeMap = (SigDef.dummy_handle_RequestChangeMap);
            _onUpdateItem = (SigDef.dummy_handle_UpdateItem);
            _onUpdateAllItems = (SigDef.dummy_handle_UpdateAllItems);
            _onAddItem = (SigDef.dummy_handle_AddItem);
            _onRemoveItem = (SigDef.dummy_handle_RemoveItem);
            _onRoleDead = (SigDef.dummy_handle_RoleDead);
            _onDisapear = (SigDef.dummy_handle_Disapear);
            _onQuitToLogin = (SigDef.dummy_handle_QuitToLogin);
            _onLeaveWorldState = (SigDef.dummy_handle_LeaveWorldState);
            _onHangUpModelChange = (SigDef.dummy_handle_HangUpModelChange);
            _onChangeMap = (SigDef.dummy_handle_ChangeMap);
            _onCopyMapResult = (SigDef.dummy_handle_CopyMapResult);
            _onOpenLoadingPanel = (SigDef.dummy_handle_OpenLoadingPanel);
            _onClosePanel = (SigDef.dummy_handle_ClosePanel);
            // A new signal needs its own reset line here; without one, its subscribers would
            // survive Clear.
            _onFunctionOpen = (SigDef.dummy_handle_FunctionOpen);
        }
    }
}
