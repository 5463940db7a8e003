/*
 * Shows a model and status effects for every plant-type furniture in the current home.
 * InitAllPlantTrans builds one PlantTrans per such furniture. LoadAllPlant and UpdateUI(Plant)
 * work out each plant's growth stage from HomeManager data and the plant config, then pick that
 * stage's model path. They reload the model only when that path has changed, but refresh effects
 * on every pass. Models load asynchronously, and the callback discards stale results. Init runs a
 * first pass and sets a 3 s timer for LoadAllPlant; PreDestroy removes the timer, unloads
 * everything and leaves the lists null.
 */
using System.Collections.Generic;

using Common;

using Furniture;
using Res;
using PelroTo;

using Network.Messages;
using UnityEngine;


/// <summary>
/// 家园种植
/// </summary>
public class Homestead_plantation
{
    List<PlantTrans> listPlantTrans = new List<PlantTrans>();
    List<string> listBlockModelPath = new List<string>();
    List<Transform> listBlockModel = new List<Transform>();

    int timerId;

    public void Init()
    {
        listPlantTrans = new List<PlantTrans>();
        UpdateUI();

        // timerId is kept so that PreDestroy can remove this timer.
        timerId = TimerUtil.SetTimeOut(3.0f, LoadAllPlant, -1);
    }

    public void Update()
    {
    }

    // 切换地图时
    public void PreDestroy()
    {
        TimerUtil.RemoveTimeOut(timerId);
        if(listPlantTrans != null)
        {
            for (int i = 0; i < listPlantTrans.Count; i++)
            {
                if(listPlantTrans[i].ripeEffect != null) { VFXManager.Instance.Unload(listPlantTrans[i].ripeEffect);}
                if(listPlantTrans[i].pestisEffect != null){VFXManager.Instance.Unload(listPlantTrans[i].pestisEffect);}
                if(listPlantTrans[i].model != null){PelroTo.GameAssetsLoader.Unload(listPlantTrans[i].model);}
            }
        }
		listPlantTrans = null;

        for (int i = 0; i < listBlockModel.Count; i++)
        {
            PelroTo.GameAssetsLoader.Unload(listBlockModel[i]);
        }
        listBlockModel = null;
    }

    /// <summary>
    /// 种植
    /// </summary>
    /// 
    public void UpdateUI()
    {
        // Nothing is loaded until HomeManager has home info for the current map and the furniture
        // data reports a plant; the Init timer gives a later chance to load.
        if (HomeManager.Instance.GetCurrMapHomeInfo() == null)
        {
            return;
        }

        if (!FurnitureDataManager.Instance.HasPlant) return;

        LoadAllPlant();

        
    }

    

    /// <summary>
    /// 更新
    /// </summary>
	public void UpdateUI(Plant p)
    {
        if (!FurnitureDataManager.Instance.HasPlant) return;

        if (HomeManager.Instance.GetCurrMapHomeInfo() == null)
        {
            return;
        }

        // Only the entry matching the plant's item uid is refreshed. If its stage's model path is
        // unchanged, only effects are updated. Otherwise the new path is stored before loading,
        // because the async callback rejects any model whose path no longer matches resUrl.
        PlantTrans pt = GetPlantTrans(p.m_itemUid);
        string resUrl = GetBlockResUrl(pt);
        if(pt.resUrl == resUrl)
        {
            LoadPlantEffect(pt);
            return;
        }

        pt.resUrl = resUrl;
        LoadPlantEffect(pt);
        LoadPlantModel(pt);

        FurnitureDataManager.Instance.UpdatePlantOnFurniture(p, pt);
    }

    float updateHudDelta = 0;
    void UpdateHud()
    {
        updateHudDelta += Time.deltaTime;
        if(updateHudDelta > 1f)
        {
            updateHudDelta = 0;
        }
    }

    void LoadAllPlant()
    {
        if(this == null) return;

        InitAllPlantTrans();
        for(int i=0;i<listPlantTrans.Count;i++)
        {
            PlantTrans plantTran = listPlantTrans[i];
            string resUrl = GetBlockResUrl(plantTran);
            // Effects are refreshed before the model load is requested, and the model callback
            // clears both effects when the model lands, so a swapped model gets its effects on a
            // later pass.
            if(plantTran.resUrl == resUrl)
            {
                LoadPlantEffect(plantTran);
            }
            else
            {
                plantTran.resUrl = resUrl;
                LoadPlantEffect(plantTran);
                LoadPlantModel(plantTran);
            }
        }

       
    }

