/*
 * Holds the cutscene code's hooks into the game as static fields of named delegate types, which
 * the cutscene code invokes directly. A field that has not been set is null, and invoking it
 * throws NullReferenceException. A later InitMethod call replaces every hook, and sets a hook to
 * null if null is passed for it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirectorExtern
{
    /// <summary>
    /// The game's callbacks for the cutscene code, registered once by InitMethod before any
    /// cutscene plays, so this part never names game types.
    /// </summary>
    public static class ExMethodRegForCinema
    {
        /// <summary>
        /// Several of these types share a signature: the three that return ICinemaLocalPlayer, the
        /// Camera getters, and the two void() types. They are still distinct types. A method group
        /// or lambda converts to any of them, but a variable of one cannot be assigned to another.
        /// </summary>
        public delegate ICinemaLocalPlayer dlgtCreateCinemaLocalPlayer();
        /// <summary>
        /// Object here resolves to UnityEngine.Object, because System is not imported.
        /// </summary>
        public delegate Object dlgtSyncLoadAsset(string path);
        /// <summary>
        /// The default null callback and the params array let callers pass only a path; the
        /// registered method then receives null and an empty array.
        /// </summary>
        public delegate Transform dlgtLoadAssetsFromPool(string path, System.Action<Transform, string, object[]> callback = null, params object[] arr);
        public delegate int dlgtGetLocalPlayerCareer();
        public delegate void dlgtAddPublicClipName(string name);
        public delegate void dlgtAddWeaponClipName(string name);
        public delegate ICinemaPanel dlgtOpenCinemaPanel();
        public delegate bool dlgtHasWorldStateActiveScene();
        public delegate Camera dlgtGetCameraUICinema();
        public delegate Camera dlgtGetCinemaCurCamera();
        public delegate float dlgtGetUIRootPixelSizeAdjustment();
        public delegate ICinemaLocalPlayer dlgtAddCinemaCustomRole();
        public delegate Camera dlgtGetUIManagerCamera();
        public delegate void dlgtReadyPlayCutsceneCore();
        public delegate void dlgtDealStopCutscene();
        public delegate ICinemaLocalPlayer dlgtAddCinemaLocalPlayer();
        public delegate void dlgtSetCinemaCurCamera(Camera c);
        public delegate void dlgtLoadVFX(string effectName, bool needAddRootPath, System.Action<VFXffect, object[]> action, params object[] arrObj);
        public delegate void dlgtUnloadVFX(VFXffect effect);
        public delegate List<string> dlgtGetPlizNames(int plizID);
        public delegate void dlgtSetNormalShader(Transform tran);

        /// <summary>
        /// These fields are public and can be set one at a time, so a single hook can also be
        /// replaced after InitMethod.
        /// </summary>
        public static dlgtCreateCinemaLocalPlayer _CreateCinemaLocalPlayer;
        public static dlgtSyncLoadAsset _SyncLoadAsset;
        public static dlgtLoadAssetsFromPool _LoadAssetsFromPool;
        public static dlgtGetLocalPlayerCareer _GetLocalPlayerCareer;
        public static dlgtAddPublicClipName _AddPublicClipName;
        public static dlgtAddWeaponClipName _AddWeaponClipName;
        public static dlgtOpenCinemaPanel _OpenCinemaPanel;
        public static dlgtHasWorldStateActiveScene _HasWorldStateActiveScene;
        public static dlgtGetCameraUICinema _GetCameraUICinema;
        public static dlgtGetCinemaCurCamera _GetCinemaCurCamera;
        public static dlgtGetUIRootPixelSizeAdjustment _GetUIRootPixelSizeAdjustment;
        public static dlgtAddCinemaCustomRole _AddCinemaCustomRole;
        public static dlgtGetUIManagerCamera _GetUIManagerCamera;
        public static dlgtReadyPlayCutsceneCore _ReadyPlayCutsceneCore;
        public static dlgtDealStopCutscene _DealStopCutscene;
        public static dlgtAddCinemaLocalPlayer _AddCinemaLocalPlayer;
        public static dlgtSetCinemaCurCamera _SetCinemaCurCamera;
        public static dlgtLoadVFX _LoadVFX;
        public static dlgtUnloadVFX _UnloadVFX;
        public static dlgtGetPlizNames _GetPlizNames;
        public static dlgtSetNormalShader _SetNormalShader;

        /// <summary>
        /// Parameters are positional, and several have matching signatures. Swapping two arguments
        /// of the same shape therefore still compiles and wires the wrong hook.
        /// </summary>
        public static void InitMethod(
            dlgtCreateCinemaLocalPlayer createCinemaLocalPlayer,
            dlgtSyncLoadAsset syncLoadAsset,
            dlgtLoadAssetsFromPool loadAssetsFromPool,
            dlgtGetLocalPlayerCareer getLocalPlayerCareer,
            dlgtAddPublicClipName addPublicClipName,
            dlgtAddWeaponClipName addWeaponClipName,
            dlgtOpenCinemaPanel openCinemaPanel,
            dlgtHasWorldStateActiveScene hasWorldStateActiveScene,
            dlgtGetCameraUICinema getCameraUICinema,
            dlgtGetCinemaCurCamera getCinemaCurCamera,
            dlgtGetUIRootPixelSizeAdjustment getUIRootPixelSizeAdjustment,
            dlgtAddCinemaCustomRole addCinemaCustomRole,
            dlgtGetUIManagerCamera getUIManagerCamera,
            dlgtReadyPlayCutsceneCore readyPlayCutsceneCore,
            dlgtDealStopCutscene dealStopCutscene,
            dlgtAddCinemaLocalPlayer addCinemaLocalPlayer,
            dlgtSetCinemaCurCamera setCinemaCurCamera,
            dlgtLoadVFX loadVFX,
            dlgtUnloadVFX unloadVFX,
            dlgtGetPlizNames getPlizNames,
            dlgtSetNormalShader setNormalShader)
        {
            _CreateCinemaLocalPlayer = createCinemaLocalPlayer;
            _SyncLoadAsset = syncLoadAsset;
            _LoadAssetsFromPool = loadAssetsFromPool;
            _GetLocalPlayerCareer = getLocalPlayerCareer;
            _AddPublicClipName = addPublicClipName;
            _AddWeaponClipName = addWeaponClipName;
            _OpenCinemaPanel = openCinemaPanel;
            _HasWorldStateActiveScene = hasWorldStateActiveScene;
            _GetCameraUICinema = getCameraUICinema;
            _GetCinemaCurCamera = getCinemaCurCamera;
            _GetUIRootPixelSizeAdjustment = getUIRootPixelSizeAdjustment;
            _AddCinemaCustomRole = addCinemaCustomRole;
            _GetUIManagerCamera = getUIManagerCamera;
            _ReadyPlayCutsceneCore = readyPlayCutsceneCore;
            _DealStopCutscene = dealStopCutscene;
            _AddCinemaLocalPlayer = addCinemaLocalPlayer;
            _SetCinemaCurCamera = setCinemaCurCamera;
            _LoadVFX = loadVFX;
            _UnloadVFX = unloadVFX;
            _GetPlizNames = getPlizNames;
            _SetNormalShader = setNormalShader;
        }
    }
}
