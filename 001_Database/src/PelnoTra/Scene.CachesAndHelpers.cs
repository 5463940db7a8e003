/*
 * Part of the scene class that holds caches for death, deadly-hit and pet-check messages, plus
 * per-frame helpers. ReflushVFXLODLevel smooths the frame rate and fades scene effect density
 * toward 0.5 or 1.0 when the rate stays low or high. DeadZoneCheck polls about once a second
 * whether the local player has stayed in one navigation cell long enough, then tests for a dead
 * zone and either requests an escape or shows a two-button prompt. Static helpers collect task
 * items per map and build NPC texture path lists. InitPlayerPose places the local player at a
 * named waypoint and turns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using PelroTo;
using Common;

using MapInfo = MapElement.MapInfoData.MapBody;

namespace PelnoTra
{
    public partial class Scene : BaseScene
    {
        /// <summary>
        /// Cached death message with its arrival time. The fake flag can only be raised through
        /// MarkFake, while deleted can be set or cleared through its property.
        /// </summary>
        public class CacheDeadMsg
        {
            public float m_timestamp;
            public Network.Messages.GS2U_Dead m_msg;
            public bool m_isSleep;
            bool m_fake = false;
            bool m_delete = false;
            public int m_lifeIndex = -1;

            public void MarkFake()
            {
                m_fake = true;
            }

            public void MakeDelete()
            {
                m_delete = true;
            }

            public bool fake
            {
                get { return m_fake; }
            }

            public bool deleted
            {
                get { return m_delete; }
                set { m_delete = value; }
            }
        }

        /// <summary>
        /// Cached message that can lead to a death, stored as object, with the TYPE_ constants
        /// defined as byte values alongside m_type. Deletion is one-way: MakeDelete sets the flag
        /// and nothing here clears it.
        /// </summary>
        public class CacheDeadlyMsg
		{
			public const byte TYPE_ATTACK  = 0;
			public const byte TYPE_BUFF    = 1;

            public float m_timestamp;
            public ulong m_deadCode;
            public object m_msg;

			public byte m_type;

            bool m_delete = false;

            public int m_lifeIndex = -1;

            public void MakeDelete()
            {
                m_delete = true;
            }

            public bool deleted
            {
                get { return m_delete; }
            }

		}


		public class CachePetCheck
		{
			public ulong	 m_petCode;
			public float	 m_timestamp;
			public bool		 m_lastNoHostMark;
			public Vector3	 m_lasetPostion = Vector3.zero;

			public bool		 m_cacheMsgOnce = false;
		}

        LinkedList<CacheDeadMsg> m_deadCaches = new LinkedList<CacheDeadMsg>();
        LinkedList<CacheDeadlyMsg> m_deadlyMsgCaches = new LinkedList<CacheDeadlyMsg>();
		LinkedList<CachePetCheck> m_petCheckCaches = new LinkedList<CachePetCheck>();

        Vector2 m_farDisPos = Vector2.zero;
		EntityDisapearMsgCache m_defferRemoveCache = new EntityDisapearMsgCache();

		#region vfx lod
		float m_beginVFXLODDensity = 1;
		float m_endVFXLODDensity = 1;

		/// <summary>
		/// Exponentially smoothed frame rate, seeded at 30.
		/// </summary>
		float m_smoothedFPS = 30;
		//把技能和角色的LOD改为时间冷却方式，2s一次
		struct LODUpdateColddownInfo : IComparable<LODUpdateColddownInfo>
		{
			/// <summary>
			/// Built with only a code, an entry starts with the 2 second cooldown.
			/// </summary>
			public const float Colddown = 2.0f;
			public float time;
			public ulong code;
			public LODUpdateColddownInfo(ulong c) { code = c; time = Colddown; }
			public LODUpdateColddownInfo(ulong c,float t) { code = c; time = t; }
	#region IComparable<SkillLodUpdateColddownInfo> Members
			/// <summary>
			/// Ordering uses code alone, so entries with equal codes compare equal whatever their
			/// remaining time.
			/// </summary>
			public int CompareTo(LODUpdateColddownInfo other)
			{
				return code.CompareTo(other.code);
			}
	#endregion
		}
		List<LODUpdateColddownInfo> m_roleLODUpdateColddownInfo = new List<LODUpdateColddownInfo>();
		/// <summary>
		/// Returns early when there is no scene VFX root. Otherwise it either advances an active
		/// density fade, or, at most once every 5 seconds, decides whether to start a new one.
		/// </summary>
		void ReflushVFXLODLevel()
		{
			if (m_sceneVFXRoot == null)
				return;

			// Each call weights the new reading by 0.3. For example, a smoothed 30 and a current
			// 20 fps give 0.7*30 + 0.3*20 = 27.
			m_smoothedFPS = 0.7f * m_smoothedFPS + 0.3f * Common.FPSCounter.fps;

			if (m_curVFXLODFadeTime > 0)
			{
				// alpha grows from 0 to 1 as the remaining fade time runs down; 0.5 s left of a 2
				// s fade gives 0.75.
				float alpha = Mathf.Clamp01(1 - m_curVFXLODFadeTime / m_curVFXLODFadeTotalTime);
				float density = GetSceneVFXDensity();
				float newDensity = Mathf.Lerp(m_beginVFXLODDensity, m_endVFXLODDensity, alpha);

				// Density is only pushed when it differs by at least 0.1 from the current value,
				// so smaller steps wait until they add up.
				if (Mathf.Abs(newDensity - density) >= 0.1f)
					SetSceneVFXDensity(newDensity);

				m_curVFXLODFadeTime -= Time.deltaTime;
				if (m_curVFXLODFadeTime <= 0)
				{
					// Snaps to the exact target, so the fade ends on 0.5 or 1.0 even if the last
					// step fell under the 0.1 threshold.
					SetSceneVFXDensity(m_endVFXLODDensity);
					m_curVFXLODFadeTime = 0;
				}
			}
			else
			{
				// The 5 second gap counts from the start of the last fade, not from its end.
				if (Time.time - m_lastVFXLODFadeTime > 5.0f)
				{
					bool needAdjust = false;
					if (m_smoothedFPS < MinVFXLODDownTriggerFPS)
					{
						needAdjust = true;
						m_endVFXLODDensity = 0.5f;
					}
					else if (m_smoothedFPS >= MaxVFXLODUpTriggerFPS)
					{
						needAdjust = true;
						m_endVFXLODDensity = 1.0f;
					}

					if (needAdjust)
					{
						m_beginVFXLODDensity = GetSceneVFXDensity();
						m_lastVFXLODFadeTime = Time.time;
						// The fade takes 4 seconds per unit of density change, so 1.0 to 0.5 fades
						// over 2 seconds. If density already equals the target, the length is 0:
						// no fade runs, but the 5 second wait restarts.
						m_curVFXLODFadeTime = Mathf.Abs(m_beginVFXLODDensity - m_endVFXLODDensity) * 4;
						m_curVFXLODFadeTotalTime = m_curVFXLODFadeTime;
					}
				}
			}
		}
		#endregion

		#region dead zone check
        /// <summary>
        /// Navigation cell the player was in at the last check; -1 makes the next check treat the
        /// cell as new.
        /// </summary>
        int m_lastDeadZoneCheckCell = -1;
		/// <summary>
		/// Runs only while no prompt is pending. m_lastDeadZoneCheckTime throttles the body to
		/// roughly once per second. After the player enters a new cell, m_deadZoneCheckTimer is set
		/// to 3 and counts down 2, 1, 0 on the following checks. The check after that, about 4
		/// seconds in, runs the dead-zone test and sets the timer to -1.
		/// </summary>
		void DeadZoneCheck()
		{
			if (!m_deadZoneCheckTriggered)
			{
				if (m_lastDeadZoneCheckTime <= 0)
				{
					m_lastDeadZoneCheckTime = 1f;

					var nav = navigator;
					var player = GetLocalPlayer();

					if (nav != null && player != null)
					{
						int index = nav.GetCellIndex(player.position2d);
						// Any exception raised inside the check is caught and dropped, so the
						// caller's update carries on.
						try
						{
							// Entering a different cell restarts the countdown and skips the test
							// for this check.
							if (m_lastDeadZoneCheckCell != index)
							{
								//英雄一进来这个范围就设置为3秒
								m_deadZoneCheckTimer = 3.0f;
								m_lastDeadZoneCheckCell = index;
								return;
							}

							//英雄在同一个格子3秒后 继续游戏
							if (m_deadZoneCheckTimer == 0)
							{
								// -1 stops both counting and testing until the player changes cell
								// or the cell memory is reset to -1.
								m_deadZoneCheckTimer = -1;
								//发起检查
								if (!player.IsDeadOrSleep())
								{
									if (player.IsInDeadZone())
									{
										//如果玩家在自动战斗中，那么需要发起挂机调整
										if (player.IsAutoFightOn())
										{
											// With auto fight on, the escape is requested directly
											// and the cell memory is cleared, so the countdown
											// starts again on the next check.
											player.QueryEscapeFromDeadZone();
											m_deadZoneCheckTriggered = false;
											m_lastDeadZoneCheckCell = -1;
										}
										else if (!player.mountedAsPassenger)
										{
											// A player riding as a passenger gets no prompt.
											// Otherwise a message panel offers escape or cancel,
											// and both buttons clear the pending flag and the cell
											// memory so checking resumes.
											try
											{
												ButtonInformation escapeBtn = new ButtonInformation();
												escapeBtn.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.map_escape_from_deadzone);
												escapeBtn.buttonDelegate = delegate(GameObject go)
												{
													player.QueryEscapeFromDeadZone();
													m_deadZoneCheckTriggered = false;
													m_lastDeadZoneCheckCell = -1;
												};

												ButtonInformation cancelBtn = new ButtonInformation();
												cancelBtn.buttonName = Locale.TextManager.Instance.GetTextCancel();
												cancelBtn.buttonDelegate = delegate(GameObject go)
												{
													m_deadZoneCheckTriggered = false;
													m_lastDeadZoneCheckCell = -1;
												};

												Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
													Locale.TextManager.Instance.GetText(Locale.TextDef.map_invalid_player_position),
													escapeBtn,
													cancelBtn,
													0, MsgPriority.Highest, true, true);
											}
											finally
											{
												//确保事件触发次数，事件弹出框消失下次才触发
												m_deadZoneCheckTriggered = true;
											}
										}
									}
								}
							}
							else if (m_deadZoneCheckTimer > 0)
							{ //继续计数
								// Counts in whole checks, not seconds; stepping down from 3.0 by 1
								// reaches exactly 0 for the equality test above.
								m_deadZoneCheckTimer--;
							}

						}catch(Exception){}
					}
				}
				else
				{
					// Counts down frame time until the next check is due.
					m_lastDeadZoneCheckTime -= Time.deltaTime;
				}
			}
		}
		#endregion

        #region Help

        /// <summary>
        /// Returns null when the map has no setting row. Otherwise it builds
        /// Assets/Resources/...NpcShow_&lt;id&gt; paths from every task's showTwos and then its
        /// showOnes, skipping ids already added. For example, showTwos [5] and showOnes [5, 7]
        /// yield NpcShow_5 then NpcShow_7.
        /// </summary>
        public static List<string> GetTexturesOfMap(int mapId)
        {
            Database.Cfgmapsetting item = Database.Cfgmapsetting.Get(mapId);
            if (item != null)
            {
                var dict = FindTaskInSelectedScene(new List<Database.Cfgmapsetting>() { item });
                List<string> items = new List<string>();
                List<int> cashids = new List<int>();
                foreach (TaskItem task in dict.Values)
                {
                    if (task.showTwos.Count != 0)
                    {
                        for (int j = 0; j < task.showTwos.Count; j++)
                        {
                            if (!cashids.Contains(task.showTwos[j]))
                            {
                                cashids.Add(task.showTwos[j]);
                                items.Add(Common.StringUtils.CombineString(new[] { "Assets/Resources/Textures/Image_npc/NpcShow_", task.showTwos[j].ToString() }));
                            }
                        }
                    }

                    if (task.showOnes.Count != 0)
                    {
                        for (int k = 0; k < task.showOnes.Count; k++)
                        {
                            if (!cashids.Contains(task.showOnes[k]))
                            {
                                cashids.Add(task.showOnes[k]);
                                items.Add(Common.StringUtils.CombineString(new[] { "Assets/Resources/Textures/Image_npc/NpcShow_", task.showOnes[k].ToString() }));
                            }
                        }
                    }
                }

                return items;
            }
            return null;
        }

        /// <summary>
        /// Lists one texture path per distinct npc_head among the map's NPC stubs, using a prefix
        /// without the Assets/Resources part that GetTexturesOfMap uses. Returns null when the map
        /// has no setting, there is no active scene, there is no map body, or the stub list is
        /// empty.
        /// </summary>
        public static List<string> GetAllNpcTextureOfMap(int mapId)
        {
            Database.Cfgmapsetting item = Database.Cfgmapsetting.Get(mapId);

            if (item != null)
            {
                var world = WorldState.activeScene;
                if (world == null)
                    return null;

                MapInfo info = world.GetMapBody(mapId);
                if (info != null)
                {
                    List<string> items = null;
                    List<int> haveId = null;
                    List<MapElement.NpcStubData> infos = info.mapNpcStubs;
                    if (infos != null && infos.Count > 0)
                    {
                        items = new List<string>();
                        haveId = new List<int>();
                    }
                    for (int i = 0; i < infos.Count; i++)
                    {
                        Database.Cfgnpc npc = Database.Cfgnpc.Get(infos[i].m_id);
                        // Stubs whose id has no Cfgnpc row are skipped, and a repeated head id is
                        // added only once.
                        if (npc != null && !haveId.Contains(npc.npc_head))
                        {
                            haveId.Add(npc.npc_head);
                            items.Add(Common.StringUtils.CombineString(new[] { "Textures/Image_npc/NpcShow_", npc.npc_head.ToString() }));
                        }
                    }

                    return items;
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps a single map setting in a list; a null setting gives null.
        /// </summary>
        public static Dictionary<int, TaskItem> FindTaskInSelectedScene(Database.Cfgmapsetting item)
        {
            if (item == null)
            {
                return null;
            }

            return FindTaskInSelectedScene(new List<Database.Cfgmapsetting>() { item });
        }

        /// <summary>
        /// Gathers the task configs listed for each map id and keys a TaskItem by task id, each
        /// with its own new, empty showOnes and showTwos lists. Dictionary.Add throws if the same
        /// task id is gathered twice, for example when two settings list one task.
        /// </summary>
        public static Dictionary<int, TaskItem> FindTaskInSelectedScene(List<Database.Cfgmapsetting> items)
        {
            if (items == null)
            {
                return null;
            }

            Dictionary<int, TaskItem> taskItemIDs = null;
            List<Database.Cfgtask_new> taskItems = null;

            if (items != null && items.Count > 0)
            {
                taskItemIDs = new Dictionary<int, TaskItem>();
                taskItems = new List<Database.Cfgtask_new>();

                for (int k = 0; k < items.Count; k++)
                {
                    List<int> taskIDs = Database.Cfgtask_new.GetTasksByMapId(items[k].id);
                    if (taskIDs != null)
                    {
                        for (int i = 0; i < taskIDs.Count; i++)
                        {
                            // Task ids without a config row are dropped.
                            Database.Cfgtask_new item = Database.Cfgtask_new.Get(taskIDs[i]);
                            if (item != null)
                            {
                                taskItems.Add(item);
                            }
                        }
                    }
                }
            }


            for (int i = 0; i < taskItems.Count; i++)
            {
                List<int> showOnes = new List<int>();
                List<int> showTwos = new List<int>();

                taskItemIDs.Add(taskItems[i].id, new TaskItem(taskItems[i], showOnes, showTwos));
            }

            return taskItemIDs;
        }
        #endregion

        /// <summary>
        /// A null or empty name, or an unknown waypoint, leaves the player untouched.
        /// </summary>
        public void InitPlayerPose(string wayPointName)
        {
            if (!string.IsNullOrEmpty(wayPointName))
            {
                var wayPoint = FindWayPointByName(wayPointName);
                if (wayPoint != null)
                {
                    LocalPlayer player = GetLocalPlayer();
                    if (player != null)
                    {
                        // Puts the player on the ground at the waypoint before turning it.
                        player.RayCastToGround(wayPoint.pos);
                        Vector3 cameraLookPos;
                        // Facing target is pos + forward when forward is set; pos (10,0,5) with
                        // forward (0,0,1) gives (10,0,6). Otherwise it is the camera position, or
                        // pos + (1,1,1) when there is no camera.
                        if (wayPoint.forward != Vector3.zero)
                        {
                            cameraLookPos = wayPoint.pos + wayPoint.forward;
                        }
                        else
                        {
                            if (camera != null)
                            {
                                cameraLookPos = camera.transform.position;
                            }
                            else
                            {
                                cameraLookPos = wayPoint.pos + Vector3.one;
                            }
                        }
                        player.LookAtPosition(cameraLookPos, false);
                    }
                }
            }
        }
    }
}
