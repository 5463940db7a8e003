/*
 * Builds pathfinding data from waypoints placed in the editor. Each WayPoint holds links to
 * neighbor WayPoints. GenWayPointDate gathers every WayPoint under a parent, renumbers them in
 * order, turns them into WayPointNode entries that store neighbor indices, and writes these to a
 * binary file that LoadWayPointDate reads back. WayPointPlanData then answers planner queries by
 * node index. Because positions are stored as x and z only, loaded nodes keep y at 0.
 */
using UnityEngine;
using System.IO;
using Network.Messages;
using System.Collections.Generic;
using Common;
using SimpleAI.Navigation;

namespace MapElement
{
    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/WayPoint")]
	public class WayPoint : SceneObject
	{
		public List<WayPoint> m_neighbors
			= new List<WayPoint>();

		void Update()
		{
			// In edit mode, every frame strips ObjectSerializer from this object and its parent.
			if(Application.isPlaying) return;
			ObjectSerializer os = gameObject.GetComponent<ObjectSerializer>();
			if(os != null)
			{
				DestroyImmediate(os);
			}
			os = transform.parent.GetComponent<ObjectSerializer>();
			if(os != null)
			{
				DestroyImmediate(os);
			}
		}

		void OnDrawGizmos()
		{
			if(!m_debugDraw)
				return;

			for (int i = 0; i < m_neighbors.Count; i++)
			{
				WayPoint child = m_neighbors[i];
				Gizmos.color = Color.red;
				// The Unity null check also catches destroyed objects, and such entries are
				// removed from the list as they are found.
				if (child && child != null)
				{
					Gizmos.DrawLine(transform.position, child.transform.position);
				}
				else
				{
					m_neighbors.Remove(child);
				}
			}
			
			Gizmos.color = Color.green;

			Gizmos.DrawSphere(transform.position, 0.1f);

			Vector3 zero = Vector3.zero;
			zero.z = 1.0f;
			
			// The facing ray is drawn unless forward is exactly (0, 0, 1).
			if(transform.forward != zero)
			{
				Gizmos.DrawRay(transform.position, transform.forward);
			}
		}
		
		public override void Serialize(BinaryWriter w)
		{
			base.Serialize(w);
			
			// Writes the neighbor count, then each neighbor's id, then a trailing 0.
			MessageSerializer.Write_Int32(w, m_neighbors.Count);
			for(int i = 0; i < m_neighbors.Count; ++i)
				MessageSerializer.Write_Int32(w, m_neighbors[i].m_id);
			MessageSerializer.Write_Int32(w, 0); 
		}
		
		public override void Deserialize(BinaryReader r)
		{
			base.Deserialize(r);
		}
	}
	
	/// <summary>
	/// 路点信息，作为场景做与寻路行为 数据独立的用处
	/// </summary>
	public class WayPointPlanData : MonoBehaviour,IPlanningWorld
	{
		//按照路点index 顺序排序
		[System.NonSerialized][HideInInspector]
		public WayPointNode[] m_pointInfo;
		[System.NonSerialized][HideInInspector]
		public int m_maxNeighborNumber;


		#region PlanningWorld 
		/// <summary>
		/// The caller's array must hold at least this node's neighbor count; GetMaxNeighborNumber
		/// gives the size to allocate.
		/// </summary>
		public int GetNeighbors(int index, ref int[] neighbors)
		{
			WayPointNode wayPointNode = m_pointInfo[index];
			for (int i = 0; i < wayPointNode.neighbors.Count; i++)
			{
				neighbors[i] = wayPointNode.neighbors[i];
			}
			return wayPointNode.neighbors.Count;
		}

		public int GetMaxNeighborNumber()
		{
			return m_maxNeighborNumber;
		}
		#endregion
		
		#region PlanningState
		
		public float GetGCost(int startIndex, int goalIndex)
		{
			// Straight-line distance between the two nodes.
			return Vector3.Distance(m_pointInfo[startIndex].pos, m_pointInfo[goalIndex].pos);
		}
		
