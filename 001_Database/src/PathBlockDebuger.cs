/*
 * Forwards scene-view gizmo drawing to the Navigator passed in through SetOwner, so that owner
 * draws its own debug view; until an owner is set, nothing is drawn.
 */
using PelroTo;
using UnityEngine;

[RequireComponent(typeof(PathGridComponent))]
public class PathBlockDebuger : MonoBehaviour
{
    private const float DragTriggerTime_Threshold = 0.5f;
    private const float DragDistance_Threshold = 0.01f;
    private const float DragDirection_Threshold = 0.001f;
    private const float RaycastDistance = 200.0f;

    private const float SentMsgTime_Threshold = 0.5f;
    private const float PickRaycastDistance = 60.0f;
    private const float PickRayRadius = 0.4f;

    private Navigator m_owner;

    public bool m_showBlockInfo = true; // 显示用户修改的格子数据
    public float m_maxRadius = 16.0f;

#region ideal mode
    public void SetOwner(Navigator owner)
    {
        m_owner = owner;
    }

    private void OnDrawGizmos()
    {
        if (m_owner != null)
            m_owner.OnDrawGizmos();
    }
#endregion
}
