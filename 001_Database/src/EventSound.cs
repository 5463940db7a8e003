using UnityEngine;
using Database;

/// <summary>
/// Plays a sound for a game event: an id of the EventSoundCfg table (whose row names the
/// sound), one of the events below, or a sound by its name.
/// </summary>
public class EventSound
{
	/// <summary>
	/// Game events, valued by their EventSoundCfg id.
	/// </summary>
	public enum TEvent
	{
		OpenShop = 1,
		CloseShop = 2,
		OpenBag = 3,
		Sold = 4,
		GetNewMount = 6,
		LevelUp = 7,
		MissionFinish = 8,
		NewMail = 9,
		Buy = 10,
		BagFill = 11,
		PhaseFinish = 12,
		ItemSelect = 13,
		CombatStart = 15,
		CombatCountdown1 = 16,
		CombatSccess = 17,
		CombatLose = 18,
		CombatTimeIsOver = 19,
		PlanesIn = 20,
		PlanesOut = 21,
		Error = 22,
		EquipImprove = 31,
	}

	/// <summary>
	/// Sounds played by their name.
	/// </summary>
	public enum Sound
	{
		close_show,
		failed_show,
		purchase,
	}

	/// <summary>
	/// Effect sounds played by their name.
	/// </summary>
	public enum Effect
	{
		HH_IE_019,
	}

	public static void play(int id)
	{
		CfgEventSoundCfg cfg = CfgEventSoundCfg.Get(id);
		if (cfg == null)
		{
			Debug.LogWarning(string.Format("EventSound: no sound for event {0}", id));
			return;
		}
		play(cfg.sound);
	}

	public static void play(TEvent e)
	{
		play((int)e);
	}

	public static void play(TEvent e, bool loop)
	{
		CfgEventSoundCfg cfg = CfgEventSoundCfg.Get((int)e);
		if (cfg == null)
		{
			Debug.LogWarning(string.Format("EventSound: no sound for event {0}", (int)e));
			return;
		}
		if (!string.IsNullOrEmpty(cfg.sound))
		{
			SoundSystem.Instance.Play(cfg.sound, 0f, loop, 0f, 0f, 0f, 1f, false);
		}
	}

	public static void play(Sound sound)
	{
		play(sound.ToString());
	}

	public static void play(Effect effect)
	{
		play(effect.ToString());
	}

	public static void play(string sound)
	{
		if (string.IsNullOrEmpty(sound))
			return;
		SoundSystem.Instance.PlayUI(sound);
	}
}
