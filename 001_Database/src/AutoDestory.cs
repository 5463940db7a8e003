/*
 * Destroys its own GameObject ten seconds after Start through a TimerUtil timeout, and cancels
 * that timer when the object goes away.
 */
using Common;
using UnityEngine;

public class AutoDestory : MonoBehaviour
{
	private int timerId;

	private void Start()
	{
		timerId = TimerUtil.SetTimeOut(10f, AutoDestorySelf);
	}

	private void AutoDestorySelf()
	{
		if (base.gameObject != null)
		{
			Object.DestroyImmediate(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		TimerUtil.RemoveTimeOut(timerId);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.grey;
		Gizmos.DrawSphere(base.transform.position, 0.1f);
	}
}
