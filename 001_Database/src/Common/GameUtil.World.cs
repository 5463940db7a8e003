using System.Collections.Generic;
using UnityEngine;
using Database;
using Locale;
using MapElement;
using Network.Messages;
using PelnoTra;
using PelroTo;

namespace Common
{
	/// <summary>
	/// The world's side of GameUtil: the local player and the entities of the active scene, the
	/// maps, the auto attack, the role models the panels show, and texts of the tables.
	/// </summary>
	public static partial class GameUtil
	{
		#region world state
		/// <summary>
		/// The local player of the active scene; null outside a scene.
		/// </summary>
		public static LocalPlayer GetLocalPlayer()
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.GetLocalPlayer() : null;
		}

		/// <summary>
		/// The entity of that code in the active scene when it is a T; null otherwise.
		/// </summary>
		public static T GetEntityFromWorldState<T>(ulong code) where T : Entity
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.Find<T>(code) : null;
		}

		public static Entity GetEntityFromCode(ulong code)
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.FindEntity(code) : null;
		}

		/// <summary>
		/// Every T of the active scene; null outside a scene.
		/// </summary>
		public static List<T> GetEntitiesFromWorldState<T>() where T : Entity
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.FindAll<T>() : null;
		}

		/// <summary>
		/// The NPCs of that config id in the active scene; null outside a scene.
		/// </summary>
		public static List<Npc> GetNPCsFromWorldState(int npcId)
		{
			List<Npc> npcs = GetEntitiesFromWorldState<Npc>();
			if (npcs != null)
			{
				npcs.RemoveAll(npc => npc.id != npcId);
			}
			return npcs;
		}

		/// <summary>
		/// The middle of the character's body (half its height above its feet); false when it
		/// has no model in the scene.
		/// </summary>
		public static bool GetModelBodyPos(Character character, ref Vector3 pos)
		{
			if (character == null || character.transform == null)
			{
				return false;
			}
			pos = character.transform.position;
			if (character.body != null)
			{
				pos.y += character.body.height * character.transform.localScale.y * 0.5f;
			}
			return true;
		}

		public static bool GetAutoAttackState()
		{
			LocalPlayer player = GetLocalPlayer();
			return player != null && player.IsAutoFightOn();
		}

		public static void SwitchToAutoAttack(bool on)
		{
			LocalPlayer player = GetLocalPlayer();
			if (player != null)
			{
				player.SetAutoFight(on);
			}
		}

		/// <summary>
		/// Gets the local player off his mount at once.
		/// </summary>
		public static void MountDown()
		{
			LocalPlayer player = GetLocalPlayer();
			if (player != null)
			{
				player.RequestMountDownImediately();
			}
		}
		#endregion

		#region maps
		/// <summary>
		/// The settings of the active scene's map; null outside a scene.
		/// </summary>
		public static Cfgmapsetting GetCurrentMapSetting()
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? Cfgmapsetting.Get(scene.mapId) : null;
		}

		public static Cfgmapsetting GetMapByNameAndType(string name, TMapType type)
		{
			Cfgmapsetting[] maps = Cfgmapsetting.GetAll();
			for (int i = 0; maps != null && i < maps.Length; i++)
			{
				if (maps[i].name == name && maps[i].GetMapType() == type)
				{
					return maps[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The name of the first field map whose stubs place that NPC; null when none does.
		/// </summary>
		public static string GetMapNameOfNpc(int npcId)
		{
			Cfgmapsetting[] maps = Cfgmapsetting.GetAll();
			for (int i = 0; maps != null && i < maps.Length; i++)
			{
				if (maps[i].GetMapType() != TMapType.Map)
				{
					continue;
				}
				MapInfoData.MapBody body = MapInfoData.LoadSceneMsg(maps[i].name, null);
				if (body != null && body.mapNpcStubs.Exists(npc => npc.m_id == npcId))
				{
					return maps[i].name;
				}
			}
			return null;
		}

		/// <summary>
		/// The name of the first field map whose stubs place that monster; null when none does.
		/// </summary>
		public static string GetMapNameOfMonster(int monsterId)
		{
			Cfgmapsetting[] maps = Cfgmapsetting.GetAll();
			for (int i = 0; maps != null && i < maps.Length; i++)
			{
				if (maps[i].GetMapType() != TMapType.Map)
				{
					continue;
				}
				MapInfoData.MapBody body = MapInfoData.LoadSceneMsg(maps[i].name, null);
				if (body != null && body.mapMonsterStubs.Exists(monster => monster.m_id == monsterId))
				{
					return maps[i].name;
				}
			}
			return null;
		}

		/// <summary>
		/// Asks the active scene to teleport the local player to the map (at the way point, when
		/// given), as a trigger's Teleport message does.
		/// </summary>
		public static void TeleportToMap(Cfgmapsetting map, string wayPointName)
		{
			Scene scene = WorldState.activeScene;
			if (scene == null || map == null)
			{
				return;
			}
			PelroTo.Message msg = scene.msger.PostMessage(MessageId.Teleport);
			if (msg != null)
			{
				msg.Write(map.name);
				msg.Write(wayPointName);
				msg.Write(map.id);
				msg.Write(0);
			}
		}
		#endregion

		#region role models
		/// <summary>
		/// Builds the local player's model as he looks (race, head, weapon, armour, wings and,
		/// unless he hides it, his fashion) in place of the one given, on the cinema layer for a
		/// cutscene, else on the UI role layer.
		/// </summary>
		public static void AddRole(ref PlayerSkinUI player, bool forCinema = false)
		{
			RolePropertyComponent props = LPersistentData.props;
			if (props == null)
			{
				return;
			}
			if (player != null)
			{
				player.Destroy();
			}
			player = new PlayerSkinUI(props.GetBaseProp<int>(RolebaseAttribute.Race), props.GetBaseProp<int>(RolebaseAttribute.Sex),
				props.GetBaseProp<int>(RolebaseAttribute.Career), props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID),
				props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin), props.GetBaseProp<int>(RolebaseAttribute.Breastplate),
				props.GetBaseProp<int>(RolebaseAttribute.WingLevel), forCinema ? LayerUtils.UICinema : LayerUtils.UIRole);
			if ((props.GetBaseProp<int>(RolebaseAttribute.FashionFlag) & 1) == 0 && LPersistentData.localPlayer != null)
			{
				player.SetFashion(LPersistentData.localPlayer.GetProp_FashionList());
			}
		}

		/// <summary>
		/// Builds a model of the local player's race, sex and career with the head, equipment
		/// and wings given (a preset look for a cutscene) in place of the one given.
		/// </summary>
		public static void AddCustomRole(ref PlayerSkinUI player, int head, List<visibleEquip> equips, int wingLevel)
		{
			RolePropertyComponent props = LPersistentData.props;
			if (props == null)
			{
				return;
			}
			if (player != null)
			{
				player.Destroy();
			}
			player = new PlayerSkinUI(props.GetBaseProp<int>(RolebaseAttribute.Race), props.GetBaseProp<int>(RolebaseAttribute.Sex),
				props.GetBaseProp<int>(RolebaseAttribute.Career), head, equips, null, null, wingLevel, LayerUtils.UICinema);
		}
		#endregion

		#region texts
		public static string GetText(TextDef key)
		{
			return TextManager.GetText_S(key);
		}

		/// <summary>
		/// The name of the quality, in its colour.
		/// </summary>
		public static string QualityStr(uint quality)
		{
			return Goods.GoodsValue.GetQualityColorName((int)quality);
		}
		#endregion
	}
}
