/*
 * Shows a progress bar while a cinema's resources are prepared. Open reuses or creates the single
 * panel, Process writes a progress value, and Close shuts the panel.
 */
using UnityEngine;

public class CinemaLoadPanel : UIScene {
    public static CinemaLoadPanel Open()
    {
        CinemaLoadPanel panel = Common.UIManager.Instance.FindUISceneByType<CinemaLoadPanel>();

        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<CinemaLoadPanel>("UI/Panel/Others/PrepareResPanel", true);
        }
        else {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        CinemaLoadPanel panel = Common.UIManager.Instance.FindUISceneByType<CinemaLoadPanel>();

        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }

    UIProgressBar progressBar;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        // Process writes to this field, so it can only be called after the panel's resources have
        // loaded.
        progressBar = rootTransform.FindChild("ProgressBar").GetComponent<UIProgressBar>();
        progressBar.value = 0;
    }

    public void Process(float process)
    {
        progressBar.value = process;
    }
}
