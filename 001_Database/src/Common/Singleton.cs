namespace Common
{
	/// <summary>
	/// Lazy singleton for plain classes: Instance creates on first use (its owner calls Initialize,
	/// as PanelLogicManager does for the feature managers), Create builds it ahead of time and
	/// initializes it, Destroy lets it go, and Reset asks a live instance to reload itself. Every
	/// live instance is listed in SingletonReg until it is destroyed.
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		private static T s_instance = null;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new T();
					SingletonReg.Register(typeof(T));
				}
				return s_instance;
			}
		}

		/// <summary>
		/// True while an instance exists; reading it never creates one.
		/// </summary>
		public static bool valid
		{
			get { return s_instance != null; }
		}

		/// <summary>
		/// Creates the instance if there is none and initializes it, once (an instance that Instance
		/// made earlier is initialized here). The instance is stored before Initialize runs, so
		/// Initialize may read Instance without building a second one.
		/// </summary>
		public static T Create()
		{
			if (s_instance == null)
			{
				s_instance = new T();
				SingletonReg.Register(typeof(T));
			}
			Singleton<T> singleton = s_instance as Singleton<T>;
			if (singleton != null && !singleton.m_created)
			{
				singleton.m_created = true;
				singleton.Initialize();
			}
			return s_instance;
		}

		private bool m_created;

		/// <summary>
		/// Uninitializes and drops the instance; the next Instance builds a fresh one. Does
		/// nothing when there is no instance.
		/// </summary>
		public static void Destroy()
		{
			if (s_instance == null)
			{
				return;
			}
			Singleton<T> singleton = s_instance as Singleton<T>;
			s_instance = null;
			SingletonReg.Unregister(typeof(T));
			if (singleton != null)
			{
				singleton.Uninitialize();
			}
		}

		/// <summary>
		/// A live instance gets OnReset; without one, the instance is created as Instance creates
		/// it, and its owner initializes it (EquipRefiningManager: PanelLogicManager).
		/// </summary>
		public static void Reset()
		{
			if (s_instance == null)
			{
				s_instance = new T();
				SingletonReg.Register(typeof(T));
				return;
			}
			Singleton<T> singleton = s_instance as Singleton<T>;
			if (singleton != null)
			{
				singleton.OnReset();
			}
		}

		public virtual void Initialize()
		{
		}

		public virtual void Uninitialize()
		{
		}

		protected virtual void OnReset()
		{
		}
	}
}
