/*
 * An editor placement point for an object: in edit mode Start adds an ObjectSerializer if missing
 * and loads the prefab named by the object config row for m_id.
 */
using UnityEngine;
using PelroTo;
using UnityEngine;
using SimpleAI;
using Network.Messages;
using Common;

/// <summary>
/// 置物点
/// </summary>
namespace MapElement
{
    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/UseableObjStub")]
	public class UseableObjStub : SceneObject
	{
		public bool LoadModel()
		{
            // Returns false when there is no config row for m_id; otherwise the result of loading
            // the prefab named by the row's animation field.
            Database.Cfgobject cfgData = Database.Cfgobject.Get(m_id);
			if(null == cfgData)
			{
				return false;
			}

			return LoadPrefab(string.Format("Prefab/object/{0}", cfgData.animation));
		}

		void Start()
		{
			if(!Application.isPlaying) 
			{
				if (gameObject.GetComponent<ObjectSerializer>() == null)
				{
					gameObject.AddComponent<ObjectSerializer>();
				}
				LoadModel();
			}
		}
		void OnDrawGizmos()
		{
			if(!m_debugDraw || Application.isPlaying)
				return;
			
			// The green sphere shows only while no model child has been loaded.
			if(transform.childCount == 0)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(transform.position, 0.5f);
			}
		}
	}
}