		public float GetHCost(int startIndex, int goalIndex)
		{
			// Twice the straight-line distance, e.g. nodes 5 apart give 10.
			float length = Vector3.Distance(m_pointInfo[startIndex].pos, m_pointInfo[goalIndex].pos);
			
			length = 2 * length;
			
			return length;
		}

		public int GetNumNodes()
		{
			return m_pointInfo.Length;
		}
		
		public bool IsNodeBlocked(int index)
		{
			// A node with no neighbors counts as blocked.
			if (m_pointInfo[index].neighbors.Count > 0) return false;
			
			return  true;
		}

		public Vector3 GetPosByIndex(int index)
		{
			return m_pointInfo[index].pos;
		}

		/// <summary>
		/// Compares pos.x and pos.y with node x and z using squared distance, e.g. node x 3, z 4
		/// against (0, 0) gives 25. Returns -1 when there are no nodes.
		/// </summary>
		public int GetNearestIndexBypos(ref Vector2 pos)
		{
			int index = -1;
			float dis = float.MaxValue;
			float distance;
			for (int i = 0; i < m_pointInfo.Length; i++)
			{
				WayPointNode node = m_pointInfo[i];
				distance = node.pos.x - pos.x;
				float distance1 = node.pos.z - pos.y;
				distance = distance * distance + distance1 * distance1;
				if (distance < dis)
				{
					dis = distance;
					index = i;
				}
			}
			return index;
		}
		#endregion
		
		
		public static void GenWayPointDate(GameObject pointParent,string path)
		{
			WayPointPlanData wayPointPlanData	=		pointParent.GetComponent<WayPointPlanData>();
			if (wayPointPlanData == null)
			{
				 wayPointPlanData		=		pointParent.AddComponent<WayPointPlanData>();
			}

			//find all waypoint
			WayPoint[] wayPointArray = wayPointPlanData.transform.GetComponentsInChildren<WayPoint>(true);
			int wayPointCount = wayPointArray.Length;
			
			if(wayPointCount == 0)
			{
				return;
			}
			
			//解决大批量路点损坏，导致id错乱的问题 给waypoint加入按顺序顺排的索引
			for (int index = 0; index < wayPointCount; index++)
			{
				// Setting m_id to the array position makes the neighbor ids written below match
				// indices in m_pointInfo.
				wayPointArray[index].m_id	=	index;
			}
			
			wayPointPlanData.m_pointInfo = new WayPointNode[wayPointCount];
			
			for (int index = 0; index < wayPointCount; index++)
			{
				WayPoint waypoint = wayPointArray[index];
				WayPointNode node = new WayPointNode();
				
				//id
				node.index		=		waypoint.m_id;
				
				//pos
				node.pos		=		waypoint.transform.position;
				
				//forward
				node.forward	=		wayPointPlanData.GenForwardInfo(waypoint);
				
				//name
				node.name		=		waypoint.name;
				
				//maxNeighborNumber
				if (wayPointPlanData.m_maxNeighborNumber < waypoint.m_neighbors.Count)
				{
					wayPointPlanData.m_maxNeighborNumber = waypoint.m_neighbors.Count;
				}

				//neighbors
				node.neighbors = new List<int>();
				for (int i = 0; i < waypoint.m_neighbors.Count; i++)
				{
					node.neighbors.Add(waypoint.m_neighbors[i].m_id);
				}

				wayPointPlanData.m_pointInfo[index] = node;
			}

			FileStream fs = new FileStream(path,FileMode.Create, FileAccess.Write);
			
			BinaryWriter w = new BinaryWriter(fs);
			
			// Layout: max neighbor count, node count, then for each node its index, name, x and z,
			// forward, and neighbor list.
			MessageSerializer.Write_Int32(w, wayPointPlanData.m_maxNeighborNumber);
			MessageSerializer.Write_Int32(w, wayPointPlanData.m_pointInfo.Length);
			
			for (int i = 0; i < wayPointPlanData.m_pointInfo.Length; i++)
			{
				WayPointNode node = wayPointPlanData.m_pointInfo[i];
				MessageSerializer.Write_Int32(w, node.index);
				MessageSerializer.Write_String(w, node.name);
				MessageSerializer.Write_Single(w, node.pos.x);
				MessageSerializer.Write_Single(w, node.pos.z);
				MessageSerializer.Write_Single(w, node.forward.x);
				MessageSerializer.Write_Single(w, node.forward.y);
				MessageSerializer.Write_Single(w, node.forward.z);
				MessageSerializer.WriteList_Int32(w, node.neighbors);
			}
			
			w.Close();
			fs.Close();
		}
		
