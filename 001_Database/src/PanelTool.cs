/*
 * Static helpers for the role create/select screen and startup panels. FindCreatAndSelectBg finds
 * or builds a CreatePlayerBg hierarchy, turns its camera on, and fixes the camera's pose and field
 * of view for the screen aspect; the close method and lightmap loading work on the same setup. The
 * last selected role is remembered in PlayerPrefs under a key built from the stored account:
 * WriteRecordRoleID writes it, and DefaultSelectRoleData or SetDefaultSelectRole read it back
 * through LoadRecordRoleIndexIfExist to find that role's list index, falling back to 0. Other
 * helpers fit a sprite to the screen, set layers, play an animation once, check the cross-server
 * flag and mask or close the updating panel.
 */
using System.Collections.Generic;
using Network.Messages;
using UnityEngine;
using Common;
using System.Text;
using Locale;
using PelnoTra;

public static class PanelTool
{
    private const string _selectPLayerLightMap = "LightMaps/landing3/LightmapFar-0";
  

    #region 获取当前屏下Size
    /// <summary>
    /// giveRatio is activeScale + 0.2. A sprite relatively taller than the screen is fitted to the
    /// screen width, otherwise to the height, keeping its aspect. For example, with scale 1, a 1024
    /// by 512 sprite and a 1920 by 1080 screen: 0.5 &lt; 0.5625, so width = 1.2 * 1080 / 0.5 + 12 =
    /// 2604 and height = 1296 + 12 = 1308.
    /// </summary>
    public static void FitBackgroud(UISprite Bg)
    {
        float giveRatio = Common.CommonHelper.UIHelps.activeScale + 0.2f;
        if (null != Bg)
        {
            float h_w = (float)Bg.height / (float)Bg.width;
	        float s_w_h = (float)ScreenTool.height/(float)ScreenTool.width;

            if (h_w > s_w_h)
            {
                if (h_w > 0)
                {
                    Bg.height = (int)(h_w * (float)ScreenTool.width * giveRatio + giveRatio * 10);
                }
                Bg.width = (int)(ScreenTool.width * giveRatio + giveRatio * 10);
            }
            else
            {
                if (h_w > 0)
                {
                    Bg.width = (int)(giveRatio * ((float)ScreenTool.height) / h_w + giveRatio * 10);
                }
                Bg.height = (int)(ScreenTool.height * giveRatio + giveRatio * 10);
            }
        }
    }
    #endregion
    /// <summary>
    /// 获取并创建选角界面
    /// </summary>
    /// <returns></returns>
    public static GameObject FindCreatAndSelectBg(bool isCreateIfNull)
    {
        // GameObject.Find only finds active objects by name; with no match and isCreateIfNull
        // false, the method returns null.
        GameObject creatAndSelectBg = GameObject.Find("CreatePlayerBg");
        if(null == creatAndSelectBg && false == isCreateIfNull)
        {
            return null;
        }

        if(null == creatAndSelectBg)
        {
            // Builds the root with a BgCamera child (Camera tagged MainCamera plus
            // CameraViewPortRect) and empty PlayerList and DIYShowModel children, each with a
            // reset transform.
            creatAndSelectBg = new GameObject("CreatePlayerBg");
            UnityUtils.Reset(creatAndSelectBg.transform);

            GameObject bgCamera = new GameObject("BgCamera");
            bgCamera.transform.parent = creatAndSelectBg.transform;
            UnityUtils.Reset(bgCamera.transform);

            Camera cameraBg = bgCamera.AddComponent<Camera>();
            bgCamera.AddComponent<CameraViewPortRect>();
            cameraBg.tag = "MainCamera";
            cameraBg.cullingMask = 2138435039;

            GameObject playerList = new GameObject("PlayerList");
            playerList.transform.parent = creatAndSelectBg.transform;
            UnityUtils.Reset(playerList.transform);

            GameObject diyShowModel = new GameObject("DIYShowModel");
            diyShowModel.transform.parent = creatAndSelectBg.transform;
            UnityUtils.Reset(diyShowModel.transform);
        }

        // The camera is switched on on every call, whether the root was found or just built.
        OpenCreatAndSelectBgCamera(creatAndSelectBg);
        Camera creatAndSelectBgCamera = creatAndSelectBg.transform.Find("BgCamera").GetComponent<Camera>();
        if(null != creatAndSelectBgCamera)
        {
            creatAndSelectBgCamera.transform.localPosition = new Vector3(-493.5f, 6f, -316.8f);
            creatAndSelectBgCamera.transform.localEulerAngles = new Vector3(-2f, 154.5f, -1.399f);

             // 固定FOV，改变aspect
            float normalFov = Mathf.Atan(Mathf.Tan(Mathf.Deg2Rad * 30) * 1.7777778f /
                creatAndSelectBgCamera.aspect) * Mathf.Rad2Deg * 2;
            creatAndSelectBgCamera.fieldOfView = normalFov;
            // Any AudioListener on the camera object is destroyed.
            AudioListener audioC = creatAndSelectBgCamera.gameObject.GetComponent < AudioListener>();
            if (null != audioC)
            {
                Object.Destroy(audioC);
            }
        }
        Camera creatAndSelectBgCamera2 = UIManager.Instance.Camera3D;

        return creatAndSelectBg;
    }

