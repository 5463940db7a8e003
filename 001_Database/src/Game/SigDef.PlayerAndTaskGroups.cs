/*
 * Five classes each hold a set of typed multicast signals, one private delegate field per signal,
 * and every field starts as the matching SigDef.dummy_handle_ placeholder. Code that wants to be
 * notified subscribes through a slot_ event, and the add and remove accessors swap the placeholder
 * in and out so that a field drops back to the placeholder instead of null once its last
 * subscriber is removed. Code that raises a signal reads the emit_ property and invokes the
 * returned delegate, which runs every subscriber in subscription order. Clear puts every field of
 * a group back to its placeholder at once. mission_SigGroup also lets Lua functions subscribe to
 * one signal through a handle object returned to the caller.
 */
using System;

namespace Game
{
    /// <summary>
    /// Holds the player group's signals; every signal here follows the same field, emit_, slot_ and
    /// Clear pattern described for PlayerEntityInited.
    /// </summary>
    public class player_SigGroup
    {
        // --------------------------------------------- emit_ part: ---------------------------------------------

        public SigDef.PlayerEntityInited emit_PlayerEntityInited     { get { return _onPlayerEntityInited; } }
        /// <summary>
        /// Each emit_ getter returns the delegate currently stored in the field. Delegates are
        /// immutable, so a caller holding the returned value invokes the subscriber list as it was
        /// at the moment of the read, and subscriptions made during that invocation take effect
        /// only on the next read.
        /// </summary>
        public SigDef.PlayerTargetChanged emit_PlayerTargetChanged     { get { return _onPlayerTargetChanged; } }
        public SigDef.PlayerRevived emit_PlayerRevived     { get { return _onPlayerRevived; } }
        public SigDef.PlayerDead emit_PlayerDead     { get { return _onPlayerDead; } }
        public SigDef.PlayerRevived_NoEntity emit_PlayerRevived_NoEntity     { get { return _onPlayerRevived_NoEntity; } }
        public SigDef.PlayerDead_NoEntity emit_PlayerDead_NoEntity     { get { return _onPlayerDead_NoEntity; } }
        public SigDef.PlayerPrompt emit_PlayerPrompt     { get { return _onPlayerPrompt; } }
        public SigDef.TransformInfoChanged emit_TransformInfoChanged     { get { return _onTransformInfoChanged; } }
        public SigDef.TransformLevelChanged emit_TransformLevelChanged     { get { return _onTransformLevelChanged; } }
        public SigDef.LevelReward emit_LevelReward     { get { return _onLevelReward; } }
        public SigDef.OnlineReward emit_OnlineReward     { get { return _onOnlineReward; } }
        public SigDef.RefindRes emit_RefindRes     { get { return _onRefindRes; } }

        // --------------------------------------------- slot_ part: ---------------------------------------------

