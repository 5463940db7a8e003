/*
 * Holds per-map size and camera-position data, loaded from an XML file under the asset root.
 * Initialize calls InitInfoReader, which clears the cache, parses the XML if the file exists, and
 * turns each child element of the root into a MapInfoPassData keyed by the element's tag.
 * ReadMapData then copies one cached entry into the public fields size_x, size_z,
 * camera_position_x, camera_position_z and worldMap_scale, so those fields reflect the last map
 * that was read successfully. Alongside this, ReadJsonFile and ParseFloatNodeValue let
 * GetMiniMapDataFromPassData read the same four values directly from a JSON file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Mono.Xml;
using SimpleJSON;
using UnityEngine;
using Common;

public class WorldMapInfoReader : Singleton<WorldMapInfoReader>
{
	/// <summary>
	/// Attribute names matching the keys the readers look up; the readers themselves use literals
	/// with the same text.
	/// </summary>
	public const string attrSizeXName = "size_x";

	public const string attrSizeZName = "size_z";

	public const string attrCameraXName = "camera_position_x";

	public const string attrCameraZName = "camera_position_z";

	public const string attrWorldMapScaleName = "WorldMapScale";

	public readonly string attrWorldMapTempDataName = "TempData";

	public static readonly string msr_miniMapInWorldMapInfo = "MiniMapInWorldMapInfo.json";

	public static readonly string msr_miniMapInWorldMapInfo_XML = "MiniMapInWorldMapInfo.xml";

	public static readonly string msr_miniMapInWorldMapInfo_XMLRoot = "MiniMapInWorldMapInfo";

	public float size_x;

	public float size_z;

	public float camera_position_x;

	public float camera_position_z;

	/// <summary>
	/// Defaults to 1 and is overwritten by ReadMapData; entries for maps other than the world map
	/// always carry a scale of 1.
	/// </summary>
	public float worldMap_scale = 1f;

	private Dictionary<string, MapInfoPassData> m_mapInfo_PassData = new Dictionary<string, MapInfoPassData>();

	/// <summary>
	/// Root of the last parsed XML, exposed by getDom. It becomes an empty root element when
	/// parsing yields nothing and no earlier root is held.
	/// </summary>
	private SecurityElement dom;

	public Dictionary<string, MapInfoPassData> getMapInfoPassDataDict => m_mapInfo_PassData;

	public static string jsonFilePath => Common.FileUtils.GetAssetRoot() + "/MapInfo/Minimap" + "/" + msr_miniMapInWorldMapInfo;

	public static string xmlFilePath => Common.FileUtils.GetAssetRoot() + "/MapInfo/Minimap" + "/" + msr_miniMapInWorldMapInfo_XML;

	public SecurityElement getDom => dom;

	public WorldMapInfoReader()
	{
		if (m_mapInfo_PassData == null)
		{
			m_mapInfo_PassData = new Dictionary<string, MapInfoPassData>();
		}
	}

	/// <summary>
	/// Makes sure the dictionary exists before InitInfoReader, which returns early on a null
	/// dictionary.
	/// </summary>
	public override void Initialize()
	{
		if (m_mapInfo_PassData == null)
		{
			m_mapInfo_PassData = new Dictionary<string, MapInfoPassData>();
		}
		InitInfoReader();
	}

	/// <summary>
	/// Clears the cached entries but leaves dom and the public fields holding their last values.
	/// </summary>
	public override void Uninitialize()
	{
		if (m_mapInfo_PassData != null)
		{
			m_mapInfo_PassData.Clear();
		}
	}

	public static void DestroyMe()
	{
		Singleton<WorldMapInfoReader>.Instance.Uninitialize();
	}

	/// <summary>
	/// Clears first, so a missing file leaves the cache empty rather than stale. A later element
	/// with the same tag overwrites an earlier one, and elements that ReadDataFromXMLNode rejects
	/// are skipped.
	/// </summary>
	public void InitInfoReader()
	{
		if (m_mapInfo_PassData == null)
		{
			return;
		}
		m_mapInfo_PassData.Clear();
		string filePath = xmlFilePath;
		if (File.Exists(filePath))
		{
			SecurityParser securityParser = MonoXmlUtils.LoadXml(filePath);
			if (securityParser != null)
			{
				dom = securityParser.ToXml();
			}
			if (dom == null)
			{
				dom = new SecurityElement(msr_miniMapInWorldMapInfo_XMLRoot);
			}
			if (dom != null)
			{
				ArrayList children = dom.Children;
				if (children != null)
				{
					for (int i = 0; i < children.Count; i++)
					{
						SecurityElement securityElement = children[i] as SecurityElement;
						if (securityElement != null)
						{
							string mapName = securityElement.Tag;
							MapInfoPassData mapInfoPassData = ReadDataFromXMLNode(mapName, securityElement);
							if (mapInfoPassData != null)
							{
								m_mapInfo_PassData[mapName] = mapInfoPassData;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Follows the same rules as ReadDataFromXMLNode but reads JSON child values through
	/// ParseFloatNodeValue. The 100/50 defaults are only starting values, because any missing or
	/// non-numeric required key yields null.
	/// </summary>
	private MapInfoPassData ReadDataFromJsonNode(string mapName, JSONNode tagMap)
	{
		if (tagMap != null)
		{
			float size_x = 100f;
			float size_z = 100f;
			float cameraPosX = 50f;
			float cameraPosZ = 50f;
			if (mapName != MapCategory.WorldMap.ToString())
			{
				bool hasSizeZ = false;
				bool hasCameraX = false;
				bool hasCameraZ = false;
				// All four lookups run even if an earlier one fails; an entry is made only when
				// every one succeeded.
				bool hasSizeX = ParseFloatNodeValue(tagMap, "size_x", ref size_x);
				hasSizeZ = ParseFloatNodeValue(tagMap, "size_z", ref size_z);
				hasCameraX = ParseFloatNodeValue(tagMap, "camera_position_x", ref cameraPosX);
				hasCameraZ = ParseFloatNodeValue(tagMap, "camera_position_z", ref cameraPosZ);
				if (hasSizeX && hasSizeZ && hasCameraX && hasCameraZ)
				{
					return new MapInfoPassData(mapName, size_x, size_z, cameraPosX, cameraPosZ);
				}
			}
			else
			{
				float mapScale = 0f;
				if (ParseFloatNodeValue(tagMap, "size_x", ref size_x) && ParseFloatNodeValue(tagMap, "size_z", ref size_z))
				{
					// A world-map entry needs only the two sizes. Its camera positions are fixed
					// at 0, and the scale falls back to 1 when WorldMapScale is missing or
					// unparsable.
					return new MapInfoPassData(mapName, size_x, size_z, 0f, 0f, ParseFloatNodeValue(tagMap, "WorldMapScale", ref mapScale) ? mapScale : 1f);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Picks the required attributes by map name: the tag equal to MapCategory.WorldMap's name
	/// needs size_x and size_z, and any other tag also needs both camera positions. Example:
	/// &lt;Town size_x="200" size_z="150" camera_position_x="100" camera_position_z="75"/&gt; gives
	/// an entry with scale 1, and dropping camera_position_z makes it return null. A missing
	/// attribute passes null to float.TryParse, which fails.
	/// </summary>
	private MapInfoPassData ReadDataFromXMLNode(string mapName, SecurityElement tagNode)
	{
		if (tagNode != null)
		{
			float size_x = 100f;
			float size_z = 100f;
			float camera_position_x = 50f;
			float camera_position_z = 50f;
			if (mapName != MapCategory.WorldMap.ToString())
			{
				if (float.TryParse(tagNode.Attribute("size_x"), out size_x) && float.TryParse(tagNode.Attribute("size_z"), out size_z) && float.TryParse(tagNode.Attribute("camera_position_x"), out camera_position_x) && float.TryParse(tagNode.Attribute("camera_position_z"), out camera_position_z))
				{
					return new MapInfoPassData(mapName, size_x, size_z, camera_position_x, camera_position_z);
				}
			}
			else
			{
				float mapScale = 0f;
				if (float.TryParse(tagNode.Attribute("size_x"), out size_x) && float.TryParse(tagNode.Attribute("size_z"), out size_z))
				{
					// float.TryParse writes 0 to mapScale when it fails, so the ternary restores 1
					// in that case.
					return new MapInfoPassData(mapName, size_x, size_z, 0f, 0f, float.TryParse(tagNode.Attribute("WorldMapScale"), out mapScale) ? mapScale : 1f);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Looks up by map name only. On a miss, false is returned and the public fields keep the
	/// values from the previous successful read.
	/// </summary>
	public bool ReadMapData(string mapName, MapCategory mapCategory)
	{
		bool result = false;
		MapInfoPassData passData = null;
		if (m_mapInfo_PassData != null && m_mapInfo_PassData.TryGetValue(mapName, out passData) && passData != null)
		{
			result = true;
			size_x = passData.size_x;
			size_z = passData.size_z;
			camera_position_x = passData.camera_position_x;
			camera_position_z = passData.camera_position_z;
			worldMap_scale = passData.mapScale;
		}
		return result;
	}

	/// <summary>
	/// Returns false when the node or the keyed value is null. If the key exists but is not
	/// numeric, float.TryParse still sets output to 0 and returns false.
	/// </summary>
	private static bool ParseFloatNodeValue(JSONNode node, string nodeName, ref float output)
	{
		if (node != null)
		{
			JSONNode valueNode = node[nodeName];
			if (valueNode != null)
			{
				return float.TryParse(valueNode.Value, out output);
			}
		}
		return false;
	}

	/// <summary>
	/// Reads the JSON file on every call instead of using the cached XML data. Outputs start at
	/// 100/100/50/50, and the &amp;&amp; chain stops at the first key that fails, so later outputs
	/// keep their defaults. A null root (empty file or parse error) logs an error and returns
	/// false.
	/// </summary>
	public bool GetMiniMapDataFromPassData(string mapInfoFilePath, string mapName, string attrSizeXName, out float mapSizeX, string attrSizeZName, out float mapSizeZ, string attrCameraXName, out float mapCameraPosX, string attrCameraZName, out float mapCameraPosZ)
	{
		mapSizeX = 100f;
		mapSizeZ = 100f;
		mapCameraPosX = 50f;
		mapCameraPosZ = 50f;
		JSONNode rootNode = ReadJsonFile(mapInfoFilePath);
		if (rootNode != null)
		{
			JSONNode mapNode = rootNode[mapName];
			return ParseFloatNodeValue(mapNode, attrSizeXName, ref mapSizeX) && ParseFloatNodeValue(mapNode, attrSizeZName, ref mapSizeZ) && ParseFloatNodeValue(mapNode, attrCameraXName, ref mapCameraPosX) && ParseFloatNodeValue(mapNode, attrCameraZName, ref mapCameraPosZ);
		}
		Debug.LogError("Map Info Read Error!!!!");
		return false;
	}

	public void WriteDataToMapData(string mapName, string attrSizeXName, float mapSizeX, string attrSizeZName, float mapSizeZ, string attrCameraXName, float mapCameraPosX, string attrCameraZName, float mapCameraPosZ)
	{
	}

	/// <summary>
	/// Creates a JSONClass holding the key when the node is null, and otherwise sets or replaces
	/// the key; the ref hands a newly created node back to the caller.
	/// </summary>
	private static void AddOrCreateNode(ref JSONNode node, string attName, float attData)
	{
		if (node == null)
		{
			node = new JSONClass();
			node.Add(attName, new JSONData(attData));
		}
		else
		{
			node[attName] = new JSONData(attData);
		}
	}

	/// <summary>
	/// Returns null for empty content or when JSON.Parse throws, which is logged. Only the read and
	/// parse are inside the try, so with the default FileMode.Open a missing file throws from the
	/// FileStream constructor.
	/// </summary>
	public static JSONNode ReadJsonFile(string fullPath_json, FileMode mode = FileMode.Open)
	{
		JSONNode result = null;
		using (Stream stream = new FileStream(fullPath_json, mode, FileAccess.Read))
		{
			if (stream != null)
			{
				using (StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.UTF8))
				{
					if (streamReader != null)
					{
						try
						{
							string content = streamReader.ReadToEnd();
							if (!string.IsNullOrEmpty(content))
							{
								result = JSON.Parse(content);
							}
						}
						catch (System.Exception ex)
						{
							Debug.LogError(ex.ToString());
						}
						streamReader.Close();
					}
				}
				stream.Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Cache entry for one map; mapScale differs from 1 only for the world-map entry.
	/// </summary>
	public class MapInfoPassData
	{
		public float size_x;

		public float size_z;

		public float camera_position_x;

		public float camera_position_z;

		public string mapName = string.Empty;

		public float mapScale = 1f;

		public MapInfoPassData(string _mapName, float _size_x, float _size_z, float _camera_position_x, float _camera_position_z, float _mapScale = 1f)
		{
			mapName = _mapName;
			size_x = _size_x;
			size_z = _size_z;
			camera_position_x = _camera_position_x;
			camera_position_z = _camera_position_z;
			mapScale = _mapScale;
		}

		public MapInfoPassData()
		{
		}
	}

	/// <summary>
	/// The WorldMap name string is compared with map names to decide which attributes an entry
	/// requires.
	/// </summary>
	public enum MapCategory
	{
		MiniMap = 0,
		WorldMap = 1
	}
}