    private static void OpenCreatAndSelectBgCamera(GameObject creatAndSelectBg)
    {
        OpenOrCloseCreatAndSelectBgCamera(creatAndSelectBg, true);
    }

    public static void CloseCreatAndSelectBgCamera(GameObject creatAndSelectBg)
    {
        OpenOrCloseCreatAndSelectBgCamera(creatAndSelectBg, false);
    }

    /// <summary>
    /// A null root or a missing BgCamera child is ignored.
    /// </summary>
    private static void OpenOrCloseCreatAndSelectBgCamera(GameObject creatAndSelectBg, bool openOrClose)
    {
        if(null != creatAndSelectBg)
        {
            Transform BgCamera = creatAndSelectBg.transform.Find("BgCamera");
            if(null != BgCamera)
            {
                BgCamera.gameObject.SetActive(openOrClose);
            }
        }
    }

    /// <summary>
    /// Applies the asset as the only lightmap, and only when it loads as a Texture2D.
    /// </summary>
    public static void LoadCreatAndSelectBgLightMap(string lightmapName)
    {
        Object res = Res.ResManager.Instance.LoadAsset(lightmapName, null);
        if (null != res)
        {
            Texture2D tex = res as Texture2D;
            if (null != tex)
            {
                Scene.ApplyLightMap(new List<Texture2D> { tex }, null);
            }
        }
    }

    /// <summary>
    /// 设置3D摄像机中的控件的层级与位置
    /// </summary>
    /// <param name="targetGo">目标物体</param>
    /// <param name="position">目标位置</param>
    /// <param name="layer">目标层级</param>
    private static void SetMessageBoxIn3DCamrea(Transform targetGo, Vector3 position, int layer = -1)
    {
        if (null != targetGo)
        {
            // A layer of -1 leaves the layers unchanged and only moves the object.
            if (-1 != layer)
            {
                UnityUtils.SetLayerRecursively(targetGo, layer, true);
            }

            targetGo.localPosition = position;
        }
    }

    public static void ModifyPlayerLayer(Transform Obj)
    {
        if (null != Obj)
        {
            // Sets the UIRole layer on the object and, recursively, its children.
            UnityUtils.SetLayerRecursively(Obj, PelroTo.LayerUtils.UIRole, true);
        }
    }

    public static void PlayAnimation(Animation animation, string animationName)
    {
        AnimationState state = animation[animationName];
        if (null != state)
        {
            // Only a speed of exactly 1 is raised to 1.1, so repeated calls do not compound; a
            // missing state plays nothing.
            if(state.speed==1)
            {
                state.speed = state.speed*1.1f;
            }
            state.wrapMode = WrapMode.Once;
            animation.Play(animationName);
        }
    }