        public event SigDef.PlayerEntityInited slot_PlayerEntityInited
        {
            // Trace: field = dummy; add A gives A; add B gives A+B. The placeholder never becomes
            // part of a real subscriber chain.
            add
            {
                // Delegate == compares invocation lists, so this is true only while the field
                // holds exactly the placeholder; replacing it instead of appending keeps the
                // placeholder from being called alongside real handlers.
                if (_onPlayerEntityInited == (SigDef.dummy_handle_PlayerEntityInited))
                    _onPlayerEntityInited = value;
                else
                    _onPlayerEntityInited += value;
            }

            // Trace: field = A+B; remove A gives B; remove B gives null, which is then replaced by
            // the placeholder.
            remove
            {
                // -= removes the last occurrence of value's invocation list, so a handler added
                // twice needs two removals; removing a handler that is not subscribed leaves the
                // field unchanged.
                _onPlayerEntityInited -= value;

                // Removing the only subscriber yields null, and restoring the placeholder here
                // lets emit_ callers invoke the delegate without a null check.
                if (_onPlayerEntityInited == null)
                    _onPlayerEntityInited = SigDef.dummy_handle_PlayerEntityInited;
            }
        }
        /// <summary>
        /// Target-change subscribers are kept with the same placeholder swap as every other slot_
        /// event in this group.
        /// </summary>
        public event SigDef.PlayerTargetChanged slot_PlayerTargetChanged
        {
            add
            {
                if (_onPlayerTargetChanged == (SigDef.dummy_handle_PlayerTargetChanged))
                    _onPlayerTargetChanged = value;
                else
                    _onPlayerTargetChanged += value;
            }

            remove
            {
                _onPlayerTargetChanged -= value;

                if (_onPlayerTargetChanged == null)
                    _onPlayerTargetChanged = SigDef.dummy_handle_PlayerTargetChanged;
            }
        }
        /// <summary>
        /// A handler subscribed twice here is invoked twice per emit, because += appends duplicates
        /// rather than ignoring them.
        /// </summary>
        public event SigDef.PlayerRevived slot_PlayerRevived
        {
            add
            {
                // The placeholder is only swapped out when it is the whole content of the field,
                // so this branch is taken at most once between resets.
                if (_onPlayerRevived == (SigDef.dummy_handle_PlayerRevived))
                    _onPlayerRevived = value;
                else
                    _onPlayerRevived += value;
            }

            remove
            {
                _onPlayerRevived -= value;

                if (_onPlayerRevived == null)
                    _onPlayerRevived = SigDef.dummy_handle_PlayerRevived;
            }
        }
        public event SigDef.PlayerDead slot_PlayerDead
        {
            add
            {
                if (_onPlayerDead == (SigDef.dummy_handle_PlayerDead))
                    _onPlayerDead = value;
                else
                    _onPlayerDead += value;
            }

            remove
            {
                _onPlayerDead -= value;

                if (_onPlayerDead == null)
                    _onPlayerDead = SigDef.dummy_handle_PlayerDead;
            }
        }
        /// <summary>
        /// The _NoEntity variants have their own fields, so subscribing to PlayerRevived does not
        /// subscribe to PlayerRevived_NoEntity or the reverse.
        /// </summary>
        public event SigDef.PlayerRevived_NoEntity slot_PlayerRevived_NoEntity
        {
            add
            {
                if (_onPlayerRevived_NoEntity == (SigDef.dummy_handle_PlayerRevived_NoEntity))
                    _onPlayerRevived_NoEntity = value;
                else
                    _onPlayerRevived_NoEntity += value;
            }

            remove
            {
                _onPlayerRevived_NoEntity -= value;

                if (_onPlayerRevived_NoEntity == null)
                    _onPlayerRevived_NoEntity = SigDef.dummy_handle_PlayerRevived_NoEntity;
            }
        }
        public event SigDef.PlayerDead_NoEntity slot_PlayerDead_NoEntity
        {
            add
            {
                if (_onPlayerDead_NoEntity == (SigDef.dummy_handle_PlayerDead_NoEntity))
                    _onPlayerDead_NoEntity = value;
                else
                    _onPlayerDead_NoEntity += value;
            }

            remove
            {
                _onPlayerDead_NoEntity -= value;

                if (_onPlayerDead_NoEntity == null)
                    _onPlayerDead_NoEntity = SigDef.dummy_handle_PlayerDead_NoEntity;
            }
        }
        /// <summary>
        /// Prompt subscribers follow the same add and remove rules: first add replaces the
        /// placeholder, last remove restores it.
        /// </summary>
        public event SigDef.PlayerPrompt slot_PlayerPrompt
        {
            add
            {
                if (_onPlayerPrompt == (SigDef.dummy_handle_PlayerPrompt))
                    _onPlayerPrompt = value;
                else
                    _onPlayerPrompt += value;
            }

            remove
            {
                _onPlayerPrompt -= value;

                if (_onPlayerPrompt == null)
                    _onPlayerPrompt = SigDef.dummy_handle_PlayerPrompt;
            }
        }
        public event SigDef.TransformInfoChanged slot_TransformInfoChanged
        {
            add
            {
                if (_onTransformInfoChanged == (SigDef.dummy_handle_TransformInfoChanged))
                    _onTransformInfoChanged = value;
                else
                    _onTransformInfoChanged += value;
            }

            remove
            {
                _onTransformInfoChanged -= value;

                if (_onTransformInfoChanged == null)
                    _onTransformInfoChanged = SigDef.dummy_handle_TransformInfoChanged;
            }
        }
        public event SigDef.TransformLevelChanged slot_TransformLevelChanged
        {
            add
            {
                if (_onTransformLevelChanged == (SigDef.dummy_handle_TransformLevelChanged))
                    _onTransformLevelChanged = value;
                else
                    _onTransformLevelChanged += value;
            }

            remove
            {
                _onTransformLevelChanged -= value;

                // After the last level-change subscriber is removed, the emit_ property returns
                // the placeholder again rather than null.
                if (_onTransformLevelChanged == null)
                    _onTransformLevelChanged = SigDef.dummy_handle_TransformLevelChanged;
            }
        }
        public event SigDef.LevelReward slot_LevelReward
        {
            add
            {
                if (_onLevelReward == (SigDef.dummy_handle_LevelReward))
                    _onLevelReward = value;
                else
                    _onLevelReward += value;
            }

            remove
            {
                _onLevelReward -= value;

                if (_onLevelReward == null)
                    _onLevelReward = SigDef.dummy_handle_LevelReward;
            }
        }
        public event SigDef.OnlineReward slot_OnlineReward
        {
            add
            {
                if (_onOnlineReward == (SigDef.dummy_handle_OnlineReward))
                    _onOnlineReward = value;
                else
                    _onOnlineReward += value;
            }

            remove
            {
                _onOnlineReward -= value;

                if (_onOnlineReward == null)
                    _onOnlineReward = SigDef.dummy_handle_OnlineReward;
            }
        }
        /// <summary>
        /// RefindRes is the last signal of this group and uses the same pattern; Clear below resets
        /// it along with the rest.
        /// </summary>
        public event SigDef.RefindRes slot_RefindRes
        {
            add
            {
                if (_onRefindRes == (SigDef.dummy_handle_RefindRes))
                    _onRefindRes = value;
                else
                    _onRefindRes += value;
            }

            remove
            {
                _onRefindRes -= value;

                if (_onRefindRes == null)
                    _onRefindRes = SigDef.dummy_handle_RefindRes;
            }
        }

