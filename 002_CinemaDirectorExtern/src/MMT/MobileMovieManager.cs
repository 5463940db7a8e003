/*
 * Keeps a static reference to the live manager and, while the component is enabled, issues a
 * native plugin render event once per frame after rendering has finished.
 */
using UnityEngine;
using System.Collections;

namespace MMT
{
	public class MobileMovieManager : MonoBehaviour
	{
		private const int MMT_KERNEL_EVENT_ID = 7;

		public static MobileMovieManager Instance;

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			Instance = null;
		}

		void OnEnable()
		{
			StartCoroutine ("DecodeCoroutine");
		}

		void OnDisable()
		{
			StopCoroutine ("DecodeCoroutine");
		}

		IEnumerator DecodeCoroutine()
		{
			while (true)
			{
				yield return new WaitForEndOfFrame();

				GL.IssuePluginEvent(MMT_KERNEL_EVENT_ID);
			}
		}
	}
}
