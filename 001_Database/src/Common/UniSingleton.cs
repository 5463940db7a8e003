using UnityEngine;

namespace Common
{
	/// <summary>
	/// Singleton for components: the instance lives on its own GameObject "[TypeName]", kept
	/// across scene loads. Instance creates it on first use (or takes one already in the scene),
	/// Destroy removes the GameObject.
	/// </summary>
	public class UniSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_instance = null;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					Create();
				}
				return s_instance;
			}
		}

		public static T Create()
		{
			if (s_instance == null)
			{
				s_instance = Object.FindObjectOfType<T>();
				if (s_instance == null)
				{
					GameObject go = new GameObject("[" + typeof(T).Name + "]");
					Object.DontDestroyOnLoad(go);
					s_instance = go.AddComponent<T>();
				}
				SingletonReg.Register(typeof(T));
			}
			return s_instance;
		}

		public static void Destroy()
		{
			if (s_instance == null)
			{
				s_instance = null;
				return;
			}
			GameObject go = s_instance.gameObject;
			s_instance = null;
			SingletonReg.Unregister(typeof(T));
			Object.Destroy(go);
		}
	}
}
