using UnityEngine;

namespace Common
{
	/// <summary>
	/// Sits on a scene's "SceneRoot"; once the scene has loaded, the loader has it combine the
	/// static meshes under it.
	/// </summary>
	public class SceneInfoCache : MonoBehaviour
	{
		public void DoStaticBatching()
		{
			StaticBatchingUtility.Combine(gameObject);
		}
	}
}
