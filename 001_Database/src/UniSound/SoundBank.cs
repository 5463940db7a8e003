/*
 * Caches clips by name and merges concurrent requests for one name into a single _loader call. It
 * counts the channels using each name, so CheckAndUnloadBufferClip can find idle clips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UniSound
{
	/// <summary>
	/// Keeps the sound clips by name. A clip is loaded once through _loader (set by
	/// UniSoundBufferEx) from "Sound/&lt;name&gt;"; CheckAndUnloadBufferClip drops the clips that no
	/// channel plays and that are not marked immortal.
	/// </summary>
	public static class SoundBank
	{
		public static System.Action<string, System.Action<AudioClip>> _loader;

		private static Dictionary<string, AudioClip> s_clips = new Dictionary<string, AudioClip>();
		private static Dictionary<string, List<System.Action<AudioClip>>> s_loading = new Dictionary<string, List<System.Action<AudioClip>>>();
		/// <summary>
		/// Number of live users for each name. A name is removed when its count reaches zero, so a
		/// key here always means the clip is in use.
		/// </summary>
		private static Dictionary<string, int> s_users = new Dictionary<string, int>();
		private static HashSet<string> s_immortal = new HashSet<string>();

		public static void Load(string name, System.Action<AudioClip> callback)
		{
			AudioClip clip;
			if (s_clips.TryGetValue(name, out clip))
			{
				if (callback != null)
					callback(clip);
				return;
			}

			List<System.Action<AudioClip>> waiting;
			if (s_loading.TryGetValue(name, out waiting))
			{
				// A request for a name that is already loading joins its list and is answered by
				// that one load.
				waiting.Add(callback);
				return;
			}
			if (_loader == null)
			{
				// Without a loader, the callback gets null at once and nothing is cached, so a
				// later call tries again.
				if (callback != null)
					callback(null);
				return;
			}

			waiting = new List<System.Action<AudioClip>>();
			waiting.Add(callback);
			s_loading[name] = waiting;
			_loader("Sound/" + name, loaded =>
			{
				s_loading.Remove(name);
				// The result is cached even when it is null, so later Loads of that name return
				// null at once without reloading.
				s_clips[name] = loaded;
				foreach (System.Action<AudioClip> cb in waiting)
				{
					if (cb != null)
						cb(loaded);
				}
			});
		}

		public static void SetImmortal(string name, bool immortal)
		{
			if (immortal)
				s_immortal.Add(name);
			else
				s_immortal.Remove(name);
		}

		/// <summary>
		/// A channel starts or stops using the clip.
		/// </summary>
		public static void Retain(string name)
		{
			int count;
			s_users.TryGetValue(name, out count);
			s_users[name] = count + 1;
		}

		public static void Release(string name)
		{
			int count;
			if (s_users.TryGetValue(name, out count))
			{
				// A name that was never retained is ignored, so Release can never push a count
				// below zero.
				if (count <= 1)
					s_users.Remove(name);
				else
					s_users[name] = count - 1;
			}
		}

		public static bool IsLoaded(string name)
		{
			return s_clips.ContainsKey(name);
		}

		public static void CheckAndUnloadBufferClip()
		{
			List<string> unused = new List<string>();
			foreach (string name in s_clips.Keys)
			{
				if (!s_users.ContainsKey(name) && !s_immortal.Contains(name))
					unused.Add(name);
			}
			foreach (string name in unused)
			{
				s_clips.Remove(name);
			}
		}
	}
}
