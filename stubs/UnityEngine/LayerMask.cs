// Stand-in for UnityEngine.LayerMask: layer names come from a plain table (the engine's built-in layers and
// the project's named ones); a mask is an int of layer bits.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>Layer names by number; empty means unnamed. Settable for tests and the start.</summary>
        public static string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "UITop", "UIRole", "BrameroUI", "Terrain", "TerrainObj", "TerrainMesh", "MissionObj", "SceneObject",
            "Role", "LocalPlayer", "RemotePlayer", "Trigger", "UnselectableObj", "UICinema", "Destroyed", "", "", "", "", "", "", "", "", "",
        };

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

        /// <summary>The layer's number, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            return Array.IndexOf(layerNames, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < layerNames.Length ? layerNames[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
