using UnityEngine;
using PelroTo;
using Database;
using Common;

namespace PelnoTra
{
    /// <summary>
    /// 场景中的NPC：made from its npc table row; it keeps the direction it was placed with, to
    /// turn back to after a talk.
    /// </summary>
    public class Npc : Character
    {
        protected Cfgnpc m_desc;
        protected Vector3 m_originalDir = Vector3.forward;

        public Cfgnpc desc
        {
            get { return m_desc; }
        }

        /// <summary>
        /// The npc's table id.
        /// </summary>
        public int id
        {
            get { return entityId; }
        }

        /// <summary>
        /// An npc with a table row answers clicks.
        /// </summary>
        public bool CanClick
        {
            get { return m_desc != null; }
        }

        /// <summary>
        /// Only npcs that talk can be selected.
        /// </summary>
        public bool IsCanSelect()
        {
            return m_desc != null && m_desc.istalk != 0;
        }

        public bool IsLifeSkillNpc()
        {
            return m_desc != null && m_desc.type == (int)TNPC_Type.FishingStation;
        }

        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            RoleLoader.NpcInitInfo initInfo = baseInfo as RoleLoader.NpcInitInfo;
            if (initInfo == null)
                return null;

            m_desc = Cfgnpc.Get((int)initInfo.m_id);
            EntitySkin skin = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>((int)initInfo.m_id, LayerUtils.Role);
            skin.SetSkinPath(SkinComponentsType.Body, initInfo.GetResourcePath());
            return skin;
        }

        /// <summary>
        /// Takes the npc's name, title, place and direction from the server.
        /// </summary>
        public void SyncInfo(RoleLoader.NpcInitInfo initInfo)
        {
            if (props != null)
            {
                props.SetBaseProp(RolebaseAttribute.RoleID, (ulong)initInfo.m_id);
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                // The title is shown where a role's guild name is.
                props.SetBaseProp(RolebaseAttribute.GuildName, initInfo.m_title);
                props.id = initInfo.m_id;
            }

            if (transform != null)
            {
                RayCastToGroundXOZ(new Vector2(initInfo.m_x, initInfo.m_z));
            }
            m_originalDir = initInfo.GetDirection();
            SetToOriginalDir();
        }

        /// <summary>
        /// Turns to face a position (the player it talks to).
        /// </summary>
        public void LookAt(Vector3 position)
        {
            LookAtPosition(position);
        }

        public void SetToOriginalDir()
        {
            SetDirection(m_originalDir, true, true);
        }

        public override void DoRest()
        {
            if (fsm != null)
            {
                fsm.TryTransTo((uint)EntityState.Rest, SimplePool<CtrCmd>.sharedInstance.Allocate());
                fsm.Update(0);
            }
        }
    }
}
