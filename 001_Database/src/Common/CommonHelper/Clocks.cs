/*
 * A timer that signals when a set life time has passed. TimesUp sums the frame deltas given to it,
 * and OverTime compares Unity's Time.time with the moment SetAlarm was called. Both paths store
 * the measured interval and call the later callback. With ringOnce, both stop until SetAlarm is
 * called again, and SetAlarm also runs the pre callback.
 */
using System;
using UnityEngine;

namespace Common.CommonHelper {
	/**
	 * 定时器.
	 * 侍女们, 定时啊~~~(Alarm)
	 */
	public class Clocks {
		float m_lifeTime;
		float m_startTime;

		float m_elapsedTime;
		float m_lastInterval = 0;

		bool m_ringOnce;
		/// <summary>
		/// TimesUp needs only this switch, which starts on, while OverTime also needs m_alarm from
		/// SetAlarm.
		/// </summary>
		bool m_switch = true;
		bool m_alarm;

		Action myPreDelegate;
		Action myLaterDelegate;

		public Clocks (float lifeTime, bool ringOnce=false, Action preDelegate=null, Action laterDelegate=null) {
			m_lifeTime = lifeTime;
			m_ringOnce = ringOnce;

			myPreDelegate += preDelegate;
			myLaterDelegate += laterDelegate;
		}
			
		public float lifeTime {
			get { return m_lifeTime; }
		}
		public float Interval {
			get{ return Time.time - m_startTime; }
		}
		public float lastInterval {
			get{ return m_lastInterval; }
		}


		public bool TimesUp(float deltaTime) {
			if (m_switch) {
				m_elapsedTime += deltaTime;
				if (m_elapsedTime > m_lifeTime) {        
					m_lastInterval = m_elapsedTime;
					// Keeps the overshoot. With a life time of 2, an elapsed time of 2.5 leaves
					// 0.5, and 4.5 also leaves 0.5, ringing once for two periods.
					m_elapsedTime = m_elapsedTime - Mathf.Floor (m_elapsedTime / m_lifeTime) * m_lifeTime;
					if (m_ringOnce)
					{
						m_switch = false;
					}
					if (myLaterDelegate != null)
						myLaterDelegate ();
					return true;
				}
				return false;
			} else {
				return false;
			}
		}

		public void SetAlarm ()
		{
			m_startTime = Time.time;
			m_switch = true;
			m_alarm = true;
			m_elapsedTime = 0;
			if (myPreDelegate != null)
				myPreDelegate ();
		}

		public void StopAlarm ()
		{
			m_alarm = false;
			m_switch = false;
		}

		public void SetToEnd ()
		{
			StopAlarm ();
			if (myLaterDelegate != null)
				myLaterDelegate ();
		}

		public bool OverTime ()
		{
			bool big_than = false;
			if (m_alarm && m_switch) {
				float interval = Time.time - m_startTime;
				// m_startTime is not moved, so a repeating clock returns true on every call after
				// the life time has passed.
				if (interval > m_lifeTime) {
					m_lastInterval = interval;
					if (m_ringOnce) {
						m_switch = false;
					}
					if (myLaterDelegate != null)
						myLaterDelegate ();
					big_than = true;
				}
			}
			return big_than;
		}


		/**
		 * 
		 * @param setTime 设置到的时间
		 * 
		 */		
		public void ReCount (float setTime=0) {
			m_elapsedTime = setTime;
		}

		#region FPS
		const float _fpsCounterInterval = 0.3f;
		float m_fpsTotalElapsedTime;
		int m_frames;
		public float fps;

		public void StartCountFPS ()
		{
			m_frames = 0;
			m_fpsTotalElapsedTime = 0;
		}

		public void UpdateFPS (float deltaTime)
		{
			++m_frames;

			m_fpsTotalElapsedTime += deltaTime;
			// This is the average since StartCountFPS, not the rate over a sliding window.
			fps = m_frames / m_fpsTotalElapsedTime;
		}
		#endregion

	}
}
