using Database;

namespace TaskSys
{
    /// <summary>
    /// Quests of type 5, whatever their sub type: done in a panel of their own that the player
    /// opens. Nothing is walked to and auto-combat is left alone; the runner waits for completion.
    /// </summary>
    internal class SpecialUITaskExecuter : TaskExecuter
    {
        public SpecialUITaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base((eTaskSubType)cfg.sub_type, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheckPure())
            {
                return;
            }
            AddAction_TaskOver();
        }

        protected override void AddAction_NotAutoAttack(Actuator actuator = null) { }
    }
}