    public static UserPlayerData DefaultSelectRoleData(List<UserPlayerData> RoleDataList)
    {
        if (null != RoleDataList)
        {
            int defaultIndex = -1;
            defaultIndex = LoadRecordRoleIndexIfExist(RoleDataList);
            // Uses the remembered role's index, or 0 when none matches, so the list must not be
            // empty.
            return RoleDataList[defaultIndex == -1 ? 0 : defaultIndex];
        }

        return null;
    }

    public static int SetDefaultSelectRole(List<UserPlayerData> RoleDataList)
    {
        int defaultIndex = -1;
            // A null list gives 0, because the match search returns -1 for it.
            defaultIndex = LoadRecordRoleIndexIfExist(RoleDataList);
            return defaultIndex == -1 ? 0 : defaultIndex;
    }

    /// <summary>
    /// 获取上次选择的角色存储ID，并匹配相应角色在列表中的index
    /// </summary>
    /// <param name="RoleDataList"></param>
    private static int LoadRecordRoleIndexIfExist(List<UserPlayerData> RoleDataList)
    {
        ulong preRoleID = SeekRoleIDOfTheAccount();

        // 0 means no stored ID or one that did not parse, which gives -1.
        if (0 != preRoleID)
        {
            return MatchRoleAccordingID(preRoleID, RoleDataList);
        }

        return -1;
    }

    private static int MatchRoleAccordingID(ulong defaultRoleID, List<UserPlayerData> RoleDataList)
    {
        if (null != RoleDataList)
        {
            // Returns the first role whose ID matches, or -1.
            for (int i = 0; i < RoleDataList.Count; ++i)
            {
                if (RoleDataList[i].m_roleID == defaultRoleID)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    public static ulong SeekRoleIDOfTheAccount()
    {
        string roleIDStr = PlayerPrefs.GetString(BuildPreRoleIDStr());
        ulong roleID = 0;
        if (!(string.IsNullOrEmpty(roleIDStr)))
        {
            // On a failed parse, TryParse sets roleID to 0.
            ulong.TryParse(roleIDStr, out roleID);
        }

        return roleID;
    }

    public static string BuildPreRoleIDStr()
    {
        StringBuilder sb = StringUtils.newStringBuilder;
        // The key is the account string stored in PlayerPrefs followed by "PreID", so account
        // "abc" gives "abcPreID"; each account keeps its own last role.
        sb.Append(PlayerPrefs.GetString(GamePlayerSettings.Player_string_Account.ToString()));
        sb.Append("PreID");
        return sb.ToString();
    }

    public static void WriteRecordRoleID(ulong roleID)
    {
        PlayerPrefs.SetString(BuildPreRoleIDStr(), roleID.ToString());
        // Save writes the preference to disk immediately.
        PlayerPrefs.Save();
    }

    public static void HideAllChild(Transform parent)
    {
        // Deactivates only direct children; deeper descendants keep their own active flag.
        for (int i = 0; i < parent.childCount; ++i)
        {

            parent.GetChild(i).gameObject.SetActive(false);
        }
    }

    public static bool IsInCross(bool showTips = false)
    {
        RolePropertyComponent r = LPersistentData.props;
        // True only when properties exist and the CrossFlaging value is 1, optionally showing a
        // system prompt.
        if (r != null && r.GetBaseProp<int>(RolebaseAttribute.CrossFlaging) == 1)
        {
            if (showTips)
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.otherserver_strings_1));
            return true;
        }
        return false;
    }

    public static void MaskUpdatingPanel(bool set = true)
    {
        //主界面构成后就不需要更新界面了
        try
        {
            // True hides the labels and bar and shows the welcome title; false closes the
            // UpdatingPanel. Any exception is caught and discarded.
            if (set)
            {
                var activeUI = Singleton<SinglePanelMgr>.Instance.updatingPanel;
                if (activeUI != null)
                {
                    activeUI.HideLabels();
                    activeUI.ShowProgressBar(false);
                    activeUI.SetTitle(TextManager.GetText_S(TextDef.welcome));
                }
            }
            else
            {
                Common.CommonHelper.UIHelps.CloseOpenedUIPanel<UpdatingPanel>();
            }
        }
        catch (System.Exception)
        {
        }
    }
}
