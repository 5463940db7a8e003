namespace PelroTo
{
    /// <summary>
    /// 动画事件接口：what an animation's events are delivered to (an entity, its current action
    /// state, or a model shown in the UI).
    /// </summary>
    public interface IAnimEventInterface
    {
        void OnAnimEvent_ActionBegin();
        void OnAnimEvent_ActionEnd();
        void OnAnimEvent_CameraShake();
        void OnAnimEvent_Hit(int index);
        void OnAnimEvent_Missile(int index);
        void OnAnimEvent_BladeBegin();
        void OnAnimEvent_BladeEnd();
        void OnAnimEvent_PlaySFX(string name);
        void OnAnimEvent_PlayVFX(string name, string slot);
        void OnAnimEvent_FootStep();
        void OnAnimEvent_SetComboState();
        void OnAnimEvent_MoveBegin();
        void OnAnimEvent_MoveEnd();
        void OnAnimEvent_Command(string cmd);
    }
}
