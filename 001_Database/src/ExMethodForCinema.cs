/*
 * Registers game-side implementations with ExMethodRegForCinema, so the cinema library calls back
 * through them into UI, resources, cameras, VFX and player data. Most delegates are thin wrappers
 * over UIManager, CinemaManager, ResManager or VFXManager. The others build role models for a
 * cutscene and register them with the CinemaResContainer. ReadyPlayCutsceneCore and
 * DealStopCutscene form a pair: the first swaps the normal cameras for the cinema UI camera, and
 * the second switches back.
 */
using System.Collections.Generic;
using CinemaDirectorExtern;
using Network.Messages;
using UnityEngine;
using Common;

public class ExMethodForCinema
{
	public static void Initialize()
	{
		ExMethodRegForCinema.InitMethod(
			new ExMethodRegForCinema.dlgtCreateCinemaLocalPlayer(CreateCinemaLocalPlayer),
			new ExMethodRegForCinema.dlgtSyncLoadAsset(Res.ResManager.Instance.SyncLoadAsset),
			new ExMethodRegForCinema.dlgtLoadAssetsFromPool(LoadAssetsFromPool),
			new ExMethodRegForCinema.dlgtGetLocalPlayerCareer(GetLocalPlayerCareer),
			new ExMethodRegForCinema.dlgtAddPublicClipName(Singleton<Res.AnimationClipManager>.Instance.AddPublicClipName),
			new ExMethodRegForCinema.dlgtAddWeaponClipName(Singleton<Res.AnimationClipManager>.Instance.AddWeaponClipName),
			new ExMethodRegForCinema.dlgtOpenCinemaPanel(OpenCinemaPanel),
			new ExMethodRegForCinema.dlgtHasWorldStateActiveScene(HasWorldStateActiveScene),
			new ExMethodRegForCinema.dlgtGetCameraUICinema(GetCameraUICinema),
			new ExMethodRegForCinema.dlgtGetCinemaCurCamera(GetCinemaCurCamera),
			new ExMethodRegForCinema.dlgtGetUIRootPixelSizeAdjustment(GetUIRootPixelSizeAdjustment),
			new ExMethodRegForCinema.dlgtAddCinemaCustomRole(AddCinemaCustomRole),
			new ExMethodRegForCinema.dlgtGetUIManagerCamera(GetUIManagerCamera),
			new ExMethodRegForCinema.dlgtReadyPlayCutsceneCore(ReadyPlayCutsceneCore),
			new ExMethodRegForCinema.dlgtDealStopCutscene(DealStopCutscene),
			new ExMethodRegForCinema.dlgtAddCinemaLocalPlayer(AddCinemaLocalPlayer),
			new ExMethodRegForCinema.dlgtSetCinemaCurCamera(SetCinemaCurCamera),
			new ExMethodRegForCinema.dlgtLoadVFX(LoadVFX),
			new ExMethodRegForCinema.dlgtUnloadVFX(UnloadVFX),
			new ExMethodRegForCinema.dlgtGetPlizNames(Database.CfgBubbleExpression.GetPlizNames),
			new ExMethodRegForCinema.dlgtSetNormalShader(SetNormalShader));
	}

