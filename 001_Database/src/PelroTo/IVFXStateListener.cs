namespace PelroTo
{
    /// <summary>
    /// Told of each state a visual effect goes into, when the change is notified.
    /// </summary>
    public interface IVFXStateListener
    {
        void OnVFXStateChanged(VFXBase vfx, VFXState state);
    }
}