        // --------------------------------------------- Clear Up ---------------------------------------------

        public void Clear()
        {
            // Clear drops all subscribers of the group at once, so handlers added earlier stop
            // being called. A later remove of such a handler is harmless: with field = dummy,
            // dummy minus A is still dummy and not null, so the field keeps the placeholder.
            _onPlayerEntityInited = SigDef.dummy_handle_PlayerEntityInited;
            _onPlayerTargetChanged = SigDef.dummy_handle_PlayerTargetChanged;
            _onPlayerRevived = SigDef.dummy_handle_PlayerRevived;
            _onPlayerDead = SigDef.dummy_handle_PlayerDead;
            _onPlayerRevived_NoEntity = SigDef.dummy_handle_PlayerRevived_NoEntity;
            _onPlayerDead_NoEntity = SigDef.dummy_handle_PlayerDead_NoEntity;
            _onPlayerPrompt = SigDef.dummy_handle_PlayerPrompt;
            _onTransformInfoChanged = SigDef.dummy_handle_TransformInfoChanged;
            _onTransformLevelChanged = SigDef.dummy_handle_TransformLevelChanged;
            _onLevelReward = SigDef.dummy_handle_LevelReward;
            _onOnlineReward = SigDef.dummy_handle_OnlineReward;
            _onRefindRes = SigDef.dummy_handle_RefindRes;
        }

        // -------------------------------------------Private---------------------------------------------

        private SigDef.PlayerEntityInited _onPlayerEntityInited = SigDef.dummy_handle_PlayerEntityInited;
        /// <summary>
        /// Each field is initialized to its placeholder, so an emit_ call made before any
        /// subscription invokes only the placeholder.
        /// </summary>
        private SigDef.PlayerTargetChanged _onPlayerTargetChanged = SigDef.dummy_handle_PlayerTargetChanged;
        private SigDef.PlayerRevived _onPlayerRevived = SigDef.dummy_handle_PlayerRevived;
        private SigDef.PlayerDead _onPlayerDead = SigDef.dummy_handle_PlayerDead;
        private SigDef.PlayerRevived_NoEntity _onPlayerRevived_NoEntity = SigDef.dummy_handle_PlayerRevived_NoEntity;
        private SigDef.PlayerDead_NoEntity _onPlayerDead_NoEntity = SigDef.dummy_handle_PlayerDead_NoEntity;
        private SigDef.PlayerPrompt _onPlayerPrompt = SigDef.dummy_handle_PlayerPrompt;
        private SigDef.TransformInfoChanged _onTransformInfoChanged = SigDef.dummy_handle_TransformInfoChanged;
        private SigDef.TransformLevelChanged _onTransformLevelChanged = SigDef.dummy_handle_TransformLevelChanged;
        private SigDef.LevelReward _onLevelReward = SigDef.dummy_handle_LevelReward;
        private SigDef.OnlineReward _onOnlineReward = SigDef.dummy_handle_OnlineReward;
        private SigDef.RefindRes _onRefindRes = SigDef.dummy_handle_RefindRes;
    }

