/*
 * A treasure map panel. SetInfo reads the target map id and the x and y coordinates from the
 * treasure item's config. OnStart fills the labels, loads the map texture asynchronously, and
 * places a marker by converting the treasure's world position to map coordinates. The loaded
 * texture is scaled to fit a fixed frame, and its final size is stored on WorldMap. The Go button
 * teleports the player to the spot when the map's scene asset is present. OnStart depends on
 * SetInfo having run first, because it reads the stored item and map id.
 */
using Common;
using Common.CommonHelper;
using Database;
using UnityEngine;

namespace Treasure
{
	public class TreasurePanel : UIScene
	{
		private UnityEngine.GameObject m_mapSlot;
		/// <summary>
		/// Largest size the map texture is shown at. AddBorderWidth adds borderMargin once to each
		/// frame dimension.
		/// </summary>
		private const int borderWidth = 566;
		private const int borderHeight = 503;
		private const int borderMargin = 20;
		/// <summary>
		/// Static, filled by GetConfigMapSize in DrawTreasurePos and then copied onto WorldMap.
		/// </summary>
		public static float map_x_size;
		public static float map_z_size;
		
		private Vector3 camera_domain_center = Vector3.zero;

		private float camera_domain_curYaw;
		private GameObject m_treasure;
		private UISprite m_mapBorder;
		private Goods.GoodsInfoBase m_treasureInfo;
		private int m_mapId;
		private int m_posX;
		private int m_posY;
		private Vector3 m_treasurePos;


		protected override void OnUIResLoaded()
		{
			var centerAnchor = rootTransform.FindChild("CenterAnchor");
			var button_Offset = centerAnchor.FindChild("Button_Offset");
			UIEventListener.Get(button_Offset.FindChild("Go_Btn").gameObject).onClick += MoveToTreasure;

			UIEventListener.Get(button_Offset.FindChild("Close_Btn").gameObject).onClick += _go =>
			{
				UIManager.Instance.CloseScene(this);
			};

			var map_Offset = centerAnchor.FindChild("Maps_Offset");
			m_mapSlot = map_Offset.FindChild("CurrentMap").gameObject;
			m_mapBorder = map_Offset.FindChild("MapFrame").GetComponent<UISprite>();
			m_treasure = m_mapSlot.transform.FindChild("CurrentMap_Mod/Treasure").gameObject;
		}

		protected override void OnStart()
		{
			SetTreasureInfo();
			DrawCurrentMap();
			DrawTreasurePos();
		}


		private void SetTreasureInfo()
		{
			var text_Offset = rootTransform.FindChild("CenterAnchor/Text_Offset");
			UILabel quality = text_Offset.FindChild("Quality").GetComponent<UILabel>();
			UILabel level = text_Offset.FindChild("Level").GetComponent<UILabel>();
			UILabel location = text_Offset.FindChild("Location").GetComponent<UILabel>();

			var item = Cfgitem.GetFromDict((int) m_treasureInfo.m_id);
			if (item != null)
			{
				// Shows the first two characters of the item name, so the name must have at least
				// two characters or Substring throws.
				quality.text = item.name.Substring(0, 2);
				level.text = item.level.ToString();

				var cfgmapsetting = Cfgmapsetting.Get(m_mapId);
				if (cfgmapsetting != null)
					location.text = cfgmapsetting.show_name;
			}
		}


		public void MoveToTreasure(GameObject go)
		{
			var cfg = Cfgmapsetting.Get(m_mapId);
			if (cfg == null)
				return;

			// With the map's scene at hand, the player flies to the treasure's spot and the map closes.
			if (ResourcePatch.CheckSceneAssetFile(cfg.id, cfg.GetLevelName()))
			{
				PelnoTra.Scene.Transfer2Pos((uint)m_mapId, m_posX, m_posY);
				UIManager.Instance.CloseScene(this);
			}
		}

		public void SetInfo(Goods.GoodsInfoBase info)
		{
			m_treasureInfo = info;
			var item = Cfgitem.GetFromDict((int) m_treasureInfo.m_id);
			if (item != null)
			{
				// The item's use parameters hold the map id, x and y. The map's y is used as the
				// world z, giving the position (x, 0, y).
				m_mapId = item.useParam1;
				m_posX = item.useParam2;
				m_posY = (int) item.useParam3;
				m_treasurePos = new Vector3(m_posX, 0, m_posY);
			}
		}

		private void DrawTreasurePos()
		{
			var mapset = Cfgmapsetting.Get(m_mapId);

			int settingX;
			int settingY = 0;
			float mapScale = 0f;
			// The yaw is reset and the sizes are copied to WorldMap only when the map's size
			// config is found.
			bool configMapSize = WorldMap.GetConfigMapSize(WorldMap.GetMapResName(m_mapId), out map_x_size, out map_z_size,
				out camera_domain_center, out settingX, out settingY, out mapScale);
			if (configMapSize)
			{
				camera_domain_curYaw = 0;
				WorldMap.map_x_size = map_x_size;
				WorldMap.map_z_size = map_z_size;
			}

			var vector = WorldMap.WorldPosToMapPos(camera_domain_curYaw, camera_domain_center, m_treasurePos);
			
			m_treasure.transform.localPosition = vector;
		}

		private void DrawCurrentMap()
		{
			if (m_mapSlot != null)
				UIHelps.DrawTexture_Async(m_mapSlot, "Textures/map/" + WorldMap.GetMapResName(m_mapId), 1, (_texture) =>
				{
					this.ResetMap(_texture as UITexture);
				});
		}


		private int AddBorderWidth(int size)
		{
			return size + borderMargin;
		}

		private void ResetByWidth(UITexture map)
		{
			// The multiplication is done before the integer division, so rounding happens once. An
			// 800x600 map becomes 566x424 (339600 / 800 = 424.5, truncated), with a 586x444 frame.
			map.height = map.height*borderWidth/map.width;
			map.width = borderWidth;
			m_mapBorder.width = AddBorderWidth(map.width);
			m_mapBorder.height = AddBorderWidth(map.height);
		}

		private void ResetByHeight(UITexture map)
		{
			// A 400x1006 map becomes 200x503, with a 220x523 frame.
			map.width = borderHeight * map.width / map.height;
			map.height = borderHeight;
			m_mapBorder.width = AddBorderWidth(map.width);
			m_mapBorder.height = AddBorderWidth(map.height);
		}

		/// <summary>
		/// A map that fits inside the frame keeps its size. One that is too big on one side is
		/// scaled by that side. One that is too big on both sides is scaled by the side with the
		/// larger overflow ratio. A 1000x800 map gives 1.767 against 1.590, so it is scaled by
		/// width to 566x452.
		/// </summary>
		private void ResetMap(UITexture map)
		{
			if (map.width <= borderWidth && map.height <= borderHeight)
			{
				m_mapBorder.width = AddBorderWidth(map.width);
				m_mapBorder.height = AddBorderWidth(map.height);
			} else if (map.width > borderWidth && map.height <= borderHeight)
			{
				ResetByWidth(map);
			}
			else if (map.width <= borderWidth && map.height > borderHeight)
			{
				ResetByHeight(map);
			}
			else if(map.width > borderWidth && map.height > borderHeight)
			{
				if (map.width/(float)borderWidth >= map.height/(float)borderHeight)
				{
					ResetByWidth(map);
				}
				else
				{
					ResetByHeight(map);
				}
			}
			WorldMap.curMap_x_size = map.width;
			WorldMap.curMap_y_size = map.height;
		}
	}
}
