/*
 * Builds the startup data for the different kinds of scene entity and swaps the shaders on their
 * models. The nested EntityInfo subclasses each copy one network look-info message into fields,
 * then look up their config row by m_id to form a display name and a prefab or VFX resource path.
 * The static shader helpers (normal, x-ray and back) all collect a model's renderers through
 * GetMainRenderers. They then pick a replacement shader while keeping the part after the last '_'
 * of the current shader name as a variant suffix. GetRendererInChildren returns the shared _list
 * buffer, so its result is only valid until the next call.
 */
namespace PelnoTra {
	using UnityEngine;
	using Database;
	using System.Collections.Generic;
	using System;
	using Common;
	using PelroTo;
	using Network.Messages;

	public static class RoleLoader {
		/// <summary>
		/// Appends the optional suffix to the no-lit base name, e.g. suffix "IosDiffuse" looks up
		/// "Bramero/NoLit/NoLit_IosDiffuse". If that shader cannot be found, it falls back to
		/// Unity's built-in "Diffuse" so a material is still returned.
		/// </summary>
		public static Material LoadMaterial_Normal(Texture mainTexture, string shaderSuffix = null) {
			Material mat = null;
			var shaderName = Shader_MonsterNormal;
			if (!string.IsNullOrEmpty(shaderSuffix)) {
				shaderName = string.Format("{0}_{1}", shaderName, shaderSuffix);
			}

			Shader shader = Shader.Find(shaderName);
			if (shader != null) {
				mat = new Material(shader);
			} else {
				mat = new Material(Shader.Find("Diffuse"));
			}

			mat.mainTexture = mainTexture;
			return mat;
		}
		/// <summary>
		/// Switches every collected renderer to the no-lit shader without changing textures. If
		/// that shader is missing, nothing is changed. Reading Renderer.material gives each
		/// renderer its own material instance, so the shared asset is left as it was.
		/// </summary>
		public static void SetNormalShader(Transform root) {
			var list = GetMainRenderers(root);
			if (null == list)
				return;

			var shader = Shader.Find(Shader_MonsterNormal);
			if (null == shader)
				return;

			for (int i = 0; i < list.Count; i++) {
				var material = list[i].material;
				if (null != material && null != material.shader) {
					material.shader = shader;
				}
			}
		}

		/// <summary>
		/// Moves the suffix after the last '_' onto a new prefix. For example
		/// ("Bramero/VertexLit/Player_IosDiffuse", "X") gives "X_IosDiffuse". A name without '_'
		/// returns the prefix alone.
		/// </summary>
		public static string GetFullShaderName(string shaderName, string prefixName) {
			var idx = shaderName.LastIndexOf("_");
			if (idx != -1) {
				var suffix = shaderName.Substring(idx + 1);
				return string.Format("{0}_{1}", prefixName, suffix);
			}
			return prefixName;
		}
		private const string Shader_Player_XRay = "Bramero/VertexLit/PlayerXRay";
		/// <summary>
		/// Loaded lazily by LoadXRayMaterial and then reused. If the load fails it stays null and
		/// is tried again on the next call.
		/// </summary>
		private static Texture _xray_shpere = null;

		/// <summary>
		/// Shared base for the entity init records. Subclasses supply MakeName and GetResourcePath,
		/// and the static helpers here turn config rows into resource paths under BasePath or VFX/.
		/// </summary>
		public abstract class EntityInfo : PelroTo.EntityInitInfo {
			public const string BasePath = "Prefab/role/";
			/// <summary>
			/// Used as a yaw angle in degrees by GetDirection, not as a quaternion component.
			/// </summary>
			public float m_quatW = 1;

			/// <summary>
			/// Maps the first Animation value of a monster row to the VFX folder used by
			/// GetResourcePathEx. A key that is not listed here makes the indexer throw
			/// KeyNotFoundException.
			/// </summary>
			private static Dictionary<int, string> m_vfxParentPath = new Dictionary<int, string>() {
				{1,		"zhanshi"},
				{2,		"fashi"},
				{3,		"youxia"},
				{22,	"monster"},
				{26,	"other"},
				{20,	"scene"			},
				{25,	"ui"		},
				{27,	"soul"		},
				{28,	"state"		},
				{23,	"weapon"	},
			};