    /// <summary>
    /// Holds two signals with the same subscribe, emit and reset pattern as player_SigGroup.
    /// </summary>
    public class CustomEvent_SigGroup
    {
        // --------------------------------------------- emit_ part: ---------------------------------------------

        public SigDef.PlayerDead_TalkingData emit_PlayerDead_TalkingData     { get { return _onPlayerDead_TalkingData; } }
        /// <summary>
        /// Returns the current Currency_Statistics delegate for the emitting code to invoke with
        /// the signal's arguments.
        /// </summary>
        public SigDef.Currency_Statistics emit_Currency_Statistics     { get { return _onCurrency_Statistics; } }

        // --------------------------------------------- slot_ part: ---------------------------------------------

        public event SigDef.PlayerDead_TalkingData slot_PlayerDead_TalkingData
        {
            add
            {
                // The first subscription replaces the placeholder; later ones append after it in
                // call order.
                if (_onPlayerDead_TalkingData == (SigDef.dummy_handle_PlayerDead_TalkingData))
                    _onPlayerDead_TalkingData = value;
                else
                    _onPlayerDead_TalkingData += value;
            }

            remove
            {
                _onPlayerDead_TalkingData -= value;

                // When removal empties the chain, the placeholder is put back so
                // emit_PlayerDead_TalkingData stays invocable.
                if (_onPlayerDead_TalkingData == null)
                    _onPlayerDead_TalkingData = SigDef.dummy_handle_PlayerDead_TalkingData;
            }
        }
        public event SigDef.Currency_Statistics slot_Currency_Statistics
        {
            add
            {
                // Same placeholder check as the other slot_ adders: true only when the field holds
                // the placeholder alone.
                if (_onCurrency_Statistics == (SigDef.dummy_handle_Currency_Statistics))
                    _onCurrency_Statistics = value;
                else
                    _onCurrency_Statistics += value;
            }

            remove
            {
                _onCurrency_Statistics -= value;

                if (_onCurrency_Statistics == null)
                    _onCurrency_Statistics = SigDef.dummy_handle_Currency_Statistics;
            }
        }

        // --------------------------------------------- Clear Up ---------------------------------------------

        public void Clear()
        {
            // Reset returns both fields to their placeholders, discarding every subscriber of this
            // group.
            _onPlayerDead_TalkingData = SigDef.dummy_handle_PlayerDead_TalkingData;
            _onCurrency_Statistics = SigDef.dummy_handle_Currency_Statistics;
        }

        // -------------------------------------------Private---------------------------------------------

        private SigDef.PlayerDead_TalkingData _onPlayerDead_TalkingData = SigDef.dummy_handle_PlayerDead_TalkingData;
        /// <summary>
        /// Starts as the placeholder so Currency_Statistics can be emitted before anyone
        /// subscribes.
        /// </summary>
        private SigDef.Currency_Statistics _onCurrency_Statistics = SigDef.dummy_handle_Currency_Statistics;
    }

    /// <summary>
    /// Holds the mission signals; besides the usual slot_ events it lets a Lua function subscribe
    /// to AddNewAcceptTask and later be removed through a handle object.
    /// </summary>
    public class mission_SigGroup
    {
        // --------------------------------------------- emit_ part: ---------------------------------------------

        public SigDef.AddNewAcceptTask emit_AddNewAcceptTask     { get { return _onAddNewAcceptTask; } }
        /// <summary>
        /// Every emit_ getter in this group returns the live delegate; invoking it runs the
        /// subscribers registered at the time of the read.
        /// </summary>
        public SigDef.AddNewCompleteTask emit_AddNewCompleteTask     { get { return _onAddNewCompleteTask; } }
        public SigDef.UpdateAcceptTask emit_UpdateAcceptTask     { get { return _onUpdateAcceptTask; } }
        public SigDef.EnterPlanesInstance emit_EnterPlanesInstance     { get { return _onEnterPlanesInstance; } }
        public SigDef.SyncTaskWithServer emit_SyncTaskWithServer     { get { return _onSyncTaskWithServer; } }
        public SigDef.MissionCompleted emit_MissionCompleted     { get { return _onMissionCompleted; } }
        public SigDef.NewTaskAccepted emit_NewTaskAccepted     { get { return _onNewTaskAccepted; } }
        public SigDef.ClearCornerMark emit_ClearCornerMark     { get { return _onClearCornerMark; } }

        // --------------------------------------------- slot_ part: ---------------------------------------------

