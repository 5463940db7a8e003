using System;
using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Timers and deferred actions run by the frame loop (Root.node's RootBehaviour calls
	/// Update every frame). A timer fires once its time has passed, at most once per frame;
	/// repeat gives how many times it fires (-1: until removed).
	/// </summary>
	public static class TimerUtil
	{
		public delegate void Callback();

		private class Timer
		{
			public int id;
			public float interval;
			public float elapsed;
			public int repeat;
			public Callback callback;
		}

		private class FramesAction
		{
			public Action action;
			public uint frames;
		}

		private class SpecialAction
		{
			public Action action;
			public Func<bool> condition;
		}

		private static int s_nextId = 0;
		private static List<Timer> s_timers = new List<Timer>();
		private static List<FramesAction> s_framesActions = new List<FramesAction>();
		private static List<SpecialAction> s_specialActions = new List<SpecialAction>();

		/// <summary>
		/// Returns the timer's id (always above 0) for RemoveTimeOut and HasTimer.
		/// </summary>
		public static int SetTimeOut(float delay, Callback callback, int repeat = 1, object param = null)
		{
			Root.Initialize();
			Timer timer = new Timer();
			timer.id = ++s_nextId;
			timer.interval = delay;
			timer.elapsed = 0f;
			timer.repeat = repeat;
			timer.callback = callback;
			s_timers.Add(timer);
			return timer.id;
		}

		public static void RemoveTimeOut(int id)
		{
			for (int i = 0; i < s_timers.Count; i++)
			{
				if (s_timers[i].id == id)
				{
					s_timers.RemoveAt(i);
					return;
				}
			}
		}

		public static bool HasTimer(int id)
		{
			for (int i = 0; i < s_timers.Count; i++)
			{
				if (s_timers[i].id == id)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs action in the frame that comes frames frames from now.
		/// </summary>
		public static void AddFramesAction(Action action, uint frames)
		{
			Root.Initialize();
			FramesAction framesAction = new FramesAction();
			framesAction.action = action;
			framesAction.frames = frames;
			s_framesActions.Add(framesAction);
		}

		/// <summary>
		/// Runs action once, in the first frame in which condition answers true.
		/// </summary>
		public static void AddSpecialAction(Action action, Func<bool> condition)
		{
			Root.Initialize();
			SpecialAction specialAction = new SpecialAction();
			specialAction.action = action;
			specialAction.condition = condition;
			s_specialActions.Add(specialAction);
		}

		/// <summary>
		/// One frame: timers first, then frame-counted actions, then conditional ones. What a
		/// callback adds waits for the next frame.
		/// </summary>
		public static void Update(float deltaTime)
		{
			if (s_timers.Count > 0)
			{
				Timer[] timers = s_timers.ToArray();
				for (int i = 0; i < timers.Length; i++)
				{
					Timer timer = timers[i];
					// Removed by an earlier callback in this frame.
					if (!s_timers.Contains(timer))
					{
						continue;
					}
					timer.elapsed += deltaTime;
					if (timer.elapsed < timer.interval)
					{
						continue;
					}
					timer.elapsed -= timer.interval;
					if (timer.repeat > 0)
					{
						timer.repeat--;
						if (timer.repeat == 0)
						{
							s_timers.Remove(timer);
						}
					}
					Run(timer.callback);
				}
			}

			if (s_framesActions.Count > 0)
			{
				FramesAction[] actions = s_framesActions.ToArray();
				for (int i = 0; i < actions.Length; i++)
				{
					FramesAction framesAction = actions[i];
					if (framesAction.frames > 1)
					{
						framesAction.frames--;
						continue;
					}
					s_framesActions.Remove(framesAction);
					Run(framesAction.action);
				}
			}

			if (s_specialActions.Count > 0)
			{
				SpecialAction[] actions = s_specialActions.ToArray();
				for (int i = 0; i < actions.Length; i++)
				{
					SpecialAction specialAction = actions[i];
					bool ready = false;
					try
					{
						ready = specialAction.condition == null || specialAction.condition();
					}
					catch (Exception e)
					{
						ULogFile.sharedInstance.LogException(e);
					}
					if (!ready)
					{
						continue;
					}
					s_specialActions.Remove(specialAction);
					Run(specialAction.action);
				}
			}
		}

		private static void Run(Callback callback)
		{
			if (callback == null)
			{
				return;
			}
			try
			{
				callback();
			}
			catch (Exception e)
			{
				ULogFile.sharedInstance.LogException(e);
			}
		}

		private static void Run(Action action)
		{
			if (action == null)
			{
				return;
			}
			try
			{
				action();
			}
			catch (Exception e)
			{
				ULogFile.sharedInstance.LogException(e);
			}
		}
	}
}
