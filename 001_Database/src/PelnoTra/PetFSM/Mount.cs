/*
 * Mount state for fight pets. Entering hides the pet's GameObject and removes its HUD, and the
 * state holds until SetOutCondition is called. After that, the next CheckTransImp shows the body
 * again and asks for the PSBT_Normal state. OnDisable also shows the body, whichever way the state
 * ends.
 */
using PelroTo;
using UnityEngine;
using Common;

namespace PelnoTra.PetFSM
{
    public class Mount : EntityFState
    {
        private Pet m_hostPet;
        
        //退出骑乘状态的条件
        private bool outToMoutState;

        public Mount()
            : base(EntityState.Mount)
        {

        }

        public void SetOutCondition()
        {
            this.outToMoutState = true;
            
            // The HUD comes back only for a pet that has a skin.
            if (null != m_hostPet.skin )
            {
                HUDSys.HUDManager.Add(m_hostPet);
            }
        }

        protected override bool OnEnable()
        {
            this.m_hostPet = m_host as Pet;

            // Non-fight pets, or a host that is not a Pet, get false and are not hidden.
            if (m_hostPet != null && (m_hostPet.petType == PetType.PT_FIGHT))
            {
                HandleBodyForMount(true);
                outToMoutState = false;

                //删除血条等信息
                HUDSys.HUDManager.Delete(m_hostPet);
                return true;
            }
            return false;
        }

        protected void HandleBodyForMount(bool isMounted)
        {
            // A dead pet, or one without a transform, is left as it is.
            if (null != m_hostPet && null != m_hostPet.transform && !m_hostPet.IsDead())
            {
                m_host.transform.gameObject.SetActive(!isMounted);
            }
        }

        protected override void OnDisable()
        {
            outToMoutState = false;

            HandleBodyForMount(false);
        }

        protected override uint CheckTransImp(float _dt)
        {
            if (outToMoutState)
            {
                HandleBodyForMount(false);
                return (uint)PetStateBodyType.PSBT_Normal;
            }
            
            return m_id;
        }
    }
}
