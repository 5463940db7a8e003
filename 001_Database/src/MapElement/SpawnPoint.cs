using UnityEngine;
using Network.Messages;

namespace MapElement
{
	[ExecuteInEditMode]
	[AddComponentMenu("GameMapEditer/MapObject/SpawnPoint")]
	public class SpawnPoint : SceneObject 
	{
		/// <summary>
		/// In the editor only, make sure an ObjectSerializer is attached so the spawn point can be
		/// saved.
		/// </summary>
		void OnEnable()
		{
			if (!Application.isPlaying)
			{
				if (this.gameObject.GetComponent<ObjectSerializer>() == null)
				{
					this.gameObject.AddComponent<ObjectSerializer>();
				}			
			}
		}

		void OnDrawGizmos() 
		{
			// The debug flag is saved with the object, so hiding the marker persists.
			if (!m_debugDraw)
				return;

			// draw the gizmos the make this easier to identify as a gameObject
			Gizmos.color = Color.magenta;
			Gizmos.DrawSphere(this.transform.position, 0.2f);
		}

	} // end of class
} // end of namespace
