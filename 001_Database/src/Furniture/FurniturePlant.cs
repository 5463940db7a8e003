/*
 * Represents a planter that tracks whether a plant grows in it, and opens the seeding panel or the
 * plant-operation menu when selected. The constructor loads any existing plant for its uid from
 * HomeManager, and UpdatePlant keeps the plant flag and the cached plant in step afterward.
 */
using UnityEngine;
using Common;
using HUDSys;
using Network.Messages;

namespace Furniture
{
    public class FurniturePlant : FurnitureBase
    {
        private bool m_hasPlant = false;
        private Network.Messages.Plant m_curPlant;


        public FurniturePlant(FurnitureInfo info)
            : base(info)
        {
            m_isInteractive = true;
            m_isPlant = true;
            Network.Messages.Plant pl = null;
 
            // A zero uid skips the lookup and leaves the planter empty.
            if (m_uid !=0)
            {
                pl = HomeManager.Instance.GetPlant(m_uid);
            }
              
            if (pl!=null)
            {
                UpdatePlant(pl);
            }
        }

        public bool HasPlant
        {
            get { return m_hasPlant; }
        }

        public override void OnFurniturePut()
        {
            base.OnFurniturePut();
        }

        public override void OnFurnitureStart(int type)
        {
             base.OnFurnitureStart(type);
            // Registers the planter with the homestead panel's plantation when that panel can be
            // found.
            HomesteadPanel homestead = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (homestead != null)
            {
                homestead.plantation.AddNewPlantTrans(this);
            }
        }

        public override void OnFurnitureSelected()
        {
            base.OnFurnitureSelected();
             
            // Layer 4 is passed to both panels. With a plant flagged, the plant is looked up
            // again: if it is missing or has id 0, the seed panel opens only on the player's own
            // home map; otherwise the operation menu opens. With no plant, the seed panel opens
            // only when the local role owns the furniture and the map is the player's own.
            // Non-owners get a log message instead.
            int layer = 4;  
            if (m_hasPlant)
            {
             Network.Messages.Plant plant = HomeManager.Instance.GetPlant(m_uid);
                 
            if ( plant == null || plant.m_id == 0)
            {
                if (HomeManager.Instance.isMyHomeMap)
                {
                    SeedPanel.OpenWith(layer, m_uid);
                }
            } 
            else
            {
               PlantOpMenuPanel.OpenWith(layer, m_uid);
            }
        } 
            else 
            {
                if (m_roleId == PelnoTra.LPersistentData.lpRoleId)
                {
                    if (HomeManager.Instance.isMyHomeMap)
                    {
                        SeedPanel.OpenWith(layer, m_uid);
                    }
                }
                else
                {
                  Debug.Log("不是自己的家具不能种植！");    
                }
            }
        }

        public override void OnFurnitureRemove()
        {
            base.OnFurnitureRemove();
        }

        /// <summary>
        /// A null plant clears both fields, so HasPlant always matches whether a plant is cached.
        /// </summary>
        public void UpdatePlant(Network.Messages.Plant plant)
        { 
           if (plant != null)
            {
                m_curPlant = plant;
                m_hasPlant = true;
            } 
            else
            {
                m_curPlant = null;
                m_hasPlant = false;
            }  
        }
    }
      
}
