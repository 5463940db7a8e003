/*
 * Pins head icons of other roles to the screen border so their direction shows when they are off
 * screen or far away. Open stores the role list in the static mRoles, and once loaded the panel
 * creates one head per role named after its id; UpdatePos then matches heads to a new list by
 * parsing those names, moving matches through SetImg and destroying heads with no match. SetImg
 * projects a role's ground position to the screen and either hides the head or calls
 * SetImgPosition, which pushes the direction from the screen centre out to a rectangle inset from
 * the edges. Downloaded head pictures replace the sprite through OnPicDownloadHandler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network.Messages;
using Database;
using Common;
using UICommon;
using Database;
using Network.Messages;
using Friends;
using PelnoTra;

public class ShowHeadPanel : UIScene 
{
	/// <summary>
	/// The camera is read once, when the panel object is constructed, and kept from then on.
	/// </summary>
	private UnityEngine.Camera m_camera = WorldState.activeScene.camera;
    /// <summary>
    /// These starting half sizes are replaced in Initialize with the GameSize halves minus 30.
    /// </summary>
    float m_screenHalfWidth = ScreenTool.width / 2 - 20 ;
    float m_screenHalfHeight = ScreenTool.height / 2 - 20;
    /// <summary>
    /// Static so Open can store the list before the panel exists; CreateMonsterImg reads it once
    /// resources are loaded.
    /// </summary>
    static List<AliveRolePos> mRoles;
    /// <summary>
    /// World height used for every role position, taken from the local player at load time, because
    /// AliveRolePos gives only m_x and m_y on the ground plane, with m_y used as world z.
    /// </summary>
    float m_y;
    Transform m_offset;
    GameObject headTmp;
    int m_curSchedule;
    /// <summary>
    /// NGUI root scale applied to the computed border position to turn screen pixels into UI local
    /// units.
    /// </summary>
    float m_pixelSizeAdjustmen;


    Vector3[] m_curSchedulePos = new Vector3[5];

    /// <summary>
    /// Corners of the inset rectangle centred on the screen, in pixels.
    /// </summary>
    Vector2 topRight = Vector2.zero;
    Vector2 topLeft = Vector2.zero;
    Vector2 bottomLeft = Vector2.zero;
    Vector2 bottomRight = Vector2.zero;

    /// <summary>
    /// Corner directions in degrees, counterclockwise from +x. With a half size of 400 by 300:
    /// angle1 ≈ 36.87, angle2 ≈ 143.13, angle3 ≈ 216.87, angle4 ≈ 323.13.
    /// </summary>
    float angle1;
    float angle2;
    float angle3;
    float angle4;

    /// <summary>
    /// World distance beyond which an on-screen role still gets a border head;
    /// copyMapmonsterposition_range overrides it.
    /// </summary>
    float m_distance = 20;

    public static ShowHeadPanel Open(List<AliveRolePos> roles)
    {
        // The list is stored before the lookup, so both a new panel and a reactivated one see it.
        mRoles = roles;
        ShowHeadPanel tPanel = Common.UIManager.Instance.FindUISceneByType<ShowHeadPanel>();
		if (tPanel == null)
        {
            tPanel = Common.UIManager.Instance.OpenScene<ShowHeadPanel>("UI/Panel/BattleRoyalePanel/ShowHeadPanel", false, true);
        }
        else
        {
			tPanel.gameObject.SetActive( true );
        }
        return tPanel;
    }

    public static void Close()
    {
        ShowHeadPanel tPanel = Common.UIManager.Instance.FindUISceneByType<ShowHeadPanel>();
        if (tPanel != null)
        {
            Common.UIManager.Instance.CloseScene(tPanel);
        }
    }

    protected override void OnUIResLoaded()
    {
        PelnoTra.LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
        if (localPlayer != null)
        {
            m_y = localPlayer.transform.position.y;
        }
        base.OnUIResLoaded();
        m_offset = _rootTransform.FindChild("Anchor/Offset");
        headTmp = _rootTransform.FindChild("Anchor/tmp").gameObject;
        Initialize();
        // Heads are created before the download subscription; InitHead picks up any picture that
        // is already cached.
        CreateMonsterImg();
        Singleton<RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
    }

    public void UpdatePos(List<AliveRolePos> roles)
    {
        // Only heads already created are moved or removed here; a role that was absent at creation
        // gets no head.
        mRoles = roles;
        if (mRoles == null) return;
        Transform tran = null;
        ulong monsterID = 0;
        for (int i = 0; i < m_offset.childCount; i++)//图片数量应该小于等于怪物数量
        {
            tran = m_offset.GetChild(i);
            // Child names must be the role id strings written by CreateMonsterImg; any other child
            // name makes Parse throw.
            monsterID = System.UInt64.Parse(tran.name);
            if (mRoles == null)//当怪物都死光时
            {
                DestroyMonsterImg(monsterID);
                continue;
            }
            // j counts roles that did not match, so reaching mRoles.Count means the id is absent:
            // with 3 roles and no match, j ends at 3 and the head is destroyed.
            int j = 0;
            for (int k = 0; k < mRoles.Count; k++)
            {
                if (monsterID == mRoles[k].m_id)
                {
                    SetImg(tran.gameObject, new Vector3(mRoles[k].m_x,m_y, mRoles[k].m_y));
                    break;
                }
                j++;
            }
            if (j == mRoles.Count)//已经死了
            {
                // Destroy takes effect at the end of the frame, so childCount and the indexes stay
                // stable for the rest of this loop.
                DestroyMonsterImg(monsterID);
                continue;
            }
        }
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();

        if (Singleton<RoleHeadPicManager>.Instance != null)
        {
            Singleton<RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }

    void Initialize()
    {
        // The 30-pixel inset keeps heads inside the visible border.
        m_screenHalfWidth = ScreenTool.GameSize.x / 2 - 30;
        m_screenHalfHeight = ScreenTool.GameSize.y / 2 - 30;


        UIRoot root = Common.UIManager.Instance.root.GetComponent<UIRoot>();
        m_pixelSizeAdjustmen = root.pixelSizeAdjustment;


        topRight = new Vector2(m_screenHalfWidth,m_screenHalfHeight);
        topLeft = new Vector2(-m_screenHalfWidth, m_screenHalfHeight);
        bottomLeft = new Vector2(-m_screenHalfWidth, -m_screenHalfHeight);
        bottomRight = new Vector2(m_screenHalfWidth, -m_screenHalfHeight);

        // acos of the dot with +x yields only 0 to 180 degrees; for the lower corners, 360 minus
        // it gives the full-circle angle.
        angle1 = Mathf.Acos(Vector2.Dot(topRight.normalized, Vector2.right)) * Mathf.Rad2Deg;
        angle2 = Mathf.Acos(Vector2.Dot(topLeft.normalized, Vector2.right)) * Mathf.Rad2Deg;
        angle3 =  360-Mathf.Acos(Vector2.Dot(bottomLeft.normalized, Vector2.right)) * Mathf.Rad2Deg;
        angle4 = 360 - Mathf.Acos(Vector2.Dot(bottomRight.normalized, Vector2.right)) * Mathf.Rad2Deg;

        Database.Cfgglobalsetup globalInfo = Database.Cfgglobalsetup.Get("copyMapmonsterposition_range");
        if (globalInfo != null && globalInfo.setpara != null)
        {
            // Parse throws if the setting is not a number.
            m_distance = System.Single.Parse(globalInfo.setpara);
        }
    }
    
    void SetImg(GameObject img, Vector3 pos)
    {
        // The z of the screen point is its depth along the camera view, negative when the point is
        // behind the camera.
        Vector3 screenPos = m_camera.WorldToScreenPoint(pos);
        Vector3 selfPos = PelnoTra.LPersistentData.localPlayer.position;
        Debug.Log(pos +"        "+Vector3.Distance(selfPos,pos) + "        " + screenPos);
        if (screenPos.x < ScreenTool.activeMinWidth || screenPos.x > ScreenTool.activeMaxWidth || screenPos.y < ScreenTool.activeMinHeight || screenPos.y > ScreenTool.activeMaxHeight)//超出屏幕外显示
        {
            if (!img.activeSelf) img.SetActive(true);
            SetImgPosition(img.transform, screenPos);
            return;
        }

        // On screen but beyond m_distance, the head is shown, and isInScreen is set only for z >=
        // 0. Within m_distance the head is hidden.
        if (Vector3.Distance(selfPos, pos) > m_distance)//在屏幕内，远距离显示
        {
            if (!img.activeSelf) img.SetActive(true);
            if (screenPos.z < 0)//在屏幕内侧
            {
                SetImgPosition(img.transform, screenPos);
            }
            else
            {
                SetImgPosition(img.transform, screenPos, true);
            }
            return;
        }

        //屏幕内显示
        if (img.activeSelf) img.SetActive(false);
    }

    private void SetImgPosition(Transform img, Vector3 monsterPos,bool isInScreen = false)
    {
        Vector2 dis = Vector2.zero;
        Vector3 finalPos = Vector2.zero;
        if (monsterPos.z >= 0)
        {
            // dis is the offset from the screen centre in pixels; for points behind the camera it
            // is negated, since their projection lands mirrored through the centre.
            dis = new Vector2(monsterPos.x - ScreenTool.width / 2, monsterPos.y - ScreenTool.height / 2);
        }
        else
        {
            dis = new Vector2(-(monsterPos.x - ScreenTool.width / 2), -(monsterPos.y - ScreenTool.height / 2));
        }
                          

        // An unsigned angle from 0 to 180; the dis.y < 0 branches turn it into 180 to 360.
        float angle = Mathf.Acos(Vector2.Dot(dis.normalized, Vector2.right)) * Mathf.Rad2Deg;

        if (isInScreen)
        {
            if (dis.x != 0)
            {
                if (dis.y > 0)
                {
                    // Similar triangles project the direction onto the edge it crosses. With a
                    // half size of 400 by 300 and dis = (200, 100): angle ≈ 26.57 < angle1, so x =
                    // 400 and y = 400 × 100 / 200 = 200.
                    if (angle < angle1 && angle > 0)
                    {
                        finalPos = new Vector3(m_screenHalfWidth,
                            m_screenHalfWidth * dis.y / dis.x);
                    }
                    else if (angle > angle1 && angle < angle2)
                    {
                        finalPos = new Vector3(m_screenHalfHeight * dis.x / dis.y,
                            m_screenHalfHeight);
                    }
                    else if (angle > angle2 && angle < 180)
                    {
                        finalPos = new Vector3(-m_screenHalfWidth,
                             - m_screenHalfWidth * dis.y / dis.x);
                    }
                }
                else if (dis.y < 0)
                {
                    angle = 360 - angle;
                    // An angle exactly equal to a corner angle matches no branch, and finalPos
                    // stays at the centre.
                    if (angle > 180 && angle < angle3)
                    {
                        finalPos = new Vector3(-m_screenHalfWidth,
                            -m_screenHalfWidth * dis.y / dis.x);
                    }
                    else if (angle > angle3 && angle < angle4)
                    {
                        finalPos = new Vector3(-m_screenHalfHeight * dis.x / dis.y,
                            -m_screenHalfHeight);
                    }
                    else if (angle > angle4 && angle < 360)
                    {
                        finalPos = new Vector3(m_screenHalfWidth,
                            m_screenHalfWidth * dis.y / dis.x);
                    }
                }
                else
                {
                    // dis.y == 0 puts the head at the middle of the left or right edge.
                    finalPos = new Vector3(m_screenHalfWidth * (dis.x > 0 ? 1 : -1), 0);
                }
            }
            else//x=0
            {
                // With isInScreen set, a zero x offset always goes to the top edge, whatever the
                // sign of dis.y.
                finalPos = new Vector3(0, m_screenHalfHeight);
            }
            img.localPosition = finalPos * m_pixelSizeAdjustmen;

            return;
        }

        // Same sector choice as the isInScreen branch; it differs only for a zero x offset.
        if (dis.x != 0)
        {
            if (dis.y > 0)
            {
                if (angle < angle1 && angle > 0)
                {
                    finalPos = new Vector3(m_screenHalfWidth,
                        m_screenHalfWidth * dis.y / dis.x);
                }
                else if (angle > angle1 && angle < angle2)
                {
                    finalPos = new Vector3(m_screenHalfHeight * dis.x / dis.y,
                        m_screenHalfHeight);
                }
                else if (angle > angle2 && angle < 180)
                {
                    finalPos = new Vector3(-m_screenHalfWidth,
                        -m_screenHalfWidth * dis.y / dis.x);
                }
            }
            else if (dis.y < 0)
            {
                angle = 360 - angle;
                if (angle > 180 && angle < angle3)
                {
                    finalPos = new Vector3(-m_screenHalfWidth,
                        -m_screenHalfWidth * dis.y / dis.x);
                }
                else if (angle > angle3 && angle < angle4)
                {
                    finalPos = new Vector3(-m_screenHalfHeight * dis.x / dis.y,
                        -m_screenHalfHeight);
                }
                else if (angle > angle4 && angle < 360)
                {
                    finalPos = new Vector3(m_screenHalfWidth,
                        m_screenHalfWidth * dis.y / dis.x);
                }

            }
            else
            {
                finalPos = new Vector3(m_screenHalfWidth * (dis.x > 0 ? 1 : -1), 0);
            }
        }
        else//x=0
        {
            // Top or bottom by the sign of dis.y; a dis.y of 0 also lands at the bottom.
            finalPos = new Vector3(0, m_screenHalfHeight * (dis.y > 0 ? 1 : -1));
        }
        img.localPosition = finalPos * m_pixelSizeAdjustmen;
    }

    public void CreateMonsterImg()
    {
        Transform tran = null;
        if (mRoles == null) return; 
        AliveRolePos roles = null;
        for (int i = 0; i < mRoles.Count; i++)
        {
            roles = mRoles[i];
            // Each head is named with the role id string; UpdatePos, DestroyMonsterImg and
            // OnPicDownloadHandler find heads by parsing it back.
            tran = NGUITools.AddChild(m_offset.gameObject, headTmp).transform;
            tran.name = roles.m_id.ToString();
            InitHead(roles.m_race, roles.m_sex, (int)roles.m_career, roles.m_head, roles.m_id,
                tran.Find("icon").GetComponent<UISprite>(), tran.Find("texture").GetComponent<UITexture>());
        }
    }

    public void DestroyMonsterImg(UInt64 id)
    {
        for (int i = 0; i < m_offset.childCount; i++)
        {
            // Removes only the first head with this id.
            if (id == System.UInt64.Parse(m_offset.GetChild(i).name))
            {
                UnityEngine.GameObject.Destroy(m_offset.GetChild(i).gameObject);
                return;
            }
        }
    }

    void InitHead(int race, int sex, int career, int head, UInt64 roleID, UISprite icon, UITexture headTex)
    {
        // The sprite is set first as the fallback whenever no picture is cached.
        PlayerCareer.SetHeadIcon(race, sex, career, head, icon);

        Texture2D headTexture = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(roleID);
        if (headTexture != null)
        {
            icon.gameObject.SetActive(false);
            headTex.gameObject.SetActive(true);
            headTex.mainTexture = headTexture;
        }
        else
        {
            icon.gameObject.SetActive(true);
            headTex.gameObject.SetActive(false);
        }
    }

    void OnPicDownloadHandler(ulong id)
    {
        ulong goalId;
        Transform tran = null;
        for (int i = 0; i < m_offset.childCount; i++)
        {
            tran = m_offset.GetChild(i);
            if (tran == null) continue;
            // Only the first head whose parsed name equals the downloaded id is updated.
            goalId = ulong.Parse(tran.name);
            if (id == goalId)
            {
                Texture2D tex = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(id);
                UITexture goalTex = tran.Find("texture").GetComponent<UITexture>();
                GameObject goalIcon = tran.FindChild("icon").gameObject;
                // If the picture is still not cached, the head falls back to its sprite.
                if (tex != null && goalTex != null)
                {
                    goalIcon.SetActive(false);
                    goalTex.gameObject.SetActive(true);
                    goalTex.mainTexture = tex;
                }
                else
                {
                    goalIcon.SetActive(true);
                    goalTex.gameObject.SetActive(false);
                }

                break;
            }
        }
    }
}
