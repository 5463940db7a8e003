/*
 * Lazily created singleton that builds message objects from plain arguments and hands them to
 * AndromedaSys.SendMsg, always addressed to target 1. Nothing here initialises AndromedaSys, so
 * these sends are dropped unless AndromedaSys.Init has already succeeded. Dispose only forgets the
 * instance, so the next Instance access creates a new one.
 */
using System;
using Andromeda;

public class AndromedaForUnity : IDisposable
{
    private static AndromedaForUnity mInstance = null;
    public static AndromedaForUnity Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AndromedaForUnity();
            }
            return mInstance;
        }
    }

    private bool mCompiling;
    private bool mPlaying;
    private bool mPasued;

    /// <summary>
    /// A single instance is reused for every status send; its fields are overwritten before each
    /// send.
    /// </summary>
    private MsgUnityRuntimeInfo mUnityRTMsg = new MsgUnityRuntimeInfo();
    private bool mFirstStatus = true;

    private AndromedaForUnity()
    {
        
    }

    public void Update()
    {
      
    }

    public void Dispose()
    {
        mInstance = null;
    }

    public void SendWords(string words)
    {
        MsgOneWords msg = new MsgOneWords();
        msg.words = words;
        // An empty or null words value is still sent, since only a null msg is rejected by
        // SendMsg.
        AndromedaSys.SendMsg<MsgOneWords>(msg, 1);
    }
    #region 通知工具的方法
    public void SendMsgGuideAction(int id, int triggerType, string info, bool isNormal = true, bool isFinished = false)
    {
        MsgGuideAction msg = new MsgGuideAction();
        msg.id = id;
        msg.triggerType = triggerType;
        msg.isFinished = isFinished;
        msg.isNormal = isNormal;
        msg.errorInfo = info;
        AndromedaSys.SendMsg<MsgGuideAction>(msg, 1);
    }
    #endregion
    private void RefrashUnityRTMsg()
    {
        mUnityRTMsg.isCompiling = mCompiling;
        mUnityRTMsg.isPlaying = mPlaying;
        mUnityRTMsg.isPlaying = mPlaying;
        AndromedaSys.SendMsg<MsgUnityRuntimeInfo>(mUnityRTMsg, 1);
        mFirstStatus = false;
    }
}
