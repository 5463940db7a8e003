using UnityEngine;

namespace Common
{
	/// <summary>
	/// The component on Root.node: hosts Root.coro's coroutines and ticks TimerUtil each frame.
	/// </summary>
	public class RootBehaviour : MonoBehaviour
	{
		private void Update()
		{
			TimerUtil.Update(Time.deltaTime);
		}
	}
}
