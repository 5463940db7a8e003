using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Small helpers over GameObjects and Transforms.
	/// </summary>
	public static class UnityUtils
	{
		/// <summary>
		/// The component of type T on go, added first when go has none.
		/// </summary>
		public static T RequireComponent<T>(this GameObject go) where T : Component
		{
			T component = go.GetComponent<T>();
			if (component == null)
			{
				component = go.AddComponent<T>();
			}
			return component;
		}

		/// <summary>
		/// Back to the parent's origin: zero position, no rotation, scale one.
		/// </summary>
		public static void Reset(this Transform trans)
		{
			trans.localPosition = Vector3.zero;
			trans.localRotation = Quaternion.identity;
			trans.localScale = Vector3.one;
		}

		/// <summary>
		/// Sets the layer of trans and everything under it; inactive children are skipped unless
		/// includeInactive is set.
		/// </summary>
		public static void SetLayerRecursively(this Transform trans, int layer, bool includeInactive = false)
		{
			if (trans == null)
			{
				return;
			}
			trans.gameObject.layer = layer;
			for (int i = 0; i < trans.childCount; i++)
			{
				Transform child = trans.GetChild(i);
				if (includeInactive || child.gameObject.activeSelf)
				{
					SetLayerRecursively(child, layer, includeInactive);
				}
			}
		}

		/// <summary>
		/// Components of type T on trans and under it, inactive ones included.
		/// </summary>
		public static T[] GetComponentsInChildren<T>(Transform trans) where T : Component
		{
			return trans.GetComponentsInChildren<T>(true);
		}

		public static T GetComponentInChildren_IgnoreActiveStatus<T>(Transform trans) where T : Component
		{
			T[] components = trans.GetComponentsInChildren<T>(true);
			return components.Length > 0 ? components[0] : null;
		}

		public static void SetGameObjectActive(GameObject go, bool active)
		{
			if (go != null && go.activeSelf != active)
			{
				go.SetActive(active);
			}
		}

		public static void SetGameObjectActive(Transform trans, bool active)
		{
			if (trans != null)
			{
				SetGameObjectActive(trans.gameObject, active);
			}
		}

		public static int GetLayerMask(params string[] layerNames)
		{
			return LayerMask.GetMask(layerNames);
		}

		/// <summary>
		/// Sets the sorting order of every renderer under trans; relative adds order to the
		/// order each renderer has.
		/// </summary>
		public static void SetRenderOrder(Transform trans, int order, bool relative = false)
		{
			Renderer[] renderers = trans.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].sortingOrder = relative ? renderers[i].sortingOrder + order : order;
			}
		}

		/// <summary>
		/// Scales trans so that its world scale is one, whatever its parents' scale.
		/// </summary>
		public static void ResetLossyScale(Transform trans)
		{
			Vector3 parentScale = trans.parent != null ? trans.parent.lossyScale : Vector3.one;
			trans.localScale = new Vector3(
				parentScale.x != 0f ? 1f / parentScale.x : 1f,
				parentScale.y != 0f ? 1f / parentScale.y : 1f,
				parentScale.z != 0f ? 1f / parentScale.z : 1f);
		}

		/// <summary>
		/// The nearest of trans and its parents named name, or null.
		/// </summary>
		public static Transform GetParentTrans(Transform trans, string name)
		{
			for (Transform it = trans; it != null; it = it.parent)
			{
				if (it.name == name)
				{
					return it;
				}
			}
			return null;
		}

		/// <summary>
		/// parent when it is trans or one of trans's parents, else null.
		/// </summary>
		public static Transform FindParent(Transform trans, Transform parent)
		{
			for (Transform it = trans; it != null; it = it.parent)
			{
				if (it == parent)
				{
					return it;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first search of root and everything under it for an object named name.
		/// </summary>
		public static Transform SearchHierarchy(Transform root, string name)
		{
			if (root == null)
			{
				return null;
			}
			if (root.name == name)
			{
				return root;
			}
			for (int i = 0; i < root.childCount; i++)
			{
				Transform found = SearchHierarchy(root.GetChild(i), name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The active object at path (e.g. "SceneRoot/sky/sky"), or null.
		/// </summary>
		public static Transform Find(string path)
		{
			GameObject go = GameObject.Find(path);
			return go != null ? go.transform : null;
		}

		/// <summary>
		/// dst takes src's world position and rotation and its local scale.
		/// </summary>
		public static void CopyTransformSRT(Transform src, Transform dst)
		{
			dst.position = src.position;
			dst.rotation = src.rotation;
			dst.localScale = src.localScale;
		}

		/// <summary>
		/// Splits a sum of flags into its parts, lowest first: 21 gives 1, 4, 16.
		/// </summary>
		public static List<int> DecimalNumDecompse(int value)
		{
			List<int> parts = new List<int>();
			for (int bit = 1; bit > 0 && bit <= value; bit <<= 1)
			{
				if ((value & bit) != 0)
				{
					parts.Add(bit);
				}
			}
			return parts;
		}
	}
}
