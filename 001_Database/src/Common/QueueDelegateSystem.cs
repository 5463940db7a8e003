using System;
using System.Collections.Generic;
using Common.CommonHelper;

namespace Common
{
	/// <summary>
	/// A sequence of steps run one after another as frames pass (its owner calls
	/// TickCurrentQueue from its Update). A step's function runs once when the step starts;
	/// the step ends when its condition answers true, or, without a condition and a clock, at
	/// once. Its clock (started with the step) calls its alarm when time is over and then acts
	/// as TimeOverCallBack says. Only one step starts per tick.
	/// </summary>
	public class QueueDelegateSystem
	{
		public enum TimeOverCallBack
		{
			/// <summary>Only the clock's own callback runs; it decides what comes next.</summary>
			DEFAULT,
			/// <summary>Go on to the next step.</summary>
			DONEXT,
			/// <summary>Start the clock again, so the callback repeats every period.</summary>
			DOTIMER,
			/// <summary>Run the step's function again, with its clock started again.</summary>
			DOAGAIN,
		}

		public class TimeOveredClock
		{
			public Clocks clock;
			public TimeOverCallBack callBack;

			public TimeOveredClock(Clocks clock, TimeOverCallBack callBack)
			{
				this.clock = clock;
				this.callBack = callBack;
			}
		}

		private class Step
		{
			public Action func;
			public TimeOveredClock clock;
			public Func<bool> condition;
		}

		private List<Step> m_steps = new List<Step>();
		private int m_current = 0;
		private bool m_started = false;
		private bool m_ticking = false;

		/// <summary>
		/// The index the queue goes on to after the current step: the current index plus one
		/// once that step has started.
		/// </summary>
		public int nextLoopExecutedPosition
		{
			get { return m_started ? m_current + 1 : m_current; }
		}

		public void AddFuncToLoop(Action func, TimeOveredClock clock = null, Func<bool> condition = null)
		{
			Step step = new Step();
			step.func = func;
			step.clock = clock;
			step.condition = condition;
			m_steps.Add(step);
		}

		/// <summary>
		/// Starts again from the first step.
		/// </summary>
		public void BeginTickQueueDelegateSystem()
		{
			DoTargetFunc(0);
		}

		public void EndTickQueueDelegateSystem()
		{
			m_ticking = false;
			StopClock();
		}

		public void DoNextFunc()
		{
			DoTargetFunc(nextLoopExecutedPosition);
		}

		public void DoFuncAgain()
		{
			DoTargetFunc(m_current);
		}

		/// <summary>
		/// The step at index starts on the next tick, and ticking resumes if it had ended. An
		/// index past the last step ends the queue.
		/// </summary>
		public void DoTargetFunc(int index)
		{
			StopClock();
			m_current = index < 0 ? 0 : index;
			m_started = false;
			m_ticking = m_current < m_steps.Count;
		}

		public void Tick()
		{
			if (!m_ticking)
			{
				return;
			}
			if (m_current >= m_steps.Count)
			{
				m_ticking = false;
				return;
			}
			Step step = m_steps[m_current];
			if (!m_started)
			{
				m_started = true;
				if (step.clock != null && step.clock.clock != null)
				{
					step.clock.clock.SetAlarm();
				}
				if (step.func != null)
				{
					step.func();
				}
				return;
			}
			// The step's function may have moved or stopped the queue.
			if (step.condition != null)
			{
				if (step.condition())
				{
					DoNextFunc();
					return;
				}
			}
			else if (step.clock == null)
			{
				DoNextFunc();
				return;
			}
			if (step.clock != null && step.clock.clock != null && step.clock.clock.OverTime())
			{
				// The alarm callback may have moved the queue; only an untouched step follows
				// the clock's rule.
				if (!m_ticking || !m_started || m_steps[m_current] != step)
				{
					return;
				}
				switch (step.clock.callBack)
				{
					case TimeOverCallBack.DONEXT:
						DoNextFunc();
						break;
					case TimeOverCallBack.DOTIMER:
						step.clock.clock.SetAlarm();
						break;
					case TimeOverCallBack.DOAGAIN:
						DoFuncAgain();
						break;
				}
			}
		}

		private void StopClock()
		{
			if (m_current < m_steps.Count)
			{
				TimeOveredClock clock = m_steps[m_current].clock;
				if (clock != null && clock.clock != null)
				{
					clock.clock.StopAlarm();
				}
			}
		}
	}
}
