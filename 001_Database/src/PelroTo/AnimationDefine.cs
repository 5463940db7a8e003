/*
 * Holds the settings for playing one animation by name; Reset restores speed 1, default wrap mode
 * and a 0.2 cross-fade time.
 */
using UnityEngine;

namespace PelroTo
{
	public class AnimationDefine
	{
		public string name;
		public float speed;
		public float normalizedTime;
		public WrapMode wrapMode;
		public bool isCrossFade;
		public float crossFadeTime;
		public bool queueMode;

		public void Reset()
		{
			name = string.Empty;
			speed = 1.0f;
			normalizedTime = 0;
			wrapMode = WrapMode.Default;
			isCrossFade = false;
			crossFadeTime = 0.2f;
			queueMode = false;
		}
	}
}
