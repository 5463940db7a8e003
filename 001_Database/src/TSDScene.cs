/*
 * Scene-side state of the dance activity, held in a lazily created singleton. It places one
 * colored ground effect at a fixed center on the activity map and answers whether a character is
 * within 40 units of it. Open waits for an active scene before drawing and hooks cinematics so the
 * effect hides while they play; Close unloads the effect and unhooks. The open flag is kept in a
 * static field and copied to PlayerPrefs, and the public IsOpen getter reads only the saved
 * preference.
 */
using Database;
using PelnoTra;
using UnityEngine;
using Common;

public class TSDScene
{
    /// <summary>
    /// True while a cinematic plays; effects that finish loading during that time start hidden.
    /// </summary>
    private bool IsAtcinema = false;
    private static bool mIsOpen;
    private VFXffect mVfx;
    /// <summary>
    /// Center and radius of the dance area, in world units.
    /// </summary>
    private Vector3 mCenter = new Vector3(114, 19, 151);
    private float mRadius = 40;
    private eDanceType mDanceType = eDanceType.Undefine;
    private LocalPlayer mLP;
    private static TSDScene mInstance;
    private TSDScene() { }

    public void Open(uint mapID, eDanceType danceType)
    {
        // This guard also keeps the cinema handler from being added twice.
        if (mIsOpen) { return; }
        IsOpen = true;
        // RefrashScene runs once the condition sees an active scene, so opening during a load
        // still draws the effect.
        TimerUtil.AddSpecialAction(
            () => { RefrashScene(mapID, danceType); },
            () => { return WorldState.activeScene != null; });
        //切换镜头播放
        Singleton<CinemaManager>.Instance.CinemaPlayEvent += ControlMvfx;
    }

    public void ControlMvfx(int id, bool startORover)
    {
        IsAtcinema = startORover;
        if (mVfx)
        {
            mVfx.gameObject.SetActive(!IsAtcinema);
        }
    }

    public void Reset()
    {
        // Reloads the effect with the last stored dance type.
        if (mIsOpen == false) { return; }
        AddTSDObj();
    }

    public void Close()
    {
        // Runs before the open check, so the effect is unloaded and the handler removed even when
        // the scene was never opened.
        RemoveSceneVFX();
        Singleton<CinemaManager>.Instance.CinemaPlayEvent -= ControlMvfx;
        if (mIsOpen == false) { return; }
        IsOpen = false;
    }

    public void RemoveSceneVFX()
    {
        if(mVfx != null)
        {
            PelroTo.VFXManager.Instance.Unload(mVfx);
            mVfx = null;
        }
    }


    public void RefrashScene(uint mapID, eDanceType danceType)
    {
        if (mIsOpen == false) { return; }
        // Stored before the scene checks, so a later Reset uses the newest color even if this call
        // returns early on a wrong map.
        mDanceType = danceType;
        if (WorldState.activeScene == null) { return; }
        if (WorldState.activeScene.mapId != mapID) { return; }
        AddTSDObj();
    }

    public bool IsInArea()
    {
        mLP = GameUtil.GetLocalPlayer();
        if (mLP == null) { return false; }
        // The comparison is strict, so a player exactly 40 units away, for example at (114, 19,
        // 191), is outside. Unlike the overload below, this one does not check whether the
        // activity is open.
        return (mLP.position - mCenter).magnitude < mRadius;
    }

    public bool IsInArea(Character player)
    {
        if (player == null) { return false; }
        if (mIsOpen == false) { return false; }
        return (player.position - mCenter).magnitude < mRadius;
    }

    private void AddTSDObj()
    {
        string vfxName = "";
        switch (mDanceType)
        {
            case eDanceType.Blue:
                vfxName = "vfx_26_62";
                break;
            case eDanceType.Green:
                vfxName = "vfx_26_63";
                break;
            case eDanceType.Red:
                vfxName = "vfx_26_60";
                break;
            case eDanceType.Yellow:
                vfxName = "vfx_26_61";
                break;
            // Undefine uses the same effect as Blue.
            case eDanceType.Undefine:
                vfxName = "vfx_26_62";
                break;
        }
        if (mVfx != null)
        {
            PelroTo.VFXManager.Instance.Unload(mVfx);
        }
        PelroTo.VFXManager.Instance.LoadVFX<VFXffect>("VFX/other/" + vfxName, false, (_vfx, arrObj) =>
        {
            if (_vfx == null) { return; }
            // The activity may have closed while the effect loaded; a late effect is then unloaded
            // instead of kept.
            if (mIsOpen == false)
            {
                PelroTo.VFXManager.Instance.Unload(_vfx);
                return;
            }
            _vfx.transform.position = mCenter;
            _vfx.transform.localScale = Vector3.one; // set scale
            mVfx = _vfx;
            mVfx.gameObject.SetActive(!IsAtcinema);
        });
    }

    public static bool IsOpen
    {
        get
        {
            // Reads only the saved preference, so it can stay true after a restart while mIsOpen
            // is false; the instance methods check mIsOpen instead.
            if (PlayerPrefs.GetInt("DanceState", 0) != 1) { return false; }
            return true;
        }
        set
        {
            mIsOpen = value;
            PlayerPrefs.SetInt("DanceState", value == true ? 1 : 0);
        }
    }

    public static TSDScene Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TSDScene();
            }
            return mInstance;
        }
    }
}
