/*
 * Routes static UI sound requests through the most recently awakened listener; requests made
 * before any listener wakes are dropped.
 */
using UnityEngine;

public class NGUIEventListener : MonoBehaviour
{
	private static NGUIEventListener _inst;
	public static void PlaySound( string sound )
	{
		if ( _inst == null )
		{
			return;
		}
		_inst._PlaySound( sound );
	}

	private void _PlaySound( string sound )
	{
        SoundSystem.Instance.PlayUI(sound);
	}

	void Awake()
	{
		_inst = this;
	}
	private void OnDestory()
	{
		_inst = null;
	}

}
