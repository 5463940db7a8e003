/*
 * Drives the homestead scene UI. When its resources load, it installs PreRoleMove as player
 * input's role-move hook and creates and initialises the plantation and breed helpers. It also
 * requests home info, remembers the active world scene and, when the main panel's control input
 * exists, saves its position and moves it far along z. Update forwards to both helpers each frame
 * until the panel has closed. OnPreDestroy undoes this: it removes the hook, tears down both
 * helpers, drops the scene and restores the control input position.
 */
using Common;
using UnityEngine;
using Furniture;
using Network;
using Network.Messages;


public class HomesteadPanel : UIScene
{
    PelroTo.BaseScene m_scene;
    public Homestead_plantation plantation;
    public Homestead_breed breed;

    private int terrainLayer;

    // 菜单
    public static HomesteadPanel Open()
    {
        // single

        var panel = Common.UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<HomesteadPanel>("UI/Panel/Home/HomesteadPanel", false);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    protected override void OnUIResLoaded()
    {
        // Player input holds PreRoleMove in this static hook until OnPreDestroy sets it back to
        // null.
        PelnoTra.PlayerInput.preRoleMoveCall = PreRoleMove;

        plantation = new Homestead_plantation();
        plantation.Init();

        breed = new Homestead_breed();
        breed.Init();

        PelnoTra.RolePropertyComponent playerProp = PelnoTra.LPersistentData.props;
        ulong roleId = (playerProp == null) ? 0 : playerProp.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        HomeManager.Instance.RequestHomeInfo(roleId);

        // 取场景
        m_scene = WorldState.activeScene;

        terrainLayer = PelroTo.LayerUtils.TerrainPath_Mask;

        MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (main != null && main.m_controlInput != null)
        {
            // The original local position is saved in m_controlPadVec so OnPreDestroy can put it
            // back; only z is changed, while x and y stay the same.
            m_controlPadVec = main.m_controlInput.transform.localPosition;
            main.m_controlInput.transform.localPosition = new Vector3(m_controlPadVec.x, m_controlPadVec.y, 999999f);
        }
    }

    protected override void OnPreDestroy()
    {
        PelnoTra.PlayerInput.preRoleMoveCall = null;

		if (plantation != null) plantation.PreDestroy();
		plantation = null;
		
		if (breed != null) breed.PreDestroy();
		breed = null;

        m_scene = null;

        MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (main != null && main.m_controlInput != null)
        {
            main.m_controlInput.transform.localPosition = m_controlPadVec;
        }
    }

	/// <summary>
	/// These three methods forward to plantation, which exists only between OnUIResLoaded and
	/// OnPreDestroy, so calls outside that window hit a null reference.
	/// </summary>
	public void UpdateUI()
	{
        plantation.UpdateUI();
	}

    public void ResetPlant()
    {
        plantation.ResetAllPlatTrans();
    }
	public void UpdatePlantation(Plant p)
	{
		plantation.UpdateUI(p);
	}

    void Update()
    {
        // plantation and breed are set in OnUIResLoaded and cleared on closing; a panel closed
        // earlier in this frame (leaving the home) still gets this Update once and skips it, as
        // UIScene.Update does.
        if (hasClosed)
            return;
        plantation.Update();
        breed.Update();
    }

    private Vector3 m_controlPadVec = Vector3.one;
    /// <summary>
    /// Casts a ray from the scene camera through the screen point, up to 100 units, against the
    /// terrain and mission-object layers. A hit on a mission object selects the FurnitureComponent
    /// found on its parent or grandparent and returns true, unless furniture building is in
    /// progress. Otherwise the first hit's world x and z are passed to breed.PreRoleMove. With no
    /// scene, no camera or no hits it returns false.
    /// </summary>
    bool PreRoleMove(Vector2 pos)
	{
		if (m_scene == null || m_scene.camera == null)
		{
			return false;
		}

        Ray ray = m_scene.camera.ScreenPointToRay(pos);
        LayerMask findWorldLayer = Common.UnityUtils.GetLayerMask("Terrain", "TerrainMesh", "MissionObj");
        RaycastHit[] hits = Physics.RaycastAll(ray, 100f, findWorldLayer);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit hit = hits[i];
                GameObject t = hit.collider.gameObject;
                Transform parent = t.transform.parent;
                if(t.layer == PelroTo.LayerUtils.MissionObjection && parent != null)
                {
                    // 家具
                    FurnitureComponent fc = parent.GetComponent<FurnitureComponent>();
                    if(fc == null && parent.parent != null) fc = parent.parent.GetComponent<FurnitureComponent>();

                    if (fc != null && !FurnitureManager.Instance.Building)
                    {
                        fc.furniture.OnFurnitureSelected();
                        return true;
                    }
                    else
                    {
                        // A mission-object hit whose parent has no parent ends the search with
                        // false at once, without looking at later hits or the breed helper.
                        if (parent.parent == null) return false;

                        FurnitureComponent fcParent = parent.parent.GetComponent<FurnitureComponent>();

                        if (fcParent != null && !FurnitureManager.Instance.Building)
                        {
                            fcParent.furniture.OnFurnitureSelected();
                            return true;
                        }
                    }
                    
                }
            }

            pos = new Vector2(hits[0].point.x, hits[0].point.z);

            if (breed.PreRoleMove(pos))
            {
                return true;
            }
        }

        return false;
    }
}
