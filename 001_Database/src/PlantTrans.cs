/*
 * Per-plant-furniture record of the loaded model path, model and effects; rootPosition and
 * furnitureUid read through furniture, which must be set first.
 */
using UnityEngine;
using PelroTo;
using Common;
using Network.Messages;
using Furniture;


public class PlantTrans
{
    public int areaId = 0;
    public string resUrl = null;
    public Transform model = null;
    public VFXffect pestisEffect = null;       // 生虫
    public VFXffect ripeEffect = null;         // 成熟

    public FurnitureBase furniture;

    public Vector3 rootPosition { get { return furniture.m_skin.InteractionPoint.position; } }
    public ulong furnitureUid { get { return furniture.m_uid; } }
}