        public event SigDef.AddNewAcceptTask slot_AddNewAcceptTask
        {
            add
            {
                if (_onAddNewAcceptTask == (SigDef.dummy_handle_AddNewAcceptTask))
                    _onAddNewAcceptTask = value;
                else
                    _onAddNewAcceptTask += value;
            }

            remove
            {
                _onAddNewAcceptTask -= value;

                if (_onAddNewAcceptTask == null)
                    _onAddNewAcceptTask = SigDef.dummy_handle_AddNewAcceptTask;
            }
        }

		// support add/remove event for lua
        public object AddEvent_AddNewAcceptTask(UniLuax.LuaFunctor function)
        {
            // Wraps the Lua function in a C# delegate of the signal's type; the lambda captures
            // function and forwards each missId to it.
            var lambda = new SigDef.AddNewAcceptTask ((Int32 missId) =>
			{
				// Each time the signal is emitted, the Lua function is invoked with the missId
				// passed to the emit.
				function.Invoke((Int32)missId);
			});
            // The closure pairs the Lua function with the exact lambda instance, because delegate
            // removal matches by target and method and a newly built lambda would not match this
            // one.
            var luaClosure = new AddNewAcceptTask_LuaClosure();
            luaClosure.luaFunc = function;
            luaClosure.csFunc = lambda;
            // Subscribing through the event rather than the field keeps the placeholder
            // replacement rule in force.
            slot_AddNewAcceptTask += lambda;
            // The caller keeps this object and passes it back to RemoveEvent_AddNewAcceptTask; it
            // is typed as object so callers need not know the nested closure type.
            return luaClosure;
        }

        /// <summary>
        /// Unsubscribes and disposes a Lua subscription made by AddEvent_AddNewAcceptTask; returns
        /// true when the handle is a closure and false otherwise.
        /// </summary>
        public bool RemoveEvent_AddNewAcceptTask(object function)
        {
            // The as cast gives null both for a null argument and for any object that is not a
            // closure from AddEvent_AddNewAcceptTask, and both cases end at return false.
            var luaClosure = function as AddNewAcceptTask_LuaClosure;
            if (luaClosure != null)
            {
                // If csFunc is no longer in the chain, for example after Clear, this removal
                // changes nothing, and the method still disposes and returns true.
                slot_AddNewAcceptTask -= luaClosure.csFunc;
                // Unsubscribing before disposing means any emit that reads the delegate after this
                // point no longer reaches the Lua function being released.
                luaClosure.luaFunc.Dispose();
                return true;
            }
            // Nothing is unsubscribed or disposed on this path.
            return false;
        }

