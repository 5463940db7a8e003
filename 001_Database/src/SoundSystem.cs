/*
 * Every sound runs as a channel. Open registers the channel, retains its clip name in SoundBank,
 * creates a child AudioSource and requests the clip. Update starts the channel once its delay has
 * passed and its clip has arrived, and stops non-looping channels when the clip length has
 * elapsed. StopChannel is the only removal path; it releases the SoundBank count and destroys the
 * source's object.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using UniSound;

/// <summary>
/// Plays the game's sounds on channels: one background music, ambient loops, UI, fight and speech
/// sounds. Each play returns a channel id (-1 when nothing plays) that StopChannel stops; fight
/// sounds carry a tag so that callers can limit how many of a kind play at once. Clips come from
/// SoundBank; volumes follow the settings below.
/// </summary>
public class SoundSystem : MonoBehaviour
{
	private class Channel
	{
		public int id;
		public string name;
		public int tag;
		public bool isMusic;
		public bool loop;
		public float volume;
		/// <summary>
		/// Time.time from which the channel may start, that is, Open's time plus the delay; endTime
		/// is set only when playback actually begins.
		/// </summary>
		public float startTime;
		public float endTime;
		public bool started;
		public AudioSource source;
	}

	#region 设置

	public static AudioClip emptyAudioClip = AudioClip.Create("empty", 1, 1, 44100, false);

	private static float s_masterVolumeScale = 1f;
	private static float s_bgMusicVolume = 1f;
	private static float s_otherMusicVolume = 1f;
	private static bool s_isMuteBGMusic = false;
	private static bool s_isMuteOtherMusic = false;

	/// <summary>
	/// Setting any of these volume or mute values re-applies the volume to every live channel at
	/// once.
	/// </summary>
	public static float masterVolumeScale
	{
		get { return s_masterVolumeScale; }
		set { s_masterVolumeScale = value; RefreshVolumes(); }
	}

	public static float bgMusicVolume
	{
		get { return s_bgMusicVolume; }
		set { s_bgMusicVolume = value; RefreshVolumes(); }
	}

	public static float otherMusicVolume
	{
		get { return s_otherMusicVolume; }
		set { s_otherMusicVolume = value; RefreshVolumes(); }
	}

	public static bool isMuteBGMusic
	{
		get { return s_isMuteBGMusic; }
		set { s_isMuteBGMusic = value; RefreshVolumes(); }
	}

	public static bool isMuteOtherMusic
	{
		get { return s_isMuteOtherMusic; }
		set { s_isMuteOtherMusic = value; RefreshVolumes(); }
	}
	#endregion

	private static SoundSystem s_instance = null;

	public static SoundSystem Instance
	{
		get
		{
			// Created on first use, on a GameObject that is kept across scene loads.
			if (s_instance == null)
			{
				GameObject go = new GameObject("SoundSystem");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SoundSystem>();
			}
			return s_instance;
		}
	}

	private Dictionary<int, Channel> m_channels = new Dictionary<int, Channel>();
	private int m_nextChannelId = 1;
	private int m_bgMusicChannel = -1;
	private string m_bgMusicName = null;
	private bool m_mute = false;

	public void Initialize()
	{
		StopAll();
		m_mute = false;
	}

	#region 播放

	/// <summary>
	/// Switches the background music; the same name keeps the current track, an empty name
	/// stops it.
	/// </summary>
	public void PlayBGMusic(string name)
	{
		// The channel check matters: a track whose load failed has already been stopped, so asking
		// for the same name again retries it.
		if (name == m_bgMusicName && m_channels.ContainsKey(m_bgMusicChannel))
			return;

		Stop(ChannelPlayType.BgMusic);
		if (string.IsNullOrEmpty(name))
			return;

		m_bgMusicName = name;
		// If Open fails, this stores -1 alongside the name. The next call with that name then
		// retries, because channel -1 never exists.
		m_bgMusicChannel = Open(name, 0f, true, 1f, 0, true, Vector3.zero);
	}

	public void Stop(ChannelPlayType type)
	{
		// Only the background-music type stops anything here; other types are ignored.
		if (type == ChannelPlayType.BgMusic)
		{
			StopChannel(m_bgMusicChannel);
			m_bgMusicChannel = -1;
			m_bgMusicName = null;
		}
	}

	public int PlayAmbient(string name)
	{
		return Open(name, 0f, true, 1f, 0, false, Vector3.zero);
	}

	public int PlayUI(string name)
	{
		return Open(name, 0f, false, 1f, 0, false, Vector3.zero);
	}

	public int PlaySpeech(string name)
	{
		return Open(name, 0f, false, 1f, 0, false, Vector3.zero);
	}

	public int PlayFight(string name, Vector3 position, float delay, int tag = 0)
	{
		return Open(name, delay, false, 1f, tag, false, position);
	}

	public int Play(string name, float delay, bool loop, float x, float y, float z, float volume, bool isMusic)
	{
		return Open(name, delay, loop, volume, 0, isMusic, new Vector3(x, y, z));
	}

	public void StopChannel(int id)
	{
		Channel channel;
		if (!m_channels.TryGetValue(id, out channel))
			return;

		// The channel is removed first, so a second call, or a call with -1, finds nothing and
		// returns. The SoundBank count drops once per channel.
		m_channels.Remove(id);
		SoundBank.Release(channel.name);
		if (channel.source != null)
		{
			channel.source.Stop();
			Destroy(channel.source.gameObject);
		}
	}

	/// <summary>
	/// Channels of the tag that are waiting or playing.
	/// </summary>
	public int GetTaggedChannelCount(int tag)
	{
		// Also counts channels still waiting for their delay or clip. Tag 0 is shared by every
		// non-fight sound.
		int count = 0;
		foreach (Channel channel in m_channels.Values)
		{
			if (channel.tag == tag)
				count++;
		}
		return count;
	}

	public void Mute(bool mute)
	{
		m_mute = mute;
		RefreshVolumes();
	}
	#endregion

	#region 预加载

	public void PrepareSound(string name, bool immortal = false)
	{
		if (string.IsNullOrEmpty(name))
			return;
		if (immortal)
			SoundBank.SetImmortal(name, true);
		SoundBank.Load(name, null);
	}

	public void SetSoundImmortal(string name, bool immortal)
	{
		SoundBank.SetImmortal(name, immortal);
	}
	#endregion

	private int Open(string name, float delay, bool loop, float volume, int tag, bool isMusic, Vector3 position)
	{
		if (string.IsNullOrEmpty(name))
			return -1;

		Channel channel = new Channel();
		channel.id = m_nextChannelId++;
		channel.name = name;
		channel.tag = tag;
		channel.isMusic = isMusic;
		channel.loop = loop;
		channel.volume = volume;
		channel.startTime = Time.time + delay;
		// The channel is registered and retained before Load, because Load can call back at once
		// with a cached or null clip, and the callback looks the channel up by id.
		m_channels[channel.id] = channel;
		SoundBank.Retain(name);

		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		go.transform.position = position;
		channel.source = go.AddComponent<AudioSource>();
		channel.source.loop = loop;
		// The volume is set before the clip arrives, so the source is already right when Update
		// starts it.
		ApplyVolume(channel);

		int id = channel.id;
		SoundBank.Load(name, clip =>
		{
			if (!m_channels.ContainsKey(id))
				return;
			if (clip == null)
			{
				StopChannel(id);
				return;
			}
			channel.source.clip = clip;
		});
		// A load that fails at once, such as when SoundBank has no loader, has already stopped the
		// channel here, so this returns -1.
		return m_channels.ContainsKey(id) ? id : -1;
	}

	private void Update()
	{
		float now = Time.time;
		List<int> finished = null;
		foreach (Channel channel in m_channels.Values)
		{
			if (channel.source == null || channel.source.clip == null)
				continue;

			if (!channel.started)
			{
				// For example, PlayFight with a delay of 0.5 at time 10 starts at the first Update
				// at or after 10.5, or later if the clip is still loading.
				if (now < channel.startTime)
					continue;
				channel.started = true;
				channel.endTime = now + channel.source.clip.length;
				channel.source.Play();
			}
			else if (!channel.loop && now >= channel.endTime)
			{
				// Ids are collected and stopped after the loop, because StopChannel removes from
				// the dictionary being enumerated, and that would throw.
				if (finished == null)
					finished = new List<int>();
				finished.Add(channel.id);
			}
		}

		if (finished != null)
		{
			foreach (int id in finished)
				StopChannel(id);
		}
	}

	private void StopAll()
	{
		// Copies the keys first, for the same reason as in Update.
		foreach (int id in new List<int>(m_channels.Keys))
			StopChannel(id);
		m_bgMusicChannel = -1;
		m_bgMusicName = null;
	}

	private static void RefreshVolumes()
	{
		if (s_instance == null)
			return;
		foreach (Channel channel in s_instance.m_channels.Values)
			s_instance.ApplyVolume(channel);
	}

	private void ApplyVolume(Channel channel)
	{
		if (channel.source == null)
			return;
		// For example, channel volume 0.5, otherMusicVolume 0.8 and master scale 1 give the source
		// 0.4. Any mute gives 0 without changing the stored settings.
		bool muted = m_mute || (channel.isMusic ? s_isMuteBGMusic : s_isMuteOtherMusic);
		float volume = channel.isMusic ? s_bgMusicVolume : s_otherMusicVolume;
		channel.source.volume = muted ? 0f : channel.volume * volume * s_masterVolumeScale;
	}
}