			/// <summary>
			/// Turns the yaw in degrees into a unit vector on the XZ plane. 0 gives (0,0,1) and 90
			/// gives (1,0,0).
			/// </summary>
			public Vector3 GetDirection() {
				float rad = m_quatW * Mathf.Deg2Rad;
				return new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad));
			}

			public static Vector3 GetDirection(float degree) {
				float rad = degree * Mathf.Deg2Rad;
				return new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad));
			}

			/// <summary>
			/// An empty model gives "". Rows whose param is exactly "n" resolve under npc/n_, and
			/// every other value resolves under the monster prefabs.
			/// </summary>
			public static string GetResourcePath(Cfgnpc desc) {
				if (string.IsNullOrEmpty(desc.model)) {
					return "";
				}

				if (desc.param == "n") {
					return StringUtils.CombineString(BasePath, "npc/n_", desc.model);
				} else {
					return StringUtils.CombineString(BasePath, "monster/m_", desc.model);
				}
			}

			/// <summary>
			/// Expects at least one Animation value. Only the first one names the prefab.
			/// </summary>
			public static string GetResourcePath(Cfgmonster desc) {
				return StringUtils.CombineString(BasePath, "monster/m_", desc.Animation[0].ToString());
			}

			/// <summary>
			/// Needs exactly two Animation values, otherwise it returns an empty path. The first
			/// value picks the folder from m_vfxParentPath and also starts the file name, and the
			/// second value ends it.
			/// </summary>
			public static string GetResourcePathEx(Cfgmonster desc) {
				if (desc.Animation.Length != 2) {
					return string.Empty;
				}
				return StringUtils.CombineString("VFX/", m_vfxParentPath[desc.Animation[0]], "/vfx_",desc.Animation[0].ToString(),"_", desc.Animation[1].ToString());
			}

			public static string GetResourcePath(Cfgpet desc) {
				return StringUtils.CombineString(BasePath, "monster/m_", desc.PetModelID.ToString());
			}
			
			public static string GetResourcePath(Cfgobject dest) {
				return StringUtils.CombineString("Prefab/object/", dest.animation);
			}

			public static string GetMountResourcePath(int modelID) {
				return StringUtils.CombineString(BasePath, "monster/m_", modelID.ToString());
			}

			/// <summary>
			/// A zero wing or race means there is no wing, so the path is empty.
			/// </summary>
			public static string GetWingResourcePath(int wingID, int race) {
				if (wingID == 0 || race == 0)
					return string.Empty;
				return StringUtils.CombineString(BasePath, "wing/wing_", race.ToString(), "_", wingID.ToString());
			}
		}

		public class NpcInitInfo : EntityInfo {
			public string m_name = string.Empty;
			public string m_title = string.Empty;

			public NpcInitInfo() {
			}

			/// <summary>
			/// The message's m_y becomes m_z, because the ground plane here is XZ.
			/// </summary>
			public NpcInitInfo(LookInfoNpc baseInfo) {
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_code = baseInfo.m_code;
				m_id = baseInfo.m_id;
				m_quatW = baseInfo.m_rotW;
				m_name = baseInfo.m_name;
				m_title = baseInfo.m_title;
			}

			/// <summary>
			/// Falls back to "[id]_code" when no config row exists, so the name is still unique per
			/// entity code.
			/// </summary>
			public override string MakeName() {
				Cfgnpc desc = Cfgnpc.Get((int)m_id);
				if (desc != null) {
					return string.Format("{0}_{1}", desc.name, m_code);
				} else {
					return string.Format("[{0}]_{1}", m_id, m_code);
				}
			}
			public override string GetResourcePath() {
				return GetResourcePath((int)m_id);
			}

			/// <summary>
			/// An unknown id gives an empty path instead of throwing.
			/// </summary>
			public static string GetResourcePath(int id) {
				Cfgnpc desc = Cfgnpc.Get(id);
				if (desc != null) {
					return EntityInfo.GetResourcePath(desc);
				} else {
					return string.Empty;
				}
			}
		}

		public class MonsterInitInfo : EntityInfo {
			public float m_targetx;
			public float m_targetz;
			public float m_speed;
			public byte m_moveStatus;
			public byte m_hpPer;
			public byte m_type;
			public int m_camp;
			public float m_attackSpeed;
			public ulong m_groupId;
			public int m_planeId;
			public BuffBaseInfo_List m_buffs;
			public int m_level;
			public string m_name = string.Empty;
			public ulong m_guildId;
			public MonsterInitInfo() {

			}

			public MonsterInitInfo(LookInfoMonster baseInfo) {
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_targetx = baseInfo.m_targetX;
				m_targetz = baseInfo.m_targetY;
				m_code = baseInfo.m_code;
				m_id = baseInfo.m_id;
				m_speed = baseInfo.m_move_speed;
				m_moveStatus = baseInfo.m_moveStatus;
				m_hpPer = baseInfo.m_hp_per;
				m_type = baseInfo.m_type;
				m_quatW = baseInfo.m_rotW;
				m_camp = baseInfo.m_camp;
				m_attackSpeed = baseInfo.m_attack_speed;
				m_groupId = baseInfo.m_groupID;
				// Keeps only the low 16 bits of the group id. For example, a group id of
				// 0x00030005 gives plane 5.
				m_planeId = (int)(baseInfo.m_groupID & 0xffff);
				m_buffs = baseInfo.m_buffs;
				m_name = baseInfo.m_name;
				m_level= baseInfo.m_level;
				m_guildId = baseInfo.m_guildID;
			}

			public override string MakeName() {
				Cfgmonster desc = Cfgmonster.GetFromDict((int)m_id);
				if (desc != null) {
					return string.Format("{0}_{1}", desc.ShowName, m_code);
				} else {
					return string.Format("[{0}]_{1}", m_id, m_code);
				}
			}

			public override string GetResourcePath() {
				return GetResourcePath((int)m_id);
			}

			public static string GetResourcePath(int id) {
				Cfgmonster desc = Cfgmonster.GetFromDict(id);
				if (desc != null) {
					return EntityInfo.GetResourcePath(desc);
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Built from the same monster message as MonsterInitInfo, but it resolves to the VFX path
		/// through GetResourcePathEx rather than a monster prefab.
		/// </summary>
		public class CarrierInitInfo : EntityInfo {
			public float m_targetx;
			public float m_targetz;
			public float m_speed;
			public byte m_moveStatus;
			public byte m_hpPer;
			public byte m_type;
			public ulong m_usercode; //主控玩家的usercode,没有主控为0
			public int m_camp;
			public CarrierInitInfo() {

			}

			public CarrierInitInfo(LookInfoMonster baseInfo) {
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_targetx = baseInfo.m_targetX;
				m_targetz = baseInfo.m_targetY;
				m_code = baseInfo.m_code;
				m_id = baseInfo.m_id;
				m_speed = baseInfo.m_move_speed;
				m_moveStatus = baseInfo.m_moveStatus;
				m_hpPer = baseInfo.m_hp_per;
				m_type = baseInfo.m_type;
				m_usercode = baseInfo.m_usercode;
				m_quatW = baseInfo.m_rotW;
				m_camp = baseInfo.m_camp;
			}

			public override string MakeName() {
				Cfgmonster desc = Cfgmonster.GetFromDict((int)m_id);
				if (desc != null) {
					return string.Format("{0}_{1}", desc.ShowName, m_code);
				} else {
					return string.Format("[{0}]_{1}", m_id, m_code);
				}
			}

			public override string GetResourcePath() {
				return GetResourcePath((int)m_id);
			}

			/// <summary>
			/// Gives an empty path when the id has no row or the row does not have exactly two
			/// Animation values.
			/// </summary>
			public static string GetResourcePath(int id) {
				Cfgmonster desc = Cfgmonster.GetFromDict(id);
				if (desc != null) {
					return EntityInfo.GetResourcePathEx(desc);
				} else {
					return string.Empty;
				}
			}
		}

		public class PetInitInfo : EntityInfo {
			public float m_targetx;
			public float m_targetz;
			public float m_speed;
			public byte m_hpPer;
			public ulong m_host;
			public List<SkillInfo> m_skills;
			public BuffBaseInfo_List m_buffs;
			public int m_camp;
			public int m_pkMode;
			public bool m_isMountInit;
			public bool m_isSleep;
			public int m_rebornLv;
			public int m_Level;
			public string m_name = string.Empty;

			public PetInitInfo() {

			}

			public PetInitInfo(LookInfoPet baseInfo) {
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_targetx = baseInfo.m_targetX;
				m_targetz = baseInfo.m_targetY;
				m_code = baseInfo.m_code;
				m_id = baseInfo.m_id;
				m_speed = baseInfo.m_move_speed;
				m_hpPer = baseInfo.m_hp_per;
				m_host = baseInfo.m_playerCode;
				m_camp = baseInfo.m_camp;
				// Starts as an empty list, since the message supplies no skills.
				m_skills = new List<SkillInfo>();
				m_buffs = baseInfo.m_buffs;
				m_pkMode = baseInfo.m_pkMode;
				m_name = baseInfo.m_name;
				m_rebornLv = baseInfo.m_rawLvl;
				m_Level = baseInfo.m_level;

				// Only these two status values are mapped to flags. Every other status leaves both
				// flags false.
				if (baseInfo.m_status == 7) {
					m_isMountInit = true;
				}
				if (baseInfo.m_status == 4) {
					m_isSleep = true;
				}
			}

			private enum PetState {
				None, Stand, Move,
				WillDie, Dead, Pick,
				ChangeMap, Stealth,
				Max
			}

			public override string MakeName() {
				Cfgpet desc = Cfgpet.Get((int)m_id);
				if (desc != null) {
					return string.Format("{0}_{1}", desc.PetName, m_code);
				} else {
					return string.Format("[{0}]_{1}", m_id, m_code);
				}
			}

			/// <summary>
			/// Same lookup as the static overload, using this pet's own id.
			/// </summary>
			public override string GetResourcePath() {
				var desc = Cfgpet.Get((int)m_id);
				if (desc != null) {
					return EntityInfo.GetResourcePath(desc);
				} else {
					return string.Empty;
				}
			}
			public static string GetResourcePath(int id) {
				var desc = Cfgpet.Get(id);
				if (desc != null) {
					return EntityInfo.GetResourcePath(desc);
				}
				return string.Empty;
			}
		}

		public class PlayerInitInfo : EntityInfo {
			public string m_name = string.Empty;
			public uint m_career;
			public sbyte m_race;
			public sbyte m_sex;
			public float m_speed;
			public byte m_hpPer;
			public short m_level;
			public int m_mountID;
			public int m_mountModelID;
			public byte m_pkMode;
			public int m_camp;
			public int m_head = 1;
			public int m_crossFlag;
			public string m_serverName = string.Empty;
			public ulong m_otherCode;
			public string m_myServerName = string.Empty;
			public ulong m_roleID;
			public List<ulong> m_pet_list;
			public List<visibleEquip> m_visible_equips;
			public BuffBaseInfo_List m_buffs;
			public List<UnityEngine.Vector2> m_pathList;
			public List<refineLevel> m_refine_levels;

			public PlayerInitInfo() {
			}

			/// <summary>
			/// Builds a visible player from a network look message. It also derives the mount model
			/// and a movement path when one is given.
			/// </summary>
			public PlayerInitInfo(GS2U_LookInfoPlayer baseInfo) {
				m_level = baseInfo.m_level;
				m_code = baseInfo.m_code;
				m_roleID = baseInfo.m_roleID;
				m_name = baseInfo.m_name;
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_speed = baseInfo.m_move_speed;
				m_hpPer = baseInfo.m_hp_per;
				m_career = baseInfo.m_career;
				m_race = baseInfo.m_race;
				m_sex = baseInfo.m_sex;
				m_pet_list = baseInfo.m_pet_list;
				m_visible_equips = baseInfo.m_visible_equips;
				m_pkMode = baseInfo.m_pkMode;
				m_camp = baseInfo.m_camp;
				m_head = baseInfo.m_head;
				m_mountID = baseInfo.m_petID;
				// m_mountModelID stays 0 when there is no mount or the mount id has no pet row.
				if (m_mountID != 0) {
					Cfgpet mountDesc = Cfgpet.Get(m_mountID);
					if (mountDesc != null) {
						m_mountModelID = mountDesc.MountModelID;
					}
				}
				m_serverName = baseInfo.m_servername;
				m_otherCode = baseInfo.m_otherCode;
				m_myServerName = baseInfo.m_myServerName;
				m_crossFlag = baseInfo.m_isInCross ? 1 : 0;
				m_buffs = baseInfo.m_buffs;
				m_refine_levels = baseInfo.m_refine_levels;

				// m_pathList stays null when the message has no pending moves.
				if (null != baseInfo.m_move_list && baseInfo.m_move_list.Count > 0) {
					// Capacity is one more than the waypoint count because the current position is
					// stored first. For example, 2 waypoints give a 3-point path: (m_x, m_z)
					// followed by each waypoint.
					m_pathList = Path2dPool.sharedInstance.Allocate(baseInfo.m_move_list.Count + 1);

					// v is a struct, so each Add stores a copy. That is why one variable can be
					// reused for every point.
					UnityEngine.Vector2 v = new UnityEngine.Vector2(m_x, m_z);
					m_pathList.Add(v);
					for (int i = 0; i < baseInfo.m_move_list.Count; ++i) {
						v.x = baseInfo.m_move_list[i].m_x;
						v.y = baseInfo.m_move_list[i].m_y;
						m_pathList.Add(v);
					}
				}
			}

			/// <summary>
			/// Builds a player from the role base info. That message carries no move speed, so
			/// speed starts at 0 and no path is built.
			/// </summary>
			public PlayerInitInfo(RoleBaseInfo baseInfo) {
				m_level = baseInfo.m_level;
				m_code = baseInfo.m_code;
				m_roleID = baseInfo.m_roleID;
				m_name = baseInfo.m_name;
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_career = baseInfo.m_career;
				m_speed = 0;
				m_hpPer = baseInfo.m_hp_per;
				m_visible_equips = baseInfo.m_visible_equips;
				m_mountID = baseInfo.m_mountID;
				m_pkMode = baseInfo.m_pkMode;
				m_camp = baseInfo.m_camp;
				m_head = (int)baseInfo.m_head;
				m_hpPer = baseInfo.m_hp_per;
				m_visible_equips = baseInfo.m_visible_equips;
				m_pkMode = baseInfo.m_pkMode;
				m_career = baseInfo.m_career;
				m_race = baseInfo.m_race;
				m_sex = baseInfo.m_sex;
				m_serverName = baseInfo.m_servername;
				m_myServerName = baseInfo.m_myServerName;
				m_crossFlag = baseInfo.m_isInCross ? 1 : 0;
				if (baseInfo.m_mountID != 0) {
					Cfgpet mountDesc = Cfgpet.Get(baseInfo.m_mountID);
					if (mountDesc != null) {
						m_mountModelID = mountDesc.MountModelID;
					}
				}
			}

			/// <summary>
			/// A null name becomes "", so the result is "_code".
			/// </summary>
			public override string MakeName() {
				return string.Format("{0}_{1}", m_name ?? string.Empty, m_code);
			}
			/// <summary>
			/// Players do not load a single prefab from this path; callers get an empty string.
			/// </summary>
			public override string GetResourcePath() {
				return string.Empty;
			}
		}

		public class LocalPlayerInitInfo : PlayerInitInfo {
			public sbyte m_vip;
			public uint m_exp;
			public uint m_maxExp;
			public uint m_unionContrib;
			public uint m_sbpPower;
			public uint m_hp;
			public uint m_mp;
			public uint m_sp;
			public uint m_max_sp;
			public uint m_max_courage;
			public List<MoneyInit> m_moneys;

			public LocalPlayerInitInfo() {
			}

			/// <summary>
			/// The base constructor fills the shared player fields first. Only the local-player
			/// extras are set here, and union contribution starts at 0.
			/// </summary>
			public LocalPlayerInitInfo(RoleBaseInfo baseInfo) : base(baseInfo) {
				m_vip = baseInfo.m_vip;
				m_exp = baseInfo.m_exp;
				m_maxExp = baseInfo.m_maxExp;
				m_unionContrib = 0;
				m_hp = baseInfo.m_cur_hp;
				m_mp = baseInfo.m_mp;
				m_moneys = baseInfo.m_moneys;
				m_max_courage = baseInfo.m_maxCourage;
			}

			public override string GetResourcePath() {
				return string.Empty;
			}
		}

		public class MissObjInfo : EntityInfo {
			public uint m_targetType;

			public override string MakeName() {
				Cfgobject desc = Cfgobject.Get((int)m_id);
				if (desc != null) {
					return string.Format("{0}_{1}", desc.name, m_code);
				} else {
					return string.Format("[{0}]_{1}", m_id, m_code);
				}
			}

			public override string GetResourcePath() {
				Cfgobject desc = Cfgobject.Get((int)m_id);
				if (desc != null) {
					return "Prefab/object/" + desc.animation;
				} else {
					return string.Empty;
				}
			}

			/// <summary>
			/// Index 0 or 1 selects the first animation prefab, and any other index selects
			/// animation2.
			/// </summary>
			public static string GetResourcePath(int id, int index = 0) {
				Cfgobject desc = Cfgobject.Get(id);
				if (desc != null) {
					if (index==0 || index==1)	return "Prefab/object/" + desc.animation;
					else						return "Prefab/object/" + desc.animation2;
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Mission objects built from this message use target type 13.
		/// </summary>
		public class CollectionInfo : MissObjInfo {
			public CollectionInfo(MissionObjectInfo baseInfo) {
				m_code = baseInfo.m_code;
				m_id = baseInfo.m_id;
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_quatW = baseInfo.m_rotW;
				m_targetType = 13;
			}
		}

		/// <summary>
		/// Objects built from a task use-item use target type 15.
		/// </summary>
		public class UseableObjInfo : MissObjInfo {

			public UseableObjInfo(TaskUseItem baseInfo) {
				m_code = baseInfo.m_code;
				m_id = baseInfo.m_id;
				m_x = baseInfo.m_x;
				m_z = baseInfo.m_y;
				m_quatW = baseInfo.m_rotW;
				m_targetType = 15;
			}
		}

		private const string Shader_Player = "Bramero/VertexLit/Player";
		public const string Shader_MonsterNormal = "Bramero/NoLit/NoLit";

		/// <summary>
		/// One shared buffer reused by GetRendererInChildren. Each call clears it, so a list
		/// returned earlier is overwritten by the next call.
		/// </summary>
		private static List<Renderer> _list = new List<Renderer>();
		/// <summary>
		/// Switches each collected renderer to the PlayerXRay variant that matches its current
		/// suffix and binds the sphere texture to _XrayTex. Nothing changes if root is null or the
		/// texture cannot be loaded. Renderers whose x-ray variant shader cannot be found keep
		/// their shader.
		/// </summary>
		public static void LoadXRayMaterial(Transform root) {
			if (null == root)
				return;

			if (null == _xray_shpere) {
				_xray_shpere = Resources.Load("Default/Texture/xray_shpere") as Texture;
			}

			Texture xrayShpere = _xray_shpere;
			if (null != xrayShpere) {
				var list = GetMainRenderers(root);
				for (int i = 0; i < list.Count; i++) {
					var material = list[i].material;
					if (null != material && null != material.shader) {
						// Only the part after the last '_' is carried over as the suffix, for
						// example "Bramero/VertexLit/Player_IosDiffuse" becomes
						// "Bramero/VertexLit/PlayerXRay_IosDiffuse". A name without '_' gets the base
						// x-ray shader.
						var subName = material.shader.name.Split('_');
						var shaderName = Shader_Player_XRay;
						if (subName.Length > 1) {
							shaderName = string.Format("{0}_{1}", Shader_Player_XRay, subName[subName.Length - 1]);
						}

						Shader shader = Shader.Find(shaderName);
						if (shader != null) {
							material.shader = shader;
							material.SetTexture("_XrayTex", xrayShpere);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reverses LoadXRayMaterial by mapping each renderer back to the Player shader with the
		/// same suffix. For example, "Bramero/VertexLit/PlayerXRay_IosDiffuse" becomes
		/// "Bramero/VertexLit/Player_IosDiffuse". If the target shader cannot be found, the
		/// renderer is left unchanged.
		/// </summary>
		public static void LoadNormalMaterial(Transform root) {
			if (null == root)
				return;

			var list = GetMainRenderers(root);
			for (int i = 0; i < list.Count; i++) {
				var material = list[i].material;
				if (null != material && null != material.shader) {
					var subName = material.shader.name.Split('_');

					var shaderName = Shader_Player;
					if (subName.Length > 1) {
						shaderName = string.Format("{0}_{1}", Shader_Player, subName[subName.Length - 1]);
					}

					Shader shader = Shader.Find(shaderName);
					if (null != shader) {
						material.shader = shader;
					}
				}
			}
		}

		/// <summary>
		/// 根据原来材质球获得后缀
		/// 如：Bramero/VertexLit/Player_IosDiffuse，返回IosDiffuse
		/// 如果不存在返回空字符串
		/// </summary>
		public static string GetSuffixByOriginMaterial(Material mat) {
			// A null material or a missing shader also gives "".
			var suffix = "";
			if (null != mat && null != mat.shader) {
				var shaderName = mat.shader.name;
				var idx = shaderName.LastIndexOf("_");
				if (idx != -1) {
					suffix = shaderName.Substring(idx + 1);
				}
			}
			return suffix;
		}

		/// <summary>
		/// Walks the hierarchy depth-first and adds a node's renderer before its children's. A
		/// filter returning true excludes that renderer, and a null filter keeps every renderer.
		/// </summary>
		private static void _GetRendererInChildren(Transform go, ref List<Renderer> container, Func<Renderer,bool> filter) {
			Renderer mf = go.GetComponent<Renderer>();
			if (mf != null) {
				if (filter==null || !filter(mf)) {
					container.Add(mf);
				}
			}

			for (int i = 0; i < go.childCount; ++i) {
				_GetRendererInChildren(go.GetChild(i), ref container, filter);
			}
		}

		/// <summary>
		/// Returns the shared _list, not a new list. Copy it before calling this again.
		/// </summary>
		private static List<Renderer> GetRendererInChildren(GameObject go, Func<Renderer,bool> filter =null) {
			_list.Clear();
			_GetRendererInChildren(go.transform, ref _list, filter);
			return _list;
		}

		/// <summary>
		/// Never returns null: a null root gives a new empty list. Models with a ModelInfoCache use
		/// its precomputed renderers, and all other models are searched by type and name.
		/// </summary>
		public static List<Renderer> GetMainRenderers(Transform root) {
			if (null == root)
				return new List<Renderer>();

			ModelInfoCache cachedModelInfo = root.GetComponent<ModelInfoCache>();
			if (null != cachedModelInfo) {
				var result = new List<Renderer>();
				// Each call copies into a new list, so callers can change the result without
				// touching the cache.
				foreach (var item in cachedModelInfo.m_mainRenderers) {
					result.Add(item);
				}
				// Goes only one level down: each direct child of a slot that has its own
				// ModelInfoCache adds its main renderers. Deeper descendants are not walked.
				if (null != cachedModelInfo.m_subSlots) {
					for (int i = 0; i < cachedModelInfo.m_subSlots.Length; ++i) {
						var slot = cachedModelInfo.m_subSlots[i];
						for (int c = 0; c < slot.childCount; ++c) {
							var sub = slot.GetChild(c).GetComponent<ModelInfoCache>();
							if (null != sub) {
								foreach (var item in sub.m_mainRenderers) {
									result.Add(item);
								}
							}
						}
					}
				}
				return result;
			} else {
				var list = new List<Renderer>();
				var classTypeMeshRenderer = typeof(MeshRenderer);
				var classTypeSkinnedMeshRenderer = typeof(SkinnedMeshRenderer);
				// The filter returns true for renderers to drop, so only mesh and skinned-mesh
				// renderers reach ary. Because ary is the shared _list, it is read completely here
				// before anything else can refill it.
				var ary = GetRendererInChildren(root.gameObject, renderer => (renderer is MeshRenderer || renderer is SkinnedMeshRenderer) == false);
				if (null != ary) {
					for (int i = 0; i < ary.Count; ++i) {
						var renderer = ary[i];
						var rendererClassType = renderer.GetType();
						// Compares exact types, so subclasses of the two renderer types are also
						// skipped.
						if (rendererClassType == classTypeMeshRenderer || rendererClassType == classTypeSkinnedMeshRenderer) {
							// 这里根据名称过滤出需要的模型射线检测的对象
							string fileName = renderer.gameObject.name;
							// The checks match substrings anywhere in the object name, not just
							// prefixes. For example, "boss_arm" contains "s_" and is excluded
							// along with effect meshes.
							if (-1 == fileName.IndexOf("xftmesh")
							   && -1 == fileName.IndexOf("ef_")
							   && -1 == fileName.IndexOf("[vfx]_")
							   && -1 == fileName.IndexOf("s_")
							   && -1 == fileName.IndexOf("buff_", StringComparison.Ordinal)
							   ) {
								list.Add(ary[i]);
							}
						}
					}
				}
				return list;
			}
		}
	}
}