        /// <summary>
        /// Task completion subscribers use the same replace-then-append add and
        /// placeholder-restoring remove.
        /// </summary>
        public event SigDef.AddNewCompleteTask slot_AddNewCompleteTask
        {
            add
            {
                if (_onAddNewCompleteTask == (SigDef.dummy_handle_AddNewCompleteTask))
                    _onAddNewCompleteTask = value;
                else
                    _onAddNewCompleteTask += value;
            }

            remove
            {
                _onAddNewCompleteTask -= value;

                if (_onAddNewCompleteTask == null)
                    _onAddNewCompleteTask = SigDef.dummy_handle_AddNewCompleteTask;
            }
        }
        /// <summary>
        /// Update subscribers are stored and removed exactly like the other slot_ events; removing
        /// one that was never added leaves the chain as it was.
        /// </summary>
        public event SigDef.UpdateAcceptTask slot_UpdateAcceptTask
        {
            add
            {
                if (_onUpdateAcceptTask == (SigDef.dummy_handle_UpdateAcceptTask))
                    _onUpdateAcceptTask = value;
                else
                    _onUpdateAcceptTask += value;
            }

            remove
            {
                _onUpdateAcceptTask -= value;

                if (_onUpdateAcceptTask == null)
                    _onUpdateAcceptTask = SigDef.dummy_handle_UpdateAcceptTask;
            }
        }
        public event SigDef.EnterPlanesInstance slot_EnterPlanesInstance
        {
            add
            {
                if (_onEnterPlanesInstance == (SigDef.dummy_handle_EnterPlanesInstance))
                    _onEnterPlanesInstance = value;
                else
                    _onEnterPlanesInstance += value;
            }

            remove
            {
                _onEnterPlanesInstance -= value;

                if (_onEnterPlanesInstance == null)
                    _onEnterPlanesInstance = SigDef.dummy_handle_EnterPlanesInstance;
            }
        }
        /// <summary>
        /// A handler added here is called in the order it was subscribed, after any handlers added
        /// before it.
        /// </summary>
        public event SigDef.SyncTaskWithServer slot_SyncTaskWithServer
        {
            add
            {
                if (_onSyncTaskWithServer == (SigDef.dummy_handle_SyncTaskWithServer))
                    _onSyncTaskWithServer = value;
                else
                    _onSyncTaskWithServer += value;
            }

            remove
            {
                _onSyncTaskWithServer -= value;

                if (_onSyncTaskWithServer == null)
                    _onSyncTaskWithServer = SigDef.dummy_handle_SyncTaskWithServer;
            }
        }
        public event SigDef.MissionCompleted slot_MissionCompleted
        {
            add
            {
                if (_onMissionCompleted == (SigDef.dummy_handle_MissionCompleted))
                    _onMissionCompleted = value;
                else
                    _onMissionCompleted += value;
            }

            remove
            {
                _onMissionCompleted -= value;

                if (_onMissionCompleted == null)
                    _onMissionCompleted = SigDef.dummy_handle_MissionCompleted;
            }
        }
        public event SigDef.NewTaskAccepted slot_NewTaskAccepted
        {
            add
            {
                if (_onNewTaskAccepted == (SigDef.dummy_handle_NewTaskAccepted))
                    _onNewTaskAccepted = value;
                else
                    _onNewTaskAccepted += value;
            }

            remove
            {
                _onNewTaskAccepted -= value;

                if (_onNewTaskAccepted == null)
                    _onNewTaskAccepted = SigDef.dummy_handle_NewTaskAccepted;
            }
        }
        /// <summary>
        /// Last signal of the mission group, kept with the same placeholder rules.
        /// </summary>
        public event SigDef.ClearCornerMark slot_ClearCornerMark
        {
            add
            {
                if (_onClearCornerMark == (SigDef.dummy_handle_ClearCornerMark))
                    _onClearCornerMark = value;
                else
                    _onClearCornerMark += value;
            }

            remove
            {
                _onClearCornerMark -= value;

                if (_onClearCornerMark == null)
                    _onClearCornerMark = SigDef.dummy_handle_ClearCornerMark;
            }
        }

        // --------------------------------------------- Clear Up ---------------------------------------------

        public void Clear()
        {
            // Clear calls no Dispose: Lua functions subscribed through AddEvent_AddNewAcceptTask
            // are detached here, but their LuaFunctor is only released when the handle is passed
            // to RemoveEvent_AddNewAcceptTask.
            _onAddNewAcceptTask = SigDef.dummy_handle_AddNewAcceptTask;
            _onAddNewCompleteTask = SigDef.dummy_handle_AddNewCompleteTask;
            _onUpdateAcceptTask = SigDef.dummy_handle_UpdateAcceptTask;
            _onEnterPlanesInstance = SigDef.dummy_handle_EnterPlanesInstance;
            _onSyncTaskWithServer = SigDef.dummy_handle_SyncTaskWithServer;
            _onMissionCompleted = SigDef.dummy_handle_MissionCompleted;
            _onNewTaskAccepted = SigDef.dummy_handle_NewTaskAccepted;
            _onClearCornerMark = SigDef.dummy_handle_ClearCornerMark;
        }

        // -------------------------------------------Private---------------------------------------------

        private SigDef.AddNewAcceptTask _onAddNewAcceptTask = SigDef.dummy_handle_AddNewAcceptTask;
        /// <summary>
        /// All mission fields start as their placeholders, like those of the other groups.
        /// </summary>
        private SigDef.AddNewCompleteTask _onAddNewCompleteTask = SigDef.dummy_handle_AddNewCompleteTask;
        private SigDef.UpdateAcceptTask _onUpdateAcceptTask = SigDef.dummy_handle_UpdateAcceptTask;
        private SigDef.EnterPlanesInstance _onEnterPlanesInstance = SigDef.dummy_handle_EnterPlanesInstance;
        private SigDef.SyncTaskWithServer _onSyncTaskWithServer = SigDef.dummy_handle_SyncTaskWithServer;
        private SigDef.MissionCompleted _onMissionCompleted = SigDef.dummy_handle_MissionCompleted;
        private SigDef.NewTaskAccepted _onNewTaskAccepted = SigDef.dummy_handle_NewTaskAccepted;
        private SigDef.ClearCornerMark _onClearCornerMark = SigDef.dummy_handle_ClearCornerMark;

