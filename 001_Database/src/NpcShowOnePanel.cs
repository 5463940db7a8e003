using Common;

/// <summary>
/// The single-speaker show panel (kept open by the global UI); the task module closes it when the
/// running story is stopped.
/// </summary>
public class NpcShowOnePanel : UIScene
{
    public void CloseShowOnePanel()
    {
        UIManager.Instance.CloseScene(this);
    }
}
