using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// The client's root object "[Root]" (kept across scene loads) and its child "[Node]", which
	/// carries the global components: the coroutine host and the driver of TimerUtil. Built by
	/// Initialize at start, or on first use.
	/// </summary>
	public static class Root
	{
		private static Transform s_root = null;
		private static GameObject s_node = null;
		private static RootBehaviour s_coro = null;

		public static Transform root
		{
			get
			{
				Initialize();
				return s_root;
			}
		}

		public static GameObject node
		{
			get
			{
				Initialize();
				return s_node;
			}
		}

		/// <summary>
		/// Runs coroutines that must outlive the panel or object that starts them.
		/// </summary>
		public static MonoBehaviour coro
		{
			get
			{
				Initialize();
				return s_coro;
			}
		}

		/// <summary>
		/// Builds the objects once; later calls (or calls after they were destroyed) rebuild
		/// only what is missing.
		/// </summary>
		public static void Initialize()
		{
			if (s_root == null)
			{
				GameObject go = new GameObject("[Root]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_root = go.transform;
				s_node = null;
				s_coro = null;
			}
			if (s_node == null)
			{
				s_node = new GameObject("[Node]");
				s_node.transform.parent = s_root;
				s_coro = null;
			}
			if (s_coro == null)
			{
				s_coro = s_node.GetComponent<RootBehaviour>();
				if (s_coro == null)
				{
					s_coro = s_node.AddComponent<RootBehaviour>();
				}
			}
		}

		/// <summary>
		/// Calls action once, delay seconds from now, from the frame loop.
		/// </summary>
		public static void PostCall(Action action, float delay)
		{
			TimerUtil.SetTimeOut(delay, delegate()
			{
				action();
			});
		}

		/// <summary>
		/// Runs a loader's callback now; an exception it throws is logged and goes no further,
		/// so the loader carries on with its other requests.
		/// </summary>
		public static void RunAction<T>(Action<T, object[]> action, T arg, object[] args)
		{
			if (action == null)
			{
				return;
			}
			try
			{
				action(arg, args);
			}
			catch (Exception e)
			{
				ULogFile.sharedInstance.LogException(e);
			}
		}

		public static void RunAction<T>(Action<T> action, T arg)
		{
			if (action == null)
			{
				return;
			}
			try
			{
				action(arg);
			}
			catch (Exception e)
			{
				ULogFile.sharedInstance.LogException(e);
			}
		}
	}
}