        // -------------------------------------------Private Lua Closure---------------------------------------------
        internal class AddNewAcceptTask_LuaClosure
        {
            /// <summary>
            /// The exact delegate instance that was subscribed; RemoveEvent_AddNewAcceptTask relies
            /// on this reference to unsubscribe.
            /// </summary>
            internal SigDef.AddNewAcceptTask csFunc;
            /// <summary>
            /// The wrapped Lua function, disposed by RemoveEvent_AddNewAcceptTask after csFunc is
            /// unsubscribed.
            /// </summary>
            internal UniLuax.LuaFunctor luaFunc;
        }
    }

    /// <summary>
    /// Holds two task signals with the same emit_, slot_ and Clear pattern as the other groups.
    /// </summary>
    public class task_SigGroup
    {
        // --------------------------------------------- emit_ part: ---------------------------------------------

        public SigDef.AcceptTask emit_AcceptTask     { get { return _onAcceptTask; } }
        /// <summary>
        /// Returns the current CompleteTask delegate; it is the placeholder while nothing is
        /// subscribed.
        /// </summary>
        public SigDef.CompleteTask emit_CompleteTask     { get { return _onCompleteTask; } }

        // --------------------------------------------- slot_ part: ---------------------------------------------

        public event SigDef.AcceptTask slot_AcceptTask
        {
            add
            {
                // Trace: field = dummy; add A gives A; add A again gives A+A, so A runs twice per
                // emit.
                if (_onAcceptTask == (SigDef.dummy_handle_AcceptTask))
                    _onAcceptTask = value;
                else
                    _onAcceptTask += value;
            }

            remove
            {
                _onAcceptTask -= value;

                // Trace: field = A+A; remove A gives A; remove A gives null, replaced here by the
                // placeholder.
                if (_onAcceptTask == null)
                    _onAcceptTask = SigDef.dummy_handle_AcceptTask;
            }
        }
        public event SigDef.CompleteTask slot_CompleteTask
        {
            add
            {
                if (_onCompleteTask == (SigDef.dummy_handle_CompleteTask))
                    _onCompleteTask = value;
                else
                    _onCompleteTask += value;
            }

            remove
            {
                _onCompleteTask -= value;

                if (_onCompleteTask == null)
                    _onCompleteTask = SigDef.dummy_handle_CompleteTask;
            }
        }

        // --------------------------------------------- Clear Up ---------------------------------------------

        public void Clear()
        {
            // Resets both task signals to their placeholders, dropping all their subscribers.
            _onAcceptTask = SigDef.dummy_handle_AcceptTask;
            _onCompleteTask = SigDef.dummy_handle_CompleteTask;
        }

        // -------------------------------------------Private---------------------------------------------

        private SigDef.AcceptTask _onAcceptTask = SigDef.dummy_handle_AcceptTask;
        private SigDef.CompleteTask _onCompleteTask = SigDef.dummy_handle_CompleteTask;
    }

    /// <summary>
    /// Holds the inventory signals, following the same subscribe, emit and reset pattern as the
    /// other groups.
    /// </summary>
    public class goods_SigGroup
    {
        // --------------------------------------------- emit_ part: ---------------------------------------------

        public SigDef.GoodsUpdateOne emit_GoodsUpdateOne     { get { return _onGoodsUpdateOne; } }
        /// <summary>
        /// Returns the GoodsUpdateAll delegate for the caller to invoke; callers need no null check
        /// while the field holds a subscriber or the placeholder.
        /// </summary>
        public SigDef.GoodsUpdateAll emit_GoodsUpdateAll     { get { return _onGoodsUpdateAll; } }
        public SigDef.GoodsDelete emit_GoodsDelete     { get { return _onGoodsDelete; } }
        public SigDef.AddBagSlot emit_AddBagSlot     { get { return _onAddBagSlot; } }
        public SigDef.BagPrompt emit_BagPrompt     { get { return _onBagPrompt; } }
        public SigDef.ItemCD emit_ItemCD     { get { return _onItemCD; } }

        // --------------------------------------------- slot_ part: ---------------------------------------------

