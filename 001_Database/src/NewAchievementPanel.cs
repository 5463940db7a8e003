/*
 * Shows a short achievement popup: on load it opens a dedicated camera, fades the panel in, loads
 * an effect under the background and fills the point and name labels from m_achi. Each frame two
 * sun sprites spin in opposite directions. After DelayCloseTime seconds the fade is reversed and
 * the scene closes once the tween's duration has passed. OnPreDestroy unloads the effect and
 * closes the camera again.
 */
using UnityEngine;
using Common;
using PelroTo;
using CameraType = Common.CameraType;

public class NewAchievementPanel : UIScene
{
    const int DelayCloseTime = 3;
    float m_time = 0.0f;
    public AchievementManager.AchieveItem m_achi;

    GameObject m_sunOne;
    GameObject m_sunTwo;
    const float sunSpeed = 20f;

    TweenAlpha tweenalpha;

    VFXBase vfx;

    Transform offset;

    protected override void OnUIResLoaded()
    {
        UIManager.Instance.OpenCamera(CameraType.Camera_AchievementThroughEV);

        tweenalpha = this.rootTransform.FindChild("Anchor/Offset").GetComponent<TweenAlpha>();
        tweenalpha.ResetToBeginning();
        tweenalpha.PlayForward();

        offset = this.rootTransform.FindChild("Anchor/Offset");
        m_sunOne = offset.FindChild("Bg/Sun1").gameObject;
        m_sunTwo = offset.FindChild("Bg/Sun0").gameObject;

        // The effect loads asynchronously, so the callback drops it if the panel closed in the
        // meantime and unloads any effect loaded before it, keeping at most one.
        PelroTo.VFXManager.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_103", false, (vfx, arrObj) =>
        {
            if (vfx == null)
            {
                return;
            }

            if (hasClosed)
            {
                VFXManager.Instance.Unload(vfx);
                return;
            }

            if (this.vfx != null)
            {
                VFXManager.Instance.Unload(this.vfx);
            }

            this.vfx = vfx;
            this.vfx.transform.parent = offset;
            vfx.transform.localPosition = new Vector3(0, 0.25f, 0f);
            vfx.transform.localScale = new Vector3(200, 200, 200f);
        },
        offset.FindChild("Bg").gameObject.transform);
        
        OnStartData();
    }
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();

        if (vfx != null)
        {
            VFXManager.Instance.Unload(vfx);
        }
        vfx = null;

        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.Camera_AchievementThroughEV);
        }
    }

        
    /// <summary>
    /// Can be called before loading: it returns until the labels exist, and OnUIResLoaded calls it
    /// again itself.
    /// </summary>
    public void OnStartData()
    {
        if (!hasLoaded || hasClosed)
            return;
        
        if (m_achi != null)
        {
            this.rootTransform.FindChild("Anchor/Offset/Menu/Point").GetComponent<UILabel>().text = m_achi.m_point.ToString();
            this.rootTransform.FindChild("Anchor/Offset/ach_nameStr").GetComponent<UILabel>().text = m_achi.m_name;
        }
    }
    //太阳
    void ChangeSun(float time)
    {
        if (m_sunOne != null && m_sunTwo != null)
        {
            m_sunOne.transform.localEulerAngles += new Vector3(0, 0, time*sunSpeed);
            m_sunTwo.transform.localEulerAngles -= new Vector3(0, 0, time*sunSpeed);
        }
    }
    public override void OnUpdate()
    {
        m_time += Time.deltaTime;
        // m_time adds up frame time, so the fade-out starts once more than 3 seconds have passed
        // since the panel began updating.
        if (m_time > DelayCloseTime)
        {
            tweenalpha.PlayReverse();
            TimerUtil.SetTimeOut(tweenalpha.duration, () =>
            {
                UIManager.Instance.CloseScene(this);
            });
        }
        ChangeSun(Time.deltaTime);
    }
}
