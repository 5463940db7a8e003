/*
 * Lets player characters occupy seats on a piece of furniture by moving their body skin under slot
 * transforms and looping a pose animation. The constructor reads the slot count and a
 * comma-separated list of animation names from the furniture config, and OnFurnitureStart turns
 * model child transforms into a list of slot records. The start and end calls write and clear the
 * role id and saved skin state in those records. CanInteraction and CheckPlayerOnFurniture scan
 * the records to find a free slot or the slot a role is in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using PelnoTra;
using Common;
using HUDSys; 

namespace Furniture
{
    /// <summary>
    /// Per-occupant state: the body skin's parent before sitting, the slot it now hangs under, and
    /// the skin that was moved.
    /// </summary>
    public class InteractionInfo
    {
        public Transform m_oldSlot;
        public Transform m_curSlot;
        public EntitySkin m_skin;
        public List<SlotTool.Slot> subSkinSlot = new List<SlotTool.Slot>();
    }


    public class FurnitureSlotInfo
    {
        public ulong roleId;
        public InteractionInfo interactionInfo;
        public string animationName; 
        public Transform slotTrans;

        /// <summary>
        /// Frees the slot but keeps slotTrans and animationName, which belong to the furniture and
        /// serve the next occupant.
        /// </summary>
        public void ClearEntity()
        {
            this.roleId = 0;
            this.interactionInfo = null;
        }
    }

    public class FurnitureInteraction : FurnitureBase
    {
        private string[] m_animationNameArr;
        /// <summary>
        /// Number of slot records that OnFurnitureStart builds; it stays 1 when no config row is
        /// found.
        /// </summary>
        private int m_posCount = 1;
        private List<Transform> m_slotList = new List<Transform>();
        public List<FurnitureSlotInfo> m_slotInfoList = new List<FurnitureSlotInfo>();

        public FurnitureInteraction(FurnitureInfo info)
            : base(info)
        {
            m_isInteractive = true;
            var furnitureFromConfig = Database.Cfghome_furniture.Get(info.furnitureId);
            if (furnitureFromConfig != null)
            {
                m_posCount = furnitureFromConfig.function_Param2;
                m_animationNameArr = furnitureFromConfig.function_Param.Split(',');
            }
        }

        public override void OnFurniturePut()
        {
            base.OnFurniturePut(); 
        }

        public override void OnFurnitureStart(int type)
        {
            base.OnFurnitureStart(type);
            if (m_skin == null || m_skin.Model == null)
            {
                return;
            }
            // The "guadian" child, when present, is added first and so becomes slot 0, which moves
            // every slot_p_ transform up one index.
            Transform trans = m_skin.Model.FindChild("guadian");
            if (trans != null)
            {
                m_slotList.Add(trans); 
            }
            // Looks up slot_p_1 to slot_p_N, where N is the number of animation names, not the
            // slot count. Example: names "sit,lie", slot count 3, and a model with only guadian
            // and slot_p_1 give slot 0 = guadian with sit, slot 1 = slot_p_1 with lie, and slot 2
            // = no transform with lie.
            for (int i = 1; i <= m_animationNameArr.Length; i++)
            {
                trans = m_skin.Model.FindChild("slot_p_" + i);
                if (trans != null)
                {
                    m_slotList.Add(trans);
                }
            }
            for (int i = 0; i < m_posCount; i++)
            {
                FurnitureSlotInfo fsinfo = new FurnitureSlotInfo();
                if (m_slotList.Count > i)
                {
                    fsinfo.slotTrans = m_slotList[i];
                }
                if (m_animationNameArr.Length > 0)
                {
                    // Indexes names by slot; slots beyond the last name reuse the last name.
                    fsinfo.animationName = m_animationNameArr[Math.Min(i, m_animationNameArr.Length - 1)];
                }
                m_slotInfoList.Add(fsinfo);
            }
        }

        public override void OnFurnitureSelected()
        {
            base.OnFurnitureSelected(); 
        }

        public override void OnFurnitureRemove()
        {
            base.OnFurnitureRemove();  
        }
        //单人互动
        public virtual bool StartInteraction()
        {
            // Seats the local player in the first slot whose role id is zero or whose record is
            // null, and returns false when no slot qualifies. Unlike the overload below, it leaves
            // the camera target unchanged.
            var lp = LPersistentData.localPlayer;
            for (int i = 0; i < m_slotInfoList.Count; i++)
            {
                if (m_slotInfoList[i].roleId == 0 || m_slotInfoList[i].interactionInfo == null)
                {
                    InteractionInfo info = new InteractionInfo();
                    EntitySkin skin = lp.skin;
                    // Saves the body's current parent before moving it, so the record keeps where
                    // the skin came from.
                    info.m_oldSlot = skin.GetSkin(SkinComponentsType.Body).parent;
                    info.m_curSlot = m_slotInfoList[i].slotTrans;
                    info.m_skin = skin;
                    skin.GetSkin(SkinComponentsType.Body).parent = info.m_curSlot;
                    // Zeroing local scale, rotation and position snaps the body exactly onto the
                    // slot transform.
                    skin.GetSkin(SkinComponentsType.Body).localScale = Vector3.one;
                    skin.GetSkin(SkinComponentsType.Body).localRotation = Quaternion.Euler(Vector3.zero);
                    skin.GetSkin(SkinComponentsType.Body).localPosition = Vector3.zero;
                    lp.fsm.TransTo((uint)EntityState.UseFurniture, null);
                    lp.Play(m_slotInfoList[i].animationName, WrapMode.Loop);
                    m_slotInfoList[i].roleId = lp.props.id;
                    m_slotInfoList[i].interactionInfo = info;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Seats a given role in a given slot, for the local player or for others. Returns false
        /// when the index is past the list, no scene is active, the id does not resolve to a
        /// Player, or the player has no skin. Any role already recorded in the slot is replaced.
        /// </summary>
        public virtual bool StartInteraction(ulong roleId, int slotId)
        {
            if (m_slotInfoList.Count > slotId)
            {
                if (WorldState.activeScene == null)
                {
                    return false;   
                }

                PelnoTra.Player entity = WorldState.activeScene.entities.FindByID(roleId) as Player;
                if (entity == null)
                {
                    return false;
                }

                FurnitureSlotInfo owner = m_slotInfoList[slotId];
                InteractionInfo info = new InteractionInfo();
                EntitySkin skin = entity.skin;
                if (skin == null)
                {
                    return false;
                }
                
                info.m_oldSlot = skin.GetSkin(SkinComponentsType.Body).parent;
                info.m_curSlot = owner.slotTrans;
                info.m_skin = skin;
                skin.GetSkin(SkinComponentsType.Body).parent = info.m_curSlot;
                UnityUtils.Reset(skin.GetSkin(SkinComponentsType.Body));

                entity.fsm.TransTo((uint)EntityState.UseFurniture, null);
                entity.Play(owner.animationName, WrapMode.Loop);

                owner.roleId = roleId;
                owner.interactionInfo = info;
                // Only the local player's camera moves: m_cameraTarget becomes the slot transform,
                // and the camera follows it instead of the player.
                if (entity.IsLocalPlayer())
                {
                    /// set camera target
                    FurnitureManager.Instance.m_cameraTarget = info.m_curSlot;
                    FurnitureManager.Instance.SetCameraTarget(false);
                }
                return true;
            }
            return false;
        }

        public void EndInteraction(ulong roleId, int slotId)
        {
            // Acts only when the slot is recorded for this role, so an end request for a
            // mismatched slot does nothing.
            if (m_slotInfoList.Count > slotId && m_slotInfoList[slotId].roleId == roleId)
            {
                InteractionInfo info = m_slotInfoList[slotId].interactionInfo;
                // Frees the slot before looking up the entity, so the slot opens even when the
                // player has left the scene.
                m_slotInfoList[slotId].ClearEntity();
                Player entity = WorldState.activeScene.entities.FindByID(roleId) as Player;
                if (entity == null || entity.fsm == null)
                {
                    return;
                }
                info.m_skin.hideTransform = true;
                info.m_skin.hideTransform = false;
                // Returns the character to the state machine's begin state. For the local player,
                // the camera then goes back to following the player.
                entity.fsm.TryTransTo(EntityState._Begin, null);
                if (entity.IsLocalPlayer())
                {
                    FurnitureManager.Instance.SetCameraTarget();
                } 
            }
        }

        /// <summary>
        /// Ends the local player's interaction in the first slot that holds their id. The camera
        /// target is left unchanged.
        /// </summary>
        public void EndInteraction()
        {
            for (int i = 0; i < m_slotInfoList.Count; i++)
            {
                if (m_slotInfoList[i].roleId == LPersistentData.localPlayer.props.id)
                {
                    InteractionInfo info = m_slotInfoList[i].interactionInfo;
                    info.m_skin.hideTransform = true;
                    info.m_skin.hideTransform = false;

                    LPersistentData.localPlayer.fsm.TryTransTo(EntityState._Begin, null);
                    m_slotInfoList[i].ClearEntity();
                    return;
                }
            }
        }

        /// <summary>
        /// out, index of FurnitureSlotInfo in FurnitureInteraction.m_slotInfoList.
        /// </summary>
        public bool CanInteraction(out int slotId)
        {
            // On failure slotId stays 0, which is also a valid index, so only the return value
            // tells whether a slot is free. Here a slot counts as free only when its role id is
            // zero and it has no record.
            slotId = 0;
            if (m_slotInfoList.Count >= 1)
            {
                for (int i = 0; i < m_slotInfoList.Count; ++i)
                {
                    if (m_slotInfoList[i].roleId == 0 && m_slotInfoList[i].interactionInfo == null)
                    {
                        slotId = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// out, index of the slot occupied by the given role, or -1.
        /// </summary>
        public bool CheckPlayerOnFurniture(ulong roleId, out int slotId)
        {
            // Passing role id 0 matches the first cleared slot, because cleared slots hold 0.
            slotId = -1;
            for (int i = 0; i < m_slotInfoList.Count; i++)
            {
                if(m_slotInfoList[i].roleId == roleId)
                {
                    slotId = i;
                    return true; 
                }
            }
            return false;
        }
    }


}