	private static ICinemaLocalPlayer CreateCinemaLocalPlayer()
	{
		// Returns null while the local player's properties are not available.
		PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
		if (props == null)
		{
			return null;
		}
		// Only slots 0 and 3 are filled, from the first equipment id and the breastplate, and only
		// those two reach PlayerSkinUI.
		int[] equips = new int[4];
		int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
		int race = props.GetBaseProp<int>(RolebaseAttribute.Race);
		int sex = props.GetBaseProp<int>(RolebaseAttribute.Sex);
		int headId = props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
		equips[0] = props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
		equips[3] = props.GetBaseProp<int>(RolebaseAttribute.Breastplate);
		int wingLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.WingLevel);
		PlayerSkinUI player = new PlayerSkinUI(race, sex, career, headId, equips[0], equips[3], wingLevel, 15, "");
		if (player.skin != null)
		{
			Common.UnityUtils.Reset(player.skin.root);
			// The model is moved under the scene's CinemaResContainer when one exists; otherwise
			// it stays where PlayerSkinUI placed it.
			CinemaResContainer container = Object.FindObjectOfType<CinemaResContainer>();
			if (container != null)
			{
				player.ResetParent(container.transform);
			}
			// Fashion is applied only when bit 0 of FashionFlag is clear.
			if ((PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag) & 1) == 0)
			{
				player.SetFashion(PelnoTra.LPersistentData.localPlayer.GetProp_FashionList());
			}
		}
		return player;
	}

	private static ICinemaLocalPlayer AddCinemaLocalPlayer()
	{
		PlayerSkinUI player = null;
		// GameUtil.AddRole fills player through the ref argument; its body is then added to the
		// container's resources to destroy.
		GameUtil.AddRole(ref player, true);
		CinemaResContainer container = Singleton<CinemaManager>.Instance.GetCRC();
		if (container != null)
		{
			container.AddSpecialResNeedDestory(player.skin.body.gameObject);
		}
		return player;
	}

	private static int GetLocalPlayerCareer()
	{
		return Database.Cfgplayer_desc.GetBaseCareer((int)GameUtil.GetLocalPlayer().GetProp_Career());
	}

	private static Transform LoadAssetsFromPool(string path, System.Action<Transform, string, object[]> callback = null, params object[] arr)
	{
		// Always loads from the role pool, passing 0 for the extra numeric argument.
		return Res.ResManager.Instance.LoadAssetsFromPool(path, GameObjectPool.rolePool, callback, 0, arr);
	}

	private static ICinemaPanel OpenCinemaPanel()
	{
		return CinemaPanel.Open();
	}

	private static bool HasWorldStateActiveScene()
	{
		return WorldState.activeScene != null;
	}

	private static Camera GetCameraUICinema()
	{
		return Common.UIManager.Instance.CameraUICinema;
	}

	private static Camera GetUIManagerCamera()
	{
		return Common.UIManager.Instance.camera;
	}

	private static Camera GetCinemaCurCamera()
	{
		return Singleton<CinemaManager>.Instance.CinemaCurCamera;
	}

	private static float GetUIRootPixelSizeAdjustment()
	{
		return Common.UIManager.Instance.root.GetComponent<UIRoot>().pixelSizeAdjustment;
	}

	private static ICinemaLocalPlayer AddCinemaCustomRole()
	{
		// Maps the base career to a fixed player_desc row: Warrior 102, Magician 202, Bravo 302;
		// any other career keeps 102.
		int descId = 102;
		PlayerSkinUI player = null;
		Career career = (Career)Database.Cfgplayer_desc.GetBaseCareer((int)GameUtil.GetLocalPlayer().GetProp_Career());
		switch (career)
		{
			case Career.Warrior:
				descId = 102;
				break;
			case Career.Magician:
				descId = 202;
				break;
			case Career.Bravo:
				descId = 302;
				break;
		}
		Database.Cfgplayer_desc desc = Database.Cfgplayer_desc.Get(descId);
		// With no desc row, null is returned and no role is created.
		if (desc != null)
		{
			List<visibleEquip> equips = new List<visibleEquip>();
			for (int i = 0; i < desc.showEquips.Length; i++)
			{
				int equipId = desc.showEquips[i];
				// Zero or negative ids in showEquips are skipped.
				if (equipId > 0)
				{
					visibleEquip equip = new visibleEquip();
					equip.m_equipID = (uint)equipId;
					equips.Add(equip);
				}
			}
			GameUtil.AddCustomRole(ref player, desc.showHead, equips, desc.WingLevel);
			CinemaResContainer container = Singleton<CinemaManager>.Instance.GetCRC();
			if (container != null)
			{
				container.AddSpecialResNeedDestory(player.skin.body.gameObject);
			}
		}
		return player;
	}

	private static void ReadyPlayCutsceneCore()
	{
		// Hides the 3D, main UI and top UI cameras and the scene camera, leaving the cinema UI
		// camera active; DealStopCutscene reverses these. WorldState.activeScene must be set.
		Common.UIManager.Instance.Camera3D.gameObject.SetActive(false);
		Common.UIManager.Instance.camera.gameObject.SetActive(false);
		Common.UIManager.Instance.CameraUITop.gameObject.SetActive(false);
		Common.UIManager.Instance.CameraUICinema.gameObject.SetActive(true);
		WorldState.activeScene.camera.gameObject.SetActive(false);
		Common.UIManager.Instance.CameraUICinema.enabled = true;
	}

	private static void DealStopCutscene()
	{
		Common.UIManager.Instance.Camera3D.gameObject.SetActive(true);
		Common.UIManager.Instance.camera.gameObject.SetActive(true);
		Common.UIManager.Instance.CameraUITop.gameObject.SetActive(true);
		Common.UIManager.Instance.CameraUICinema.gameObject.SetActive(false);
		WorldState.activeScene.camera.gameObject.SetActive(true);
		// Besides reactivating the objects, the Camera components are enabled explicitly and the
		// cinema camera disabled, so a component left disabled during the cutscene comes back on.
		Common.UIManager.Instance.camera.enabled = true;
		Common.UIManager.Instance.CameraUITop.enabled = true;
		Common.UIManager.Instance.Camera3D.enabled = true;
		Common.UIManager.Instance.CameraUICinema.enabled = false;
		// The gameplay camera is re-enabled only when CameraControl and its mainCamera exist.
		if (CameraControl.Instance != null && CameraControl.Instance.mainCamera != null)
		{
			CameraControl.Instance.mainCamera.enabled = true;
		}
		GameUtil.RefrashUIScene("NpcDialoguePanel");
		// The guide system restarts four frames later through TimerUtil, not within this call.
		TimerUtil.AddFramesAction(() =>
		{
			GuideSys.GuideSysManager.GetInstance().ReStart(null);
			GuideSys.GuideSysManager.GetInstance().RefrashUI();
		}, 4u);
	}

	private static void SetCinemaCurCamera(Camera c)
	{
		Singleton<CinemaManager>.Instance.CinemaCurCamera = c;
	}

	private static void LoadVFX(string effectName, bool needAddRootPath, System.Action<VFXffect, object[]> action, params object[] arrObj)
	{
		Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>(effectName, needAddRootPath, (VFXffect vfx, object[] objs) =>
		{
			// A null effect is dropped without calling action; a loaded one is moved to the
			// SceneObject layer, children included, before action receives it.
			if (vfx == null)
			{
				return;
			}
			Common.UnityUtils.SetLayerRecursively(vfx.transform, PelroTo.LayerUtils.SceneObject, true);
			action(vfx, objs);
		}, arrObj);
	}

	private static void UnloadVFX(VFXffect effect)
	{
		Singleton<PelroTo.VFXManager>.Instance.Unload(effect);
	}

	private static void SetNormalShader(Transform tran)
	{
		PelnoTra.RoleLoader.SetNormalShader(tran);
	}
}
