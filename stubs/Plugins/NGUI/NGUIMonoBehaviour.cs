// Stands in for the NGUI library: the common base of NGUI behaviours, with the per-object component lookup cache.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIMonoBehaviour : MonoBehaviour
{
	static Dictionary<GameObject, Dictionary<Type, Component>> mCache = new Dictionary<GameObject, Dictionary<Type, Component>>();

	/// <summary>The component of type T on the object, looked up once and then kept until ClearCache.</summary>
	public static T GetComponent<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		Dictionary<Type, Component> map;
		if (!mCache.TryGetValue(go, out map))
		{
			map = new Dictionary<Type, Component>();
			mCache[go] = map;
		}
		Component comp;
		if (map.TryGetValue(typeof(T), out comp) && comp != null) return (T)comp;
		T found = go.GetComponent<T>();
		if (found != null) map[typeof(T)] = found;
		return found;
	}

	public static T GetComponent<T>(Transform t) where T : Component
	{
		return t == null ? null : GetComponent<T>(t.gameObject);
	}

	public static void ClearCache()
	{
		mCache.Clear();
	}

	protected void Awake() { OnAwake(); }
	protected void OnDestroy() { OnFinish(); }

	protected virtual void OnAwake() { }
	protected virtual void OnFinish() { }
}

/// <summary>Marks a behaviour that holds widgets (NGUI's base of grids, tables, buttons).</summary>
public class UIWidgetContainer : MonoBehaviour
{
}
