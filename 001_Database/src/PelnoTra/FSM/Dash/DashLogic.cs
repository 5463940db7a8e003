using UnityEngine;

namespace PelnoTra.FSM.Dash
{
    /// <summary>
    /// 冲刺逻辑：a slash on the screen (or the dash button) sends the local player dashing; the
    /// last requested target is kept until cleared.
    /// </summary>
    public static class DashLogic
    {
        // How far a dash goes (the dash state's own default distance).
        public const float DashDistance = 10f;

        private static Vector2? s_lastTarget = null;

        public static Vector2? lastTarget
        {
            get { return s_lastTarget; }
        }

        /// <summary>
        /// Every career dashes with the values given: the tables hold no dash data of their own.
        /// </summary>
        public static void GetCareerDashDate(int career, ref float dashSpeed, ref float aheadTime, ref float preDashTime, ref float postDashTime)
        {
        }

        /// <summary>
        /// A slash from startPos to endPos on the screen: the player dashes that way as the camera
        /// sees it.
        /// </summary>
        public static void OnSlashSucc_Dash(Vector2 startPos, Vector2 endPos)
        {
            Vector2 slash = endPos - startPos;
            if (slash.sqrMagnitude <= 0f)
                return;
            Vector3 right = Vector3.right;
            Vector3 forward = Vector3.forward;
            Camera camera = Camera.main;
            if (camera != null)
            {
                right = camera.transform.right;
                forward = camera.transform.forward;
            }
            Vector2 right2d = new Vector2(right.x, right.z).normalized;
            Vector2 forward2d = new Vector2(forward.x, forward.z).normalized;
            DashTo(right2d * slash.x + forward2d * slash.y);
        }

        /// <summary>
        /// The dash button: the player dashes the way it faces.
        /// </summary>
        public static void OnSlashSucc_Dash(GameObject go)
        {
            LocalPlayer player = LPersistentData.localPlayer;
            if (player != null)
                DashTo(player.GetFacingDirection2d());
        }

        private static void DashTo(Vector2 direction)
        {
            LocalPlayer player = LPersistentData.localPlayer;
            if (player == null || direction.sqrMagnitude <= 0f)
                return;
            Vector2 target = player.position2d + direction.normalized * DashDistance;
            s_lastTarget = target;
            player.Action_Dash(target);
        }

        public static void ClearDashCacheData()
        {
            s_lastTarget = null;
        }
    }
}
