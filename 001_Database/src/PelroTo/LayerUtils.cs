/*
 * Resolves the project's layer names to layer numbers when the class is first used, and ORs them
 * into masks for ground picking, clicking scene objects, UI and main-camera culling. A name that
 * matches no layer gives -1, which LayerToMask turns into 0, so that layer drops out of every
 * mask.
 */
using UnityEngine;

namespace PelroTo
{
    /** 层工具：工程用到的层号与层掩码 **/
    public static class LayerUtils
    {
        /// <summary>
        /// Static fields initialize in text order, so these numbers are set before the masks below
        /// read them, and TerrainPath_Mask is set before SceneObject_Mask. Moving a mask above a
        /// field it uses would make it read 0.
        /// </summary>
        public static readonly int Default = LayerMask.NameToLayer("Default");
        public static readonly int IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
        public static readonly int UI = LayerMask.NameToLayer("UI");
        public static readonly int UITop = LayerMask.NameToLayer("UITop");
        public static readonly int UIRole = LayerMask.NameToLayer("UIRole");
        public static readonly int UICinema = LayerMask.NameToLayer("UICinema");
        public static readonly int Terrain = LayerMask.NameToLayer("Terrain");
        public static readonly int TerrainObj = LayerMask.NameToLayer("TerrainObj");
        public static readonly int TerrainMesh = LayerMask.NameToLayer("TerrainMesh");
        public static readonly int MissionObjection = LayerMask.NameToLayer("MissionObj");
        public static readonly int SceneObject = LayerMask.NameToLayer("SceneObject");
        public static readonly int UnselectableObj = LayerMask.NameToLayer("UnselectableObj");
        public static readonly int Trigger = LayerMask.NameToLayer("Trigger");
        public static readonly int Role = LayerMask.NameToLayer("Role");
        public static readonly int LocalPlayer = LayerMask.NameToLayer("LocalPlayer");
        public static readonly int RemotePlayer = LayerMask.NameToLayer("RemotePlayer");
        public static readonly int Destroyed = LayerMask.NameToLayer("Destroyed");

        // 地面：可行走的地形
        public static readonly int TerrainPath_Mask = LayerToMask(Terrain) | LayerToMask(TerrainMesh);
        // 点选：角色、物件与地面
        public static readonly int SceneObject_Mask = LayerToMask(Role) | LayerToMask(RemotePlayer) | LayerToMask(SceneObject)
            | LayerToMask(MissionObjection) | LayerToMask(TerrainObj) | TerrainPath_Mask;
        /// <summary>
        /// For example, if UI is layer 5 and UITop is layer 8, this is 0x20 | 0x100 = 0x120. The
        /// culling mask below inverts such an OR, which leaves every other layer's bit set.
        /// </summary>
        public static readonly int UI_Mask = LayerToMask(UI) | LayerToMask(UITop);
        // 主摄像机不画界面层
        public static readonly int MainCameraCullingMask = ~(UI_Mask | LayerToMask(UIRole) | LayerToMask(UICinema) | LayerToMask(Destroyed));

        /// <summary>
        /// The mask of one layer; a layer that has no name (-1) gives an empty mask.
        /// </summary>
        public static int LayerToMask(int layer)
        {
            // Layers run from 0 to 31, one bit each. The range check also stops a shift of 32 or
            // more from wrapping, because C# masks the shift count.
            if (layer < 0 || layer > 31)
                return 0;
            return 1 << layer;
        }

        public static bool ContainLayer(int layer, int mask)
        {
            // For example, layer 9 with mask 0x200 gives true. A layer of -1 always gives false,
            // because its mask is 0.
            return (LayerToMask(layer) & mask) != 0;
        }
    }
}