        public event SigDef.GoodsUpdateOne slot_GoodsUpdateOne
        {
            add
            {
                // The first GoodsUpdateOne subscriber replaces the placeholder; the rest are
                // appended in order.
                if (_onGoodsUpdateOne == (SigDef.dummy_handle_GoodsUpdateOne))
                    _onGoodsUpdateOne = value;
                else
                    _onGoodsUpdateOne += value;
            }

            remove
            {
                _onGoodsUpdateOne -= value;

                // Restoring the placeholder after the last removal keeps emit_GoodsUpdateOne
                // returning a callable delegate.
                if (_onGoodsUpdateOne == null)
                    _onGoodsUpdateOne = SigDef.dummy_handle_GoodsUpdateOne;
            }
        }
        public event SigDef.GoodsUpdateAll slot_GoodsUpdateAll
        {
            add
            {
                if (_onGoodsUpdateAll == (SigDef.dummy_handle_GoodsUpdateAll))
                    _onGoodsUpdateAll = value;
                else
                    _onGoodsUpdateAll += value;
            }

            remove
            {
                _onGoodsUpdateAll -= value;

                if (_onGoodsUpdateAll == null)
                    _onGoodsUpdateAll = SigDef.dummy_handle_GoodsUpdateAll;
            }
        }
        public event SigDef.GoodsDelete slot_GoodsDelete
        {
            add
            {
                if (_onGoodsDelete == (SigDef.dummy_handle_GoodsDelete))
                    _onGoodsDelete = value;
                else
                    _onGoodsDelete += value;
            }

            remove
            {
                _onGoodsDelete -= value;

                if (_onGoodsDelete == null)
                    _onGoodsDelete = SigDef.dummy_handle_GoodsDelete;
            }
        }
        public event SigDef.AddBagSlot slot_AddBagSlot
        {
            add
            {
                // Bag-slot subscribers are added with the same placeholder swap as the other
                // signals in this group.
                if (_onAddBagSlot == (SigDef.dummy_handle_AddBagSlot))
                    _onAddBagSlot = value;
                else
                    _onAddBagSlot += value;
            }

            remove
            {
                _onAddBagSlot -= value;

                if (_onAddBagSlot == null)
                    _onAddBagSlot = SigDef.dummy_handle_AddBagSlot;
            }
        }
        public event SigDef.BagPrompt slot_BagPrompt
        {
            add
            {
                if (_onBagPrompt == (SigDef.dummy_handle_BagPrompt))
                    _onBagPrompt = value;
                else
                    _onBagPrompt += value;
            }

            remove
            {
                _onBagPrompt -= value;

                if (_onBagPrompt == null)
                    _onBagPrompt = SigDef.dummy_handle_BagPrompt;
            }
        }
        public event SigDef.ItemCD slot_ItemCD
        {
            add
            {
                // Once the field holds real subscribers, later adds append with += instead of
                // replacing.
                if (_onItemCD == (SigDef.dummy_handle_ItemCD))
                    _onItemCD = value;
                else
                    _onItemCD += value;
            }

            remove
            {
                _onItemCD -= value;

                if (_onItemCD == null)
                    _onItemCD = SigDef.dummy_handle_ItemCD;
            }
        }

        // --------------------------------------------- Clear Up ---------------------------------------------

        public void Clear()
        {
            // Clear returns all six inventory signals to their placeholders, so later emits reach
            // no earlier subscriber until new ones are added.
            _onGoodsUpdateOne = SigDef.dummy_handle_GoodsUpdateOne;
            _onGoodsUpdateAll = SigDef.dummy_handle_GoodsUpdateAll;
            _onGoodsDelete = SigDef.dummy_handle_GoodsDelete;
            _onAddBagSlot = SigDef.dummy_handle_AddBagSlot;
            _onBagPrompt = SigDef.dummy_handle_BagPrompt;
            _onItemCD = SigDef.dummy_handle_ItemCD;
        }

        // -------------------------------------------Private---------------------------------------------

        private SigDef.GoodsUpdateOne _onGoodsUpdateOne = SigDef.dummy_handle_GoodsUpdateOne;
        private SigDef.GoodsUpdateAll _onGoodsUpdateAll = SigDef.dummy_handle_GoodsUpdateAll;
        private SigDef.GoodsDelete _onGoodsDelete = SigDef.dummy_handle_GoodsDelete;
        private SigDef.AddBagSlot _onAddBagSlot = SigDef.dummy_handle_AddBagSlot;
        private SigDef.BagPrompt _onBagPrompt = SigDef.dummy_handle_BagPrompt;
        /// <summary>
        /// Starts as its placeholder, like every other signal field in this file.
        /// </summary>
        private SigDef.ItemCD _onItemCD = SigDef.dummy_handle_ItemCD;
    }
}
