/*
 * Measures connection latency with two heartbeat messages and drops the connection when it climbs
 * too high. Update, which the caller runs each frame, sends a versioned U2GS_HeartBeat only when
 * an ack has scheduled one, and separately sends U2GS_HeartBeatReal every Interval ms. The ack
 * handler stores the version, schedules the next versioned send and records the round-trip time.
 * Timing and latency are static and shared across instances. Initialize must run first, because it
 * sets the static instance that ChangeApplicationPause uses to start a background thread that
 * keeps sending the real heartbeat while the app is paused.
 */
using UnityEngine;
using System.Security.Cryptography;
using Network.Messages;
using Common;
using System.Threading;

namespace Network
{
	public class Heartbeater
    {
        public Heartbeater()
        {
		}
		
		/// <summary>
		/// Set when the object is built, so the first Update after the clock passes that moment
		/// sends a real heartbeat, and then one goes out every Interval ms.
		/// </summary>
		private int m_nextHeartTimeMS = Common.Utils.GetSystemTicksMS();
        private bool m_heartbeatAble = true;
        private static Heartbeater m_heartbeat = null;
        private const int Interval = 5000;
        /// <summary>
        /// After an ack this is the last measured round trip; with nothing sent it is 0; while an
        /// ack is awaited it grows with elapsed time but never drops below the last value, e.g.
        /// sent 3000 ms ago with lastLatency 120 gives 3000.
        /// </summary>
        public static int latency
        {
            get
            {
                if(hasGetHeartBeatAck)
                {
                    return lastLatency;
                }
                else if(lastSendHeartBeatTime == 0)
                {
                    return 0;
                }

                int curTime = Utils.GetSystemTicksMS();
                int pingTime = curTime - lastSendHeartBeatTime;
                if(lastLatency > pingTime)
                {
                    return lastLatency;
                }
                else
                {
                    return pingTime;
                }
            }
        }

	    private static int lastSendHeartBeatTime = 0;
        /// <summary>
        /// Holds seconds of Time.realtimeSinceStartup; float.MaxValue means nothing is scheduled,
        /// so no versioned heartbeat goes out until an ack arrives.
        /// </summary>
        private static float nextSendHeartBeatTime = float.MaxValue;
        private static int lastLatency = 0;
        private static bool hasGetHeartBeatAck = false;

        private uint m_heartbeatVersion = 0;
        private bool m_heartBackGroundRun = false;
        private System.Threading.Thread heartThread = null;

        public bool Initialize(bool sharedState = true)
        {
            m_heartbeat = this;
            m_heartbeatAble = true;
            Networker.Instance.Register(MessageType.MSG_GS2U_HeartBeatAck, this.OnGS2U_HeartBeatAck);
            return true;
        }

        public void Uninitialize()
        {
            m_heartbeat = null;
            m_heartbeatAble = false;
            Networker.Instance.UnRegister(MessageType.MSG_GS2U_HeartBeatAck, this.OnGS2U_HeartBeatAck);
            ChangeHeartThread(false);
        }

        /// <summary>
        /// Zeroes latency and stops versioned sends until the next ack sets a new time.
        /// </summary>
        public static void Clear()
        {
            Heartbeater.lastSendHeartBeatTime = 0;
            Heartbeater.lastLatency = 0;
            Heartbeater.nextSendHeartBeatTime = float.MaxValue;
        }


        /// <summary>
        /// Keeps the send schedule, so only the latency figures restart.
        /// </summary>
        public static void onResume()
        {
            Heartbeater.lastSendHeartBeatTime = 0;
            Heartbeater.lastLatency = 0;
        }

        public void Update()
        {
            if (false == m_heartbeatAble)
                return;

            CheckAutoDisconnect();

            int deltaTime = Common.Utils.GetSystemTicksMS();
            if(nextSendHeartBeatTime <= Time.realtimeSinceStartup)
            {
                // Unscheduling here allows exactly one versioned heartbeat per ack.
                nextSendHeartBeatTime = float.MaxValue;
                lastSendHeartBeatTime = deltaTime;
                hasGetHeartBeatAck = false;

                U2GS_HeartBeat req = new U2GS_HeartBeat();
                req.m_time = (uint)GameTime.GetCurTime;
                req.m_version = m_heartbeatVersion;
                Networker.Instance.SendMessage(req);
                
                Game.Sig.Net.emit_HeartBeatSent.Invoke();
            }

            if(deltaTime > m_nextHeartTimeMS)
            {
                m_nextHeartTimeMS = deltaTime + Interval;
                SendHeartMsg();
            }
        }
        
        
        float autoDisconnectInterval = 0f;
        private void CheckAutoDisconnect()
        {
            // Adds up frame time so the check runs about once per second, not every frame.
            autoDisconnectInterval += Time.deltaTime;
            if(autoDisconnectInterval > 1f)
            {
                autoDisconnectInterval = 0f;

                // Threshold is 15 s in ms; since latency keeps growing while an ack is
                // outstanding, an unanswered heartbeat eventually trips this.
                if(latency > 15 * 1000 && Networker.Instance.status == SocketClient.Status.Connected)
                {
                    Networker.Instance.Disconnect(true);
                }
            }
        }

        #region share thread
        /// <summary>
        /// True starts the thread only if none exists; false clears the run flag, and the loop ends
        /// after its current sleep of up to Interval ms.
        /// </summary>
        private void ChangeHeartThread(bool isPause)
        {
            if(isPause)
            {
                if(heartThread == null)
                {
                    m_heartBackGroundRun = true;
                    heartThread = new Thread(SyncNativeTimer);
                    heartThread.Name = "Heart Thread";
                    heartThread.Start();
                }
            }
            else
            {
                if(heartThread != null)
                {
                    m_heartBackGroundRun = false;
                    heartThread = null;
                }
            }
        }

        private void SendHeartMsg()
        {
            U2GS_HeartBeatReal req = new U2GS_HeartBeatReal();
            req.m_time = (uint)GameTime.GetCurTime;
            Networker.Instance.SendMessageSync(req);
        }

        private void SyncNativeTimer()
        {
            while (m_heartBackGroundRun)
            {
                SendHeartMsg();
                Thread.Sleep(Interval);
            }
        }

        #endregion
        #region message handler

        private void OnGS2U_HeartBeatAck(BaseMessage msg)
        {
            GS2U_HeartBeatAck ack = msg as GS2U_HeartBeatAck;
            if(ack != null)
            {
                m_heartbeatVersion = ack.m_version;
                // 那么久触发
                nextSendHeartBeatTime = Time.realtimeSinceStartup + ack.m_time;
                hasGetHeartBeatAck = true;

                // After Clear or onResume the send time is 0, and subtracting 0 would report the
                // whole tick count as latency.
                if(lastSendHeartBeatTime > 0)
                {
                    lastLatency = Utils.GetSystemTicksMS() - lastSendHeartBeatTime;
                }

                Game.Sig.Net.emit_HeartBeatReceived.Invoke();
            }
        }
        
        #endregion

        /// <summary>
        /// Static so a pause callback can reach the live instance; does nothing before Initialize
        /// or after Uninitialize.
        /// </summary>
        public static void ChangeApplicationPause(bool isPause)
        {
            if(m_heartbeat != null)
            {
                m_heartbeat.ChangeHeartThread(isPause);
            }
        }

    }

}
