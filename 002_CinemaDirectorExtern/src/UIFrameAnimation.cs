/*
 * Plays a sprite sheet on an NGUI texture by moving uvRect over a ColNums by RowNums grid of
 * frames. Start computes the frame size in UV units and shows the top-left frame, or the
 * bottom-right frame when reversed. Update advances BeginIndex once every 1/FrameFps seconds,
 * wrapping at the frame count and counting one loop per wrap. Frames stop advancing after LoopNums
 * loops, while a LoopNums of 0 loops forever.
 */
using UnityEngine;

public class UIFrameAnimation : UITexture
{
  
    public Texture2D targetTexture = null;// 目标纹理    
    /// <summary>
    /// At 0, ClipTime stays 0, so a frame advances on every Update.
    /// </summary>
    public int FrameFps = 0;// 每秒播放的帧数     
    /// <summary>
    /// Serves as the running frame counter, incremented after each frame is shown.
    /// </summary>
    public int BeginIndex = 0;// 起始帧索引    
    public int LoopNums = 0;//播放次数0为一直循环 
    public bool isReversedOrder=false;//是否反序播放
    public int Width;
    public int Height;

    public int ColNums = 1;// UV纹理分配列数    
    public int RowNums = 1;// UV纹理分配行数    

    private int CurrentLoopNums = 0; 
    private Rect localRect = new Rect();// 记录局部UV和    
    private float ClipTime = 0.0f;//播放间隔    
    private float LastTime = 0.0f;//记录上一次变化的时间    

    private float xItemOffset = 0;
    private float yItemOffset = 0;

    private void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        base.Awake();
        LastTime = Time.time;
        CurrentLoopNums = 0;
        if (FrameFps != 0)
        {
            ClipTime = 1.0f / FrameFps;
        }
         
        // Frame size in UV space, e.g. 4 columns and 2 rows give 0.25 by 0.5.
        xItemOffset = 1.0f / ColNums;
        yItemOffset = 1.0f / RowNums;
        material.mainTexture = targetTexture;
        Vector2 vTempVec;
        if(!isReversedOrder)
        {
            vTempVec.x = 0.0f;
            vTempVec.y = yItemOffset * (RowNums - 1);
        }else
        {
            vTempVec.x = xItemOffset * (ColNums - 1);
            vTempVec.y = 0.0f;
        }
        localRect.x = vTempVec.x;
        localRect.y = vTempVec.y;
        localRect.width = xItemOffset;
        localRect.height = yItemOffset;
        uvRect = localRect;
        width = Width;
        height = Height;
    }
    // Update is called once per frame
    void Update()
    {        
        float curTime = Time.time;
        if (curTime - LastTime >= ClipTime)
        {
            if(CurrentLoopNums < LoopNums || LoopNums == 0)
            {
                // Restarts the interval from now rather than from LastTime plus ClipTime, so late
                // frames are not caught up.
                LastTime = Time.time;
                // E.g. with 4 columns and 2 rows, index 5 is column 1, row 1: forward UV (0.25,
                // 0), reversed UV (0.5, 0.5).
                int curCol = BeginIndex % ColNums;
                int curRow = BeginIndex / ColNums;
                curCol = curCol < ColNums ? curCol : 0;
                curRow = curRow < RowNums ? curRow : 0;
                Vector2 vTempVec;
                if(!isReversedOrder)
                {
                    vTempVec.x = curCol * xItemOffset;
                    vTempVec.y = (RowNums - curRow - 1) * yItemOffset;
                }else
                {
                    vTempVec.x = (ColNums - curCol - 1) * xItemOffset;
                    vTempVec.y = curRow * yItemOffset;
                }
                
                localRect.x = vTempVec.x;
                localRect.y = vTempVec.y;
                localRect.width = xItemOffset;
                localRect.height = yItemOffset;
                uvRect = localRect;
                BeginIndex++;
                if(BeginIndex == ColNums*RowNums)
                {
                    BeginIndex = 0;
                    CurrentLoopNums++; 
                }
            }

        }
    }
    protected override void OnFinish()
    {
        base.OnFinish();

    }

    /// <summary>
    /// True only when LoopNums is finite and all its loops have played; an endless animation never
    /// reports stopped.
    /// </summary>
    public bool IsFrameAnimationStop()
    {
        if (LoopNums != 0 && CurrentLoopNums == LoopNums)
        {
            return true;
        }
        return false;
    }

    public int GetCurrentPlayNums()
    {
       // While playing, it returns the number of completed loops. Once all loops finish it returns
       // LoopNums-1, e.g. 2 for LoopNums 3, which is the value it showed during the last loop.
       if(CurrentLoopNums!=LoopNums)
       {
           return CurrentLoopNums;
       }else
       {
           return CurrentLoopNums-1;
       }
    }
}
