/*
 * Wraps a native library behind a static facade: Init opens the native channel with a byte id, and
 * only if that succeeds does it start the message system and mark the facade ready, so every other
 * public call does nothing until then. Outgoing messages are serialized to XML by MsgSystem and
 * queued by LowerLayCommunication, whose background send thread writes them out through the native
 * calls. A background receive thread reads native data into a second queue, which RefrashMsg
 * drains one item per call on the caller's thread. Both queues are shared between the caller and
 * those threads and are guarded by single-count semaphores used as locks, and Release stops and
 * joins both threads before the native side is released.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using UnityEngine;

namespace Andromeda
{
    public static class AndromedaSys
    {
        /// <summary>
        /// Set only after the native channel opened and MsgSystem was initialised; it gates every
        /// other public method.
        /// </summary>
        private static bool mIsInit = false;


        /// <summary>
        /// Open returns false when the channel is already open or the native init fails, so in
        /// those cases MsgSystem is not reset and mIsInit keeps its value.
        /// </summary>
        public static void Init(byte id)
        {
            if (LowerLayCommunication.Open(id))
            {
                MsgSystem.Init();
                mIsInit = true;
            }
        }

        /// <summary>
        /// The channel is closed first, which joins both threads, and only then are the handler
        /// bindings cleared.
        /// </summary>
        public static void Release()
        {
            if(mIsInit)
            {
                LowerLayCommunication.Close();
                MsgSystem.Release();
                mIsInit = false;
            }
        }

        /// <summary>
        /// Messages are dropped without notice when msg is null, target is 0, or Init has not
        /// succeeded. T is used as the XML root type, and the receiving MsgSystem uses that root
        /// element name to pick the class.
        /// </summary>
        public static void SendMsg<T>(T msg, byte target)
        {
            if (msg == null || target == 0 || !mIsInit)
            {
                return;
            }
            string msg_str = MsgSystem.Serializer(typeof(T), msg);
            if(!string.IsNullOrEmpty( msg_str ))
            {
                // This only enqueues the text; the actual write happens later on the send thread.
                LowerLayCommunication.SendData(msg_str, target);
            }
        }

        /// <summary>
        /// 更新接收的Msg
        /// </summary>
        public static void RefrashMsg()
        {
            // Each call handles at most one received message, so this must be called regularly to
            // keep the receive queue from growing.
            if (mIsInit)
            {
                MsgSystem.RefrashMsg();
            }
        }

        /// <summary>
        /// The method is looked up as a public method on hostObj taking exactly msgType; bindings
        /// made before Init are ignored, and Init and Release both clear all bindings.
        /// </summary>
        public static void BindMsgFunc(object hostObj, string methonName, Type msgType)
        {
            if (mIsInit)
            {
                MsgSystem.Register(hostObj, methonName, msgType);
            }
        }

        public static void UnBindMsgFunc(object hostObj, string methonName, Type msgType)
        {
            if (mIsInit)
            {
                MsgSystem.UnRegister(hostObj, methonName, msgType);
            }
        }
    }

    /// <summary>
    /// Owns the native channel and the two background threads; data passes between the caller and
    /// those threads only through the two queues.
    /// </summary>
    internal static class LowerLayCommunication
    {
        [DllImport("Andromeda", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool InitARDC(byte id);

        [DllImport("Andromeda")]
        private static extern void StartWork();
        [DllImport("Andromeda")]
        private static extern void ReleaseARDC();
        [DllImport("Andromeda")]
        private static extern IntPtr StartReadData();
        [DllImport("Andromeda")]
        private static extern void FinishReadData();
        [DllImport("Andromeda")]
        private static extern bool StartWrite();
        [DllImport("Andromeda", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool WriteData(StringBuilder str, byte targetID);
        [DllImport("Andromeda")]
        private static extern bool FinishWrite();
        [DllImport("Andromeda")]
        private static extern bool IsNULLShareMemory();
        struct sSendData
        {
            public byte targetID;
            public string sendData;
        }
        /// <summary>
        /// The initial capacity is 2048 chars; it is reused by the send thread for each message and
        /// touched only while mSendSem is held.
        /// </summary>
        static StringBuilder mStringBuilder = new StringBuilder(1024 * 2);       //最大支持2kb
        /// <summary>
        /// Filled by SendData on the caller's thread and drained by SendThread, under mSendSem.
        /// </summary>
        static Queue<sSendData> mSendDataBuff = new Queue<sSendData>();
        /// <summary>
        /// Filled by ReceiveThread and drained by ReceiveData, under mReceiveSem.
        /// </summary>
        static Queue<String> mReceiveBuff = new Queue<String>();                    //接收数据的队列
        static System.Threading.Thread mReceiveThread = null;
        static System.Threading.Thread mSendThread = null;
        /// <summary>
        /// Both semaphores are created with initial and maximum count 1, so each works as a
        /// mutual-exclusion lock around its queue.
        /// </summary>
        static System.Threading.Semaphore mSendSem = null;
        static System.Threading.Semaphore mReceiveSem = null;
        static bool mInitSucceed = false;
        /// <summary>
        /// Loop condition for both threads; Close clears it and then joins them.
        /// </summary>
        static bool mIsRunThread = true;


        /// <summary>
        /// Returns true only on the call that actually opens the channel; when it is already open
        /// or InitARDC fails, nothing is started.
        /// </summary>
        public static bool Open(byte id)
        {
            if (!mInitSucceed)
            {
                if(InitARDC(id))
                {
                    // The queues are emptied before the threads start, so leftovers from an
                    // earlier session are not delivered.
                    mSendDataBuff.Clear();
                    mReceiveBuff.Clear();
                    StartWork();
                    mInitSucceed = true;
                    mIsRunThread = true;
                    // The semaphores must exist before the threads start, because both loops use
                    // them.
                    mSendSem = new System.Threading.Semaphore(1, 1);
                    mReceiveSem = new System.Threading.Semaphore(1, 1);
                    mSendThread = new System.Threading.Thread(SendThread);
                    mSendThread.Start();
                    mSendThread.IsBackground = true;
                    mReceiveThread = new System.Threading.Thread(ReceiveThread);
                    mReceiveThread.Start();
                    mReceiveThread.IsBackground = true;
                    return true;
                }   
            }
            return false;
        }
        public static void Close()
        {
            
            // Clearing mIsRunThread lets each thread leave its loop after its current pass. Both
            // threads are joined before their semaphores are closed and ReleaseARDC runs, so no
            // thread calls native code after release.
            if (mInitSucceed)
            {
                mIsRunThread = false;
                mInitSucceed = false;
                //结束线程  
                mSendSem.WaitOne();
                mSendDataBuff.Clear();
                mSendSem.Release();
                mReceiveSem.WaitOne();
                mReceiveBuff.Clear();
                mReceiveSem.Release();
                if(mSendThread != null)
                {
                    mSendThread.Join();
                }
                if (mReceiveThread != null)
                {
                    mReceiveThread.Join();
                }
                mSendThread = null;
                mReceiveThread = null;
                if(mSendSem != null)
                {
                    mSendSem.Close();
                    mSendSem = null;
                }
                if(mReceiveSem != null)
                {
                    mReceiveSem.Close();
                    mReceiveSem = null;
                }
                ReleaseARDC();
            }
        }
        /// <summary>
        /// Drops data when the channel is closed or the data is empty; otherwise it queues the data
        /// with its target and returns without waiting for the write.
        /// </summary>
        public static void SendData(string data, byte targetID)
        {
            if (!mInitSucceed)
            {
                return;
            }
            if(string.IsNullOrEmpty(data))
            {
                return;
            }
            sSendData sendData;
            sendData.sendData = data;
            sendData.targetID = targetID;
            mSendSem.WaitOne();
            mSendDataBuff.Enqueue(sendData);
            mSendSem.Release();
        }
        /// <summary>
        /// 收取数据。返回值不为空时，Serialize
        /// </summary>
        /// <returns></returns>
        public static string ReceiveData()
        {
            // Returns string.Empty when the channel is closed or nothing is queued; each call
            // removes at most one item, in arrival order.
            string data = string.Empty;
            if (!mInitSucceed)
            {
                return data;
            }
            if (mReceiveBuff.Count > 0)
            {
                mReceiveSem.WaitOne();
                data = mReceiveBuff.Dequeue();
                mReceiveSem.Release();
            }
            return data;
        }

        /// <summary>
        /// Sleeps 20 ms between checks while the queue is empty. A message is written only while
        /// IsNULLShareMemory returns true; otherwise the loop keeps checking without sleeping.
        /// </summary>
        static void SendThread()
        {
            while(mIsRunThread)
            {
                if(mSendDataBuff.Count > 0)
                {
                    if(IsNULLShareMemory())             //文件映射内核对象为空
                    {
                        mSendSem.WaitOne();
                        // The count is checked again under the lock because the earlier read was
                        // taken without it, and Close may have cleared the queue in between.
                        if(mSendDataBuff.Count == 0)
                        {
                            mSendSem.Release();
                            continue;
                        }
                        // StartWrite, WriteData and FinishWrite bracket each message; holding the
                        // semaphore across them keeps SendData waiting until the write has
                        // finished.
                        StartWrite();
                        sSendData sendData = mSendDataBuff.Dequeue();
                        mStringBuilder.Remove(0, mStringBuilder.Length);        //清空string
                        // AppendLine adds a line break after the payload, so the written text is
                        // the XML followed by a newline.
                        mStringBuilder.AppendLine(sendData.sendData);
                        WriteData(mStringBuilder, sendData.targetID);
                        FinishWrite();
                        mSendSem.Release();
                    }
                }
                else
                {
                    System.Threading.Thread.Sleep(20);
                }
            }
        }

        /// <summary>
        /// Reads only while IsNULLShareMemory returns false, and otherwise sleeps 10 ms.
        /// FinishReadData is called after every StartReadData, even when the pointer is zero or the
        /// string is empty.
        /// </summary>
        static void ReceiveThread()
        {
            while (mIsRunThread)
            {
                if (!IsNULLShareMemory())
                {
                    IntPtr iptr = StartReadData();
                    if (iptr != IntPtr.Zero)
                    {
                        // The native buffer is read as a null-terminated ANSI string and copied
                        // into a managed string before FinishReadData runs.
                        string receiveData = Marshal.PtrToStringAnsi(iptr);
                        if (!string.IsNullOrEmpty(receiveData))                        //接收到的数据不为空
                        {
                            mReceiveSem.WaitOne();
                            mReceiveBuff.Enqueue(receiveData);
                            mReceiveSem.Release();
                        }
                    }
                    FinishReadData();
                }
                else
                {
                    System.Threading.Thread.Sleep(10);
                }
            }
        }
    }
}
