/*
 * Provides the base component for map objects that attach to a scene once and can be written to
 * and read from a binary stream. Initlaize binds the scene and runs the OnInitilaize hook, and
 * OnDestroy runs OnUninitialize before clearing that binding. LoadPrefab swaps the object's
 * children for one prefab instance. Serialize writes position, an axis-angle rotation, a
 * fixed-size name and the id, and Deserialize reads them back in the same order. SaveData and
 * LoadData wrap these two methods and add the debug-draw flag at the end.
 */
using System;
using System.IO;
using UnityEngine;
using Common;
using Network.Messages;
using PelroTo;

namespace MapElement
{
	[Serializable]
	public abstract class SceneObject : MonoBehaviour
	{
		public bool m_debugDraw = true;
		public string m_name = string.Empty;
		public int m_id = -1;						

		protected BaseScene m_scene = null;
		public BaseScene scene { get { return m_scene; } }

		////////////////////////////////////////////////
		///  initialize
		////////////////////////////////////////////////
		public void Initlaize(BaseScene _scene)
		{
			// Only the first call binds a scene, so later calls are ignored and OnInitilaize runs
			// once per binding.
			if (m_scene == null) 
			{
				m_scene = _scene;
				OnInitilaize();
			}
		}

		protected void OnDestroy()
		{
			OnUninitialize();
			m_scene = null;
		}

		protected virtual void OnUninitialize() { }
		protected virtual void OnInitilaize() { }		

		public bool LoadPrefab(string path)
		{
			bool result = false;

			// Returns false without touching children when either the path or m_name is empty.
			if (path.Length == 0 || m_name.Length == 0)
				return result;

			GameObject Prefab = Resources.Load(path) as GameObject;

			if (Prefab == null) 
			{
				ULogFile.sharedInstance.LogError("Prefab not found: " + path);
				return result;
			}

			// destroy the children of this  gameObject
			for (int i = this.transform.childCount - 1; i >= 0; --i) 
			{
				// Walking from the last index down keeps the remaining indices valid while
				// children are destroyed immediately.
				UnityEngine.Object.DestroyImmediate(this.transform.GetChild(i).gameObject);
			}		

			this.transform.DetachChildren();			
			
			GameObject instance = UnityEngine.Object.Instantiate(Prefab) as GameObject;
			instance.transform.parent = this.transform;
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localRotation = Quaternion.identity;
			
			result = true;
			return result;
		}

		public void AdjustPosOnTerrain(MonoBehaviour aObject)
		{
			float _height = 0.0f;
			if( BaseScene.GetHeightOnTerrain(aObject.transform.position.x, aObject.transform.position.z, out _height))
			{
				// The object is lifted 0.01 above the sampled height, and left unchanged if no
				// height is found.
				_height += 0.01f;
				aObject.transform.position = new Vector3(aObject.transform.position.x, _height, aObject.transform.position.z);
			}
		}
		
		public virtual void Serialize(BinaryWriter w)
		{
			MessageSerializer.Write_Vector3(w, transform.position);

			Vector3 axis;
			float angle;
			transform.rotation.ToAngleAxis(out angle, out axis);
			// Flips the axis so that y is never negative, and writes that form back to the
			// transform. For example, 90 degrees about (0,-1,0) becomes 270 degrees about (0,1,0),
			// which is the same rotation.
			if (axis.y < 0)
			{
				axis *= -1;
				angle = 360 - angle;
				transform.rotation = Quaternion.AngleAxis(angle, axis);
			}

			MessageSerializer.Write_Vector3(w, axis);
			MessageSerializer.Write_Single(w, angle);

			// Uses the same fixed size of 32 that Deserialize reads.
			MessageSerializer.Write_StringFixSize(w, m_name, (ushort)32);
			MessageSerializer.Write_Int32(w, m_id);
		}
		public virtual void Deserialize(BinaryReader r)
		{
			transform.position = MessageSerializer.Read_Vector3(r);
			Vector3 axis = MessageSerializer.Read_Vector3(r);
			float angle = MessageSerializer.Read_Single(r);
			transform.rotation = Quaternion.AngleAxis(angle, axis);

			m_name = MessageSerializer.Read_StringFixSize(r, (ushort)32);
			m_id = MessageSerializer.Read_Int32(r);
		}

		public virtual void SaveData(BinaryWriter w)
		{
			Serialize(w);
			// Appended after the Serialize fields, matching the read order in LoadData.
			MessageSerializer.Write_Boolean(w, m_debugDraw);
		}
		public virtual void LoadData(BinaryReader r)
		{
			Deserialize(r);
			m_debugDraw = MessageSerializer.Read_Boolean(r);
		}
	} // end of class
} 
