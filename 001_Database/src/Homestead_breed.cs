/*
 * Keeps local pet skins in step with HomeManager's breed-pet list and plays a short feeding
 * animation. UpdateUI, through UpdateBreedPet, unloads skins whose pets have left the list and
 * spawns skins for new pets at random breed-area points. FeedPet starts a VFX at the local player.
 * Update then flies it toward the pet with UpdateFeedVfx, tints the pet through SetFeedEffect when
 * it lands, counts the tint down, and removes it with ClearFeedEffect. currFeedPetId is non-zero
 * for the whole sequence and is the state these steps share.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using PelroTo;


public class Homestead_breed
{
	/// <summary>
	/// Holds the id of the pet being fed; 0 means idle, and FeedPet ignores calls while this is
	/// above 0.
	/// </summary>
	private int currFeedPetId= 0;
	private float feedEffectTime = 0;

	private Transform transFeedVfx;
	private float feedVfxTime = 0;
	private Vector3 startPoint;

    private List<BreedPet> listBreedPet = new List<BreedPet>();

    public void Init()
    {
        // 预加载
        VFXManager.Instance.PreloadPrefab("VFX/baozhu/baozhu01", true);
    }

    public void Update()
    {
        for (int i = 0; i < listBreedPet.Count; i++)
        {
            listBreedPet[i].Update();
        }

        if (currFeedPetId > 0)
        {
            if (transFeedVfx != null)
            {
                UpdateFeedVfx();
            }
            else
            {
                // This branch is reached once the VFX has landed or never loaded. feedEffectTime,
                // set to 0.2 by SetFeedEffect, runs down before the tint is removed.
                feedEffectTime -= Time.deltaTime;
                if (feedEffectTime <= 0)
                {
                    ClearFeedEffect();
                    currFeedPetId = 0;
                }
            }
        }
    }

    public void PreDestroy()
    {
        UnLoadBreedPet();
		
		if(VFXManager.Instance != null) VFXManager.Instance.Unload(transFeedVfx);
		transFeedVfx = null;
    }

    void UnLoadBreedPet()
    {
        for (int i = 0; i < listBreedPet.Count; i++)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(listBreedPet[i].skin);
        }
        listBreedPet.Clear();
    }

    public void UpdateUI()
    {
        if (HomeManager.Instance.GetCurrMapHomeInfo() == null) return;

        // 灵宠


        UpdateBreedPet();

    }

    void UpdateBreedPet()
    {
        HomeManager mgr = HomeManager.Instance;
        for (int i = 0; i < listBreedPet.Count; i++)
        {
            // Pets that are gone from the manager list are dropped, and i-- keeps the next element
            // from being skipped after RemoveAt shifts the list. A removed pet that is mid-feed
            // loses its tint first, because ClearFeedEffect looks the pet up in this list.
            if (!(mgr.IsBreedPet(listBreedPet[i].id)))
            {
                if(listBreedPet[i].id == currFeedPetId)
                {
                    ClearFeedEffect();
                }

                PelroTo.EntitySkinManager.Instance.UnLoad(listBreedPet[i].skin);
                listBreedPet.RemoveAt(i);

                i--;
            }
        }

        for (int i = 0; i < mgr.listBreedPet.Count; i++)
        {
            if (GetBreedPet(mgr.listBreedPet[i].m_petID) == null)
            {
                // 新增
                BreedPet bp = new BreedPet();
                listBreedPet.Add(bp);
                bp.id = mgr.listBreedPet[i].m_petID;
                bp.skin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>();

                // Each new pet is placed at a random breed-area point, which GetTerrainPosition
                // turns into a terrain position.
                Vector2 area = Database.Cfghome_area.GetRandomBreedAreaPoint();
                bp.skin.root.localPosition = PelroTo.BaseScene.GetTerrainPosition(area.x, area.y);

                Database.Cfgpet cfgPet = Database.Cfgpet.Get(mgr.listBreedPet[i].m_petID);
                bp.skin.SetSkinPath(PelroTo.SkinComponentsType.Body, cfgPet.modelPath);

            }
        }

    }

    BreedPet GetBreedPet(int id)
    {
        for (int i = 0; i < listBreedPet.Count; i++)
        {
            if (listBreedPet[i].id == id) return listBreedPet[i];
        }

        return null;
    }


    public void FeedPet(int id)
    {
        if(currFeedPetId > 0)
        {
            return;
        }

		currFeedPetId = id;
		feedVfxTime = 0;

        // Any earlier VFX is unloaded before a new one is loaded 1.5 units above the player's
        // root, and the flight starts from that point.
        if(transFeedVfx != null)
        {
            VFXManager.Instance.Unload(transFeedVfx);
        }

        PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
        if(lp != null)
        {
            VFXffect vfx = VFXManager.Instance.LoadVFXSync<VFXffect>("VFX/baozhu/baozhu01");
            if (vfx != null)
            {
                transFeedVfx = vfx.transform;
                transFeedVfx.SetLayerRecursively(LayerUtils.Role);

                startPoint = lp.skin.root.position + Vector3.up * 1.5f;

                transFeedVfx.position = startPoint;
            }
        }
        
    }

	void UpdateFeedVfx()
	{
		BreedPet pet = GetBreedPet(currFeedPetId);
		
		feedVfxTime += Time.deltaTime;
		// t runs from 0 to 1 over 0.8 s. The path lerps from the start to 1.5 units above the pet
		// and adds a sine arc of height 5: at 0.4 s, t is 0.5 and sin(π·0.5) is 1, so the effect
		// sits 5 units above the midpoint. Once t passes 1, or if the pet or VFX is gone, the VFX
		// is removed and the tint is set.
		float t = feedVfxTime / 0.8f;
		if(t > 1f || pet == null || transFeedVfx == null)
		{
			// remove vfx
			VFXManager.Instance.Unload(transFeedVfx);
			transFeedVfx = null;
			
			// set
			SetFeedEffect();
			
			return;
		}

		transFeedVfx.position = Vector3.Lerp(startPoint, pet.skin.root.position + Vector3.up * 1.5f, t) + (float)Math.Sin(t * Math.PI) * Vector3.up * 5f;
	}

	void SetFeedEffect()
	{
        feedEffectTime = 0.2f;
        BreedPet pet = GetBreedPet(currFeedPetId);
        if (pet == null) return;

        Transform modelTrans = pet.skin.GetSkin(PelroTo.SkinComponentsType.Body);
        if (modelTrans == null) return;

        ModelInfoCache mic = modelTrans.GetComponent<PelroTo.ModelInfoCache>();
        if (mic == null || mic.m_mainRenderers == null || mic.m_mainRenderers.Length == 0) return;

        // Only the first main renderer is tinted; ClearFeedEffect resets the same _TintColor to
        // (1,1,1,1).
        mic.m_mainRenderers[0].material.SetVector("_TintColor", new Vector4(2, 2, 2, 1));

	}

	void ClearFeedEffect()
	{
        BreedPet pet = GetBreedPet(currFeedPetId);
 		// currFeedPetId is cleared before the null checks, so the feed state ends even when the
 		// pet or its renderers are missing.
 		currFeedPetId = 0;
        if (pet == null) return;

		Transform modelTrans = pet.skin.GetSkin(PelroTo.SkinComponentsType.Body);
		if(modelTrans == null) return;

		ModelInfoCache mic = modelTrans.GetComponent<PelroTo.ModelInfoCache>();
        if(mic == null || mic.m_mainRenderers == null || mic.m_mainRenderers.Length == 0)return;

        mic.m_mainRenderers[0].material.SetVector("_TintColor", new Vector4(1, 1, 1, 1));
    }
    
    public bool PreRoleMove(Vector2 pos)
    {
        return false;
    }
}