    void LoadPlantModel(PlantTrans pt)
    {
        if (pt == null) return;

        // An empty path, which GetBlockResUrl returns when there is no plant or no config, removes
        // the model and both effects.
        if(string.IsNullOrEmpty(pt.resUrl))
        {
            // remove

            if (pt.ripeEffect != null) { VFXManager.Instance.Unload(pt.ripeEffect);}
            if (pt.pestisEffect != null){VFXManager.Instance.Unload(pt.pestisEffect);}
            if (pt.model != null){PelroTo.GameAssetsLoader.Unload(pt.model);}
            pt.model = null;
            pt.ripeEffect = null;
            pt.pestisEffect = null;

            return;
        }

        // The uid travels in the params array as parms[1], so the callback looks the entry up
        // again instead of trusting pt. If the entry is gone, its resUrl has changed, or the list
        // was nulled by PreDestroy, the callback unloads the arrived object.
        ResManager.Instance.LoadAssetsFromPool(pt.resUrl, GameObjectPool.rolePool, delegate(Transform obj, string path, object[] parms)
        {
            if(obj != null)
            {
                // 存在旧模型
                if (listPlantTrans == null) { PelroTo.GameAssetsLoader.Unload(obj); return; }
                PlantTrans pt1 = GetPlantTrans((ulong)parms[1]);
                if (pt1 == null || pt1.resUrl != path) 
                { 
                    PelroTo.GameAssetsLoader.Unload(obj);
                    return; 
                }

                if (pt1.ripeEffect != null) { VFXManager.Instance.Unload(pt1.ripeEffect); }
                if (pt1.pestisEffect != null) { VFXManager.Instance.Unload(pt1.pestisEffect); }
                pt1.ripeEffect = null;
                pt1.pestisEffect = null;
                if (pt1.model != null) 
                { 
                    PelroTo.GameAssetsLoader.Unload(pt1.model);
                }

                // The new model replaces any old one under the furniture's interaction point with
                // an identity local transform. Its layer is the one HomesteadPanel.PreRoleMove
                // checks on tap hits.
                pt1.model = obj;
                obj.gameObject.SetActive(true);
                obj.gameObject.layer = LayerUtils.MissionObjection;
                obj.parent = pt1.furniture.m_skin.InteractionPoint;
                obj.localScale = Vector3.one;
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;

            }
        }, 0, new object[] { 4, pt.furnitureUid});
    }

    int GetPlantStage(PlantTrans pt, out bool isPestis)
    {
        Plant p = HomeManager.Instance.GetPlant(pt.furnitureUid);
        isPestis = false;
        if (p != null)
        {

            isPestis = p.m_isPestis;

            // growtime[4]
            Database.Cfghome_plants cfg = Database.Cfghome_plants.Get(p.m_id);
            if (cfg != null)
            {
                // The stage is the number of the first three growtime entries, each scaled by 60,
                // that the time since m_time has fully passed; a -1 entry stops the count.
                // Example: with growtime 10, 20, 30 and 1500 elapsed, 1500-600=900 gives stage 1,
                // and 900-1200 is negative, so the stage stays 1. Zero or negative health forces
                // stage 3.
                long d = (long)GameTime.GetCurTime - p.m_time;
                int state = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (cfg.growtime[i] == -1)
                    {
                        break;
                    }
                    d -= cfg.growtime[i] * 60;
                    if (d < 0) break;
                    state++;
                }

                if (p.m_health <= 0) state = 3;

                return state;
            }
        }

