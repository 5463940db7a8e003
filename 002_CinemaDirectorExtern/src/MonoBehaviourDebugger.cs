/*
 * A Unity component whose lifecycle callbacks all have empty bodies.
 */
using UnityEngine;

class MonoBehaviourDebugger: MonoBehaviour
{
	private void Awake()
	{
	}
	
	private void Start()
	{

	}
	
	private void OnEnable()
	{

	}
	
	private void OnDisable()
	{
	}
	
	private void OnDestroy()
	{
	}
}