		public static void LoadWayPointDate(GameObject pointParent, string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("LoadWayPointDate not find："+path);
				return;
			}
			try
			{
				FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);

				BinaryReader r = new BinaryReader(fs);

				WayPointPlanData wayPointPlanData = pointParent.GetComponent<WayPointPlanData>();

				if (wayPointPlanData == null)
				{
					wayPointPlanData		=		pointParent.AddComponent<WayPointPlanData>();
				}
				
				// Reads in the order GenWayPointDate writes; any exception is logged and the nodes
				// read so far stay in place.
				wayPointPlanData.m_maxNeighborNumber = MessageSerializer.Read_Int32(r);
				
				int count = MessageSerializer.Read_Int32(r);
				
				wayPointPlanData.m_pointInfo = new WayPointNode[count];
				
				for (int i = 0; i < count; i++)
				{
					WayPointNode node = new WayPointNode();
					
					wayPointPlanData.m_pointInfo[i] = node;
					//id
					node.index = MessageSerializer.Read_Int32(r);
					
					//name
					node.name = MessageSerializer.Read_String(r);
					
					//pos
					node.pos.x = MessageSerializer.Read_Single(r);
					node.pos.z = MessageSerializer.Read_Single(r);
					
					//forward
					node.forward.x = MessageSerializer.Read_Single(r);
					node.forward.y = MessageSerializer.Read_Single(r);
					node.forward.z = MessageSerializer.Read_Single(r);

					//neighbors
					short neighborsCount = MessageSerializer.Read_Int16(r);
					
					node.neighbors = new List<int>(neighborsCount);
					
					for (short j = 0; j < neighborsCount; j++)
					{
						node.neighbors.Add(MessageSerializer.Read_Int32(r));
					}
				}
				
				r.Close();
				fs.Close();
			}
			catch (System.Exception e)
			{
				Common.ULogFile.sharedInstance.LogError(e);
			}
		}
		
		///自动生成方向
		public Vector3 GenForwardInfo(WayPoint p)
		{
			//手动调正过的预设点
			if (p.transform.forward != Vector3.zero) return p.transform.forward;

			string name = p.name;

			// The six named start points face their first neighbor along the ground; with no
			// neighbor they face (1, 0, 1) normalized, about (0.707, 0, 0.707). Every other point
			// gets zero.
			if (name=="StartPoint1" || name=="StartPoint2" || name=="StartPoint3" || name=="StartPoint4" 
				|| name=="StartPoint5" || name=="StartPoint6")
			{
				if (p.m_neighbors.Count > 0)
				{
					Vector3 dir = p.m_neighbors[0].transform.position - p.transform.position;
					dir.y = 0;
					
					return dir.normalized;
				}
				else
				{
					Vector3 dir = Vector3.one;
					dir.y = 0;

					return dir.normalized;
				}
			}
			else
			{
				return Vector3.zero;
			}
		}
	}

	//点路点类
	public class WayPointNode
	{
		/// <summary>
		/// After GenWayPointDate this equals the node's position in m_pointInfo.
		/// </summary>
		public int index;
		public string name = string.Empty;
		public Vector3 pos = Vector3.zero;
		public Vector3 forward = Vector3.zero;
		/// <summary>
		/// Indices into m_pointInfo, not object references.
		/// </summary>
		public List<int> neighbors;

	}
	
}
