/*
 * Maps each action command id to the state it drives, through one array indexed by the id and
 * filled once by the static constructor. After that, each lookup is just a bounds check and an
 * array read.
 */
namespace PelroTo
{
    /// <summary>
    /// The action state each action command asks for; Undefined (0) needs no state change.
    /// </summary>
    public static class ActionCmdIdToState
    {
        /// <summary>
        /// Sized by MaxNum, so every id below it has a slot. Ids the constructor does not assign
        /// keep the enum's zero value.
        /// </summary>
        static readonly EntityState[] s_states = new EntityState[(int)ActionCmdId.MaxNum];

        static ActionCmdIdToState()
        {
            s_states[(int)ActionCmdId.NoAction] = EntityState.Idle;
            s_states[(int)ActionCmdId.Idle] = EntityState.Idle;
            // Several ids share a state: MoveTo, Move and MoveNavTo all give Move. A new id needs
            // its own line here, or it maps to zero.
            s_states[(int)ActionCmdId.MoveTo] = EntityState.Move;
            s_states[(int)ActionCmdId.Move] = EntityState.Move;
            s_states[(int)ActionCmdId.MoveNavTo] = EntityState.Move;
            s_states[(int)ActionCmdId.MoveStop] = EntityState.MoveStop;
            s_states[(int)ActionCmdId.Wait] = EntityState.Wait;
            s_states[(int)ActionCmdId.UseSkill] = EntityState.UseSkill;
            s_states[(int)ActionCmdId.UseItem] = EntityState.UseItem;
            s_states[(int)ActionCmdId.Collect] = EntityState.Collect;
            s_states[(int)ActionCmdId.UseableObj] = EntityState.UseableObj;
            s_states[(int)ActionCmdId.Prepare] = EntityState.Prepare;
            s_states[(int)ActionCmdId.PlayAnim] = EntityState.AnimPlay;
            s_states[(int)ActionCmdId.ComboCheck] = EntityState.ComboCheck;
            s_states[(int)ActionCmdId.Dash] = EntityState.Dash;
            s_states[(int)ActionCmdId.AnimPlayWithEffect] = EntityState.AnimPlayWithEffect;
            s_states[(int)ActionCmdId.SimpleMove] = EntityState.SimpleMove;
            s_states[(int)ActionCmdId.SimpleDead] = EntityState.SimpleDead;
            s_states[(int)ActionCmdId.Rest] = EntityState.Rest;
        }

        public static EntityState GetTargetState(ActionCmdId id)
        {
            int index = (int)id;
            // Negative values, or values at or past MaxNum, return Undefined instead of throwing.
            if (index < 0 || index >= s_states.Length)
                return EntityState.Undefined;
            return s_states[index];
        }
    }
}