        // No plant or no config counts as stage 0 with no pests.
        return 0;
    }

    void LoadPlantEffect(PlantTrans pt)
    {
        bool isPestis;

        // Stage 2 shows only the ripe effect. Other stages show the pest effect only while the
        // plant has pests. New effects need a loaded model and are attached to a child of it found
        // by name.
        if (GetPlantStage(pt, out isPestis) == 2)
        {
            if (pt.pestisEffect != null)
            {
                VFXManager.Instance.Unload(pt.pestisEffect);
                pt.pestisEffect = null;
            }

            if (pt.ripeEffect == null && pt.model != null)
            {
                VFXManager.Instance.LoadVFX<VFXffect>("other/vfx_26_124", true, delegate(VFXffect vfx, object[] go)
                {
                    if (vfx != null)
                    {
                        if (this == null) { VFXManager.Instance.Unload(vfx); return; }

                        vfx.transform.SetLayerRecursively(LayerUtils.MissionObjection);
                        vfx.transform.parent = pt.model.FindChild("guadian");
                        vfx.transform.localPosition = Vector3.zero;
                        vfx.Play();
                        vfx.transform.localScale = Vector3.one;
                        vfx.ResetScale();

                        pt.ripeEffect = vfx;
                    }
                });
            }
        }
        else
        {
            if (pt.ripeEffect != null)
            {
                VFXManager.Instance.Unload(pt.ripeEffect);
                pt.ripeEffect = null;
            }

            if (isPestis)
            {
                if (pt.pestisEffect == null && pt.model != null)
                {
                    VFXManager.Instance.LoadVFX<VFXffect>("other/vfx_26_125", true, delegate(VFXffect vfx, object[] go)
                    {
                        if (vfx != null)
                        {
                            if (this == null) { VFXManager.Instance.Unload(vfx); return; }

                            vfx.transform.SetLayerRecursively(LayerUtils.MissionObjection);
                            vfx.transform.parent = pt.model.FindChild("guadian");
                            vfx.transform.localPosition = Vector3.zero;
                            vfx.Play();
                            vfx.transform.localScale = Vector3.one;
                            vfx.ResetScale();

                            pt.pestisEffect = vfx;
                        }
                    });
                }
            }
            else
            {
                if (pt.pestisEffect != null)
                {
                    VFXManager.Instance.Unload(pt.pestisEffect);
                    pt.pestisEffect = null;
                }
            }
        }
    }

    string GetBlockResUrl(PlantTrans pt)
    {
        Plant p = HomeManager.Instance.GetPlant(pt.furnitureUid);
        if (p != null)
        {
            // growtime[4]
            Database.Cfghome_plants cfg = Database.Cfghome_plants.Get(p.m_id);
            if(cfg != null)
            {
                // This uses the same stage rule as GetPlantStage, so the model chosen here matches
                // the effects chosen there: stage 0 uses seed_model, 1 growing_model, 2
                // final_model and 3 droop_model.
                long d = (long)GameTime.GetCurTime - p.m_time;
                int state = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (cfg.growtime[i] == -1)
                    {
                        break;
                    }
                    d -= cfg.growtime[i] * 60;
                    if (d < 0) break;
                    state++;
                }

                if (p.m_health <= 0) state = 3;

                switch (state)
                {
                    case 0: return "Prefab/object/" + cfg.seed_model;
                    case 1: return "Prefab/object/" + cfg.growing_model;
                    case 2: return "Prefab/object/" + cfg.final_model;
                    case 3: return "Prefab/object/" + cfg.droop_model;
                }
            }
        }

        return "";
    }
    
    void InitAllPlantTrans()
    {
        // Entries are built only while the list is empty; ResetAllPlatTrans clears it, so the next
        // LoadAllPlant rebuilds it from the house furniture list.
        if (listPlantTrans.Count > 0) return;

        var list = FurnitureDataManager.Instance.m_houseFurnitureList;
        for(int i=0;i<list.Count;i++)
        {
            if(list[i].m_functionType == FurnitureFunctionType.Plant)
            {
                PlantTrans pt = new PlantTrans();
                pt.areaId = 4;
                pt.furniture = list[i];

                listPlantTrans.Add(pt);
            }
        }
    }

    public void AddNewPlantTrans(FurniturePlant furn)
    {
        // An entry with a duplicate furniture uid is ignored. A new entry has no model until a
        // later LoadAllPlant or UpdateUI(Plant) pass.
        for (int i = 0; i < listPlantTrans.Count; i++)
        {
            if (listPlantTrans[i].furnitureUid == furn.m_uid) return;
        }

        PlantTrans pt = new PlantTrans();
        pt.areaId = 4;
        pt.furniture = furn;

        listPlantTrans.Add(pt);
    }

    public PlantTrans GetPlantTrans(ulong uid)
    {
        for (int i = 0; i < listPlantTrans.Count; i++)
        {
            if (listPlantTrans[i].furnitureUid == uid) return listPlantTrans[i];
        }

        return null;
    }

    void OnClickBlock(int areaId, ulong uid)
    {
        // A plot with no plant, or plant id 0, opens the seed panel, and only on the player's own
        // home map; any other plot opens the plant operation menu.
        Plant p = HomeManager.Instance.GetPlant(uid);
        if (p == null || p.m_id == 0)
        {
            // 可以种植
            if (HomeManager.Instance.isMyHomeMap)
            { 
                SeedPanel.OpenWith(areaId, uid);
            }
        }
        else
        {
            // 有种植
            PlantOpMenuPanel.OpenWith(areaId, uid);
        }
    }

    public void ResetAllPlatTrans()
    {
        // Unloads every entry's model and effects and then empties the list, so the async callback
        // finds no entry for any pending model and unloads it.
        for(int i=0;i<listPlantTrans.Count;i++)
        {
            PlantTrans pt = listPlantTrans[i];
            if (pt.ripeEffect != null) { VFXManager.Instance.Unload(pt.ripeEffect); }
            if (pt.pestisEffect != null) { VFXManager.Instance.Unload(pt.pestisEffect); }
            if (pt.model != null) { PelroTo.GameAssetsLoader.Unload(pt.model); }
            pt.model = null;
            pt.ripeEffect = null;
            pt.pestisEffect = null;
        }
        listPlantTrans.Clear();
    }

    
}
