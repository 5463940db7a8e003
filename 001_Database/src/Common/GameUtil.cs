using System.Collections.Generic;
using UnityEngine;
using PelnoTra;
using PelroTo;

namespace Common
{
	/// <summary>
	/// Helpers shared by the panels and the world: child lookups, colours for NGUI text, and
	/// positions that mark "none" (far outside any map or screen).
	/// </summary>
	public static class GameUtil
	{
		public static readonly Vector2 Impossible_2DPosition = new Vector2(-99999f, -99999f);
		public static readonly Vector3 Impossible_3DPosition = new Vector3(-99999f, -99999f, -99999f);
		/// <summary>
		/// A rectangle (left, bottom, right, top) far outside the screen.
		/// </summary>
		public static readonly Vector4 Impossible_Position_UIDimensions = new Vector4(-99999f, -99999f, -99998f, -99998f);

		/// <summary>
		/// The component T of the object at path under parent, or null when either is missing.
		/// </summary>
		public static T GetComponent<T>(Transform parent, string path) where T : Component
		{
			if (parent == null)
			{
				return null;
			}
			Transform child = parent.Find(path);
			return child != null ? child.GetComponent<T>() : null;
		}

		public static T GetComponent<T>(GameObject parent, string path) where T : Component
		{
			return parent != null ? GetComponent<T>(parent.transform, path) : null;
		}

		/// <summary>
		/// "RRGGBB" or "RRGGBBAA" (a leading '#' allowed) as a colour; the alpha is read only
		/// when hasAlpha is set, else it is 1. Unreadable text gives white.
		/// </summary>
		public static Color HexToColor(string hex, bool hasAlpha = true)
		{
			if (string.IsNullOrEmpty(hex))
			{
				return Color.white;
			}
			if (hex[0] == '#')
			{
				hex = hex.Substring(1);
			}
			uint value;
			if (hex.Length < 6 || !uint.TryParse(hex.Substring(0, hex.Length >= 8 ? 8 : 6), System.Globalization.NumberStyles.HexNumber, null, out value))
			{
				return Color.white;
			}
			if (hex.Length < 8)
			{
				value = (value << 8) | 0xFF;
			}
			float a = hasAlpha ? (value & 0xFF) / 255f : 1f;
			return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, a);
		}

		/// <summary>
		/// str in the colour given as hex, in NGUI's markup: "[a6ff7aff]text[-]".
		/// </summary>
		public static string ColourStringForNGUI(string color, string str)
		{
			return "[" + color + "]" + str + "[-]";
		}

		public static string StringFormat(string format, params object[] args)
		{
			return string.Format(format, args);
		}

		#region world lookups (the active scene; null or empty while there is none)
		public static LocalPlayer GetLocalPlayer()
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.GetLocalPlayer() : null;
		}

		public static Entity GetEntityFromCode(ulong code)
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.FindEntity(code) : null;
		}

		public static T GetEntityFromWorldState<T>(ulong code) where T : Entity
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.Find<T>(code) : null;
		}

		public static List<T> GetEntitiesFromWorldState<T>() where T : Entity
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? scene.FindAll<T>() : new List<T>();
		}

		/// <summary>
		/// The npcs of the scene with this table id.
		/// </summary>
		public static List<Npc> GetNPCsFromWorldState(int npcId)
		{
			List<Npc> result = new List<Npc>();
			foreach (Npc npc in GetEntitiesFromWorldState<Npc>())
			{
				if (npc != null && npc.id == npcId)
				{
					result.Add(npc);
				}
			}
			return result;
		}

		public static Database.Cfgmapsetting GetCurrentMapSetting()
		{
			Scene scene = WorldState.activeScene;
			return scene != null ? Database.Cfgmapsetting.Get(scene.mapId) : null;
		}

		/// <summary>
		/// World position of the body slot of the character's model; false while it has none.
		/// </summary>
		public static bool GetModelBodyPos(Character character, ref Vector3 pos)
		{
			if (character == null || character.skin == null)
			{
				return false;
			}
			Transform slot = character.skin.GetSlot(SkinComponentsType.Body, SlotTool.Slot.Body);
			if (slot == null)
			{
				return false;
			}
			pos = slot.position;
			return true;
		}

		public static void MountDown()
		{
			LocalPlayer player = GetLocalPlayer();
			if (player != null)
			{
				player.RequestMountDown();
			}
		}

		/// <summary>
		/// Turns the local player's hang-up (auto combat) on or off from where it stands; it is only
		/// turned on while the hang-up menu is open. Nothing happens without a living local player.
		/// </summary>
		public static void SwitchToAutoAttack(bool autoAttack)
		{
			LocalPlayer player = GetLocalPlayer();
			if (player == null || player.IsDead())
			{
				return;
			}
			PlayerController controller = player.actionCmdController as PlayerController;
			if (controller == null || controller.blackboard == null)
			{
				return;
			}
			controller.StopAction();
			controller.Clear();
			controller.blackboard.lockedPostion = player.position;
			if (!autoAttack)
			{
				controller.blackboard.Erase_AutoAttack();
			}
			else if (MainMenuPanel.IsMenuActive(TMenuType.HangUp))
			{
				controller.blackboard.Write_AutoAttack();
			}
		}

		public static bool GetAutoAttackState()
		{
			LocalPlayer player = GetLocalPlayer();
			PlayerController controller = player != null ? player.actionCmdController as PlayerController : null;
			return controller != null && controller.blackboard != null && controller.blackboard.autoAttack;
		}
		#endregion

		#region screen and texts
		/// <summary>
		/// The screen's size in UI units (what a full-screen widget needs).
		/// </summary>
		public static int GetUIScreenWidth()
		{
			return (int)CommonHelper.UIHelps.AutoScaleSuitScreen().x;
		}

		public static int GetUIScreenHeight()
		{
			return (int)CommonHelper.UIHelps.AutoScaleSuitScreen().y;
		}

		public static string GetText(Locale.TextDef key)
		{
			return Locale.TextManager.GetText_S(key);
		}
		#endregion
	}
}
