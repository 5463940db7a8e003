/*
 * A UI scene that places its Offset child at another transform's world position. Close destroys
 * the whole root object.
 */
using Common;
using UnityEngine;

public class MissHintEffect : UIScene
{
    private Transform m_offset;

    public void Close()
    {
        Object.Destroy(base.rootGameObject);
    }

    protected override void OnUIResLoaded()
    {
        // SetPosition uses this reference, so it needs the resources to have loaded first.
        this.m_offset = base.rootTransform.FindChild("Offset");
    }

    public void SetPosition(Transform trs)
    {
        base.rootGameObject.transform.parent = trs.parent;
        UnityUtils.Reset(base.rootTransform);
        this.m_offset.position = trs.position;
    }
}
