/*
 * Shows edge-of-screen hint icons for the entities of the current map stage, and hosts the ground
 * path arrows. Entities are registered through the static Add and Remove, which act only while the
 * panel exists. Each entity gets a sprite cloned from a hidden template and kept in a static list.
 * Every frame, OnUpdate projects each entity's world position and SetImg decides whether its icon
 * shows, while SetImgPosition clamps the icon to a rectangle inset from the screen edge.
 * SetCurSchedule drops icons from other stages and loads the stage's fallback positions, which
 * also become the PathHintMgr target.
 */
using Common;
using Database;
using PelnoTra;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;

public class CopyHintPanel : UIScene
{
    /// <summary>
    /// Taken once when the panel object is built, so projection keeps using the camera of the scene
    /// that was active at that moment.
    /// </summary>
    private Camera m_camera = WorldState.activeScene.camera;

    /// <summary>
    /// Zero-based stage index, because SetCurSchedule stores its argument minus one. New icon
    /// entries are tagged with this value.
    /// </summary>
    private static int m_curSchedule = 0;
    /// <summary>
    /// Fallback world positions for entities whose game object is gone: the stage point plus four
    /// points 2 units off it diagonally. SetCurSchedulePosition fills them.
    /// </summary>
    private static Vector3[] m_curSchedulePos = new Vector3[5];
    /// <summary>
    /// Multiplier from screen pixels to UI local units, read from the UIRoot in Initialize.
    /// </summary>
    private static float m_pixelSizeAdjustmen = 0;
    /// <summary>
    /// One icon entry. The id holds Entity.code and is the key for replacing and removing;
    /// scheduleId is the stage index at the time the entry was last created or refreshed.
    /// </summary>
    private struct EntityImg
    {
        public ulong id;
        public Entity monster;
        public GameObject obj;
        public int scheduleId;

        public EntityImg(ulong _id, GameObject _obj, Entity _monster, int _scheduleId = 0)
        {
            id = _id;
            obj = _obj;
            monster = _monster;
            scheduleId = _scheduleId;
        }
    }

    /// <summary>
    /// Static so the static Add, Remove and SetCurSchedule can reach it. OnStart replaces it with
    /// an empty list each time the panel starts.
    /// </summary>
    private static List<EntityImg> m_imgList = new List<EntityImg>();
    /// <summary>
    /// Placeholder half-size only; Initialize overwrites both values with the game size halved
    /// minus 30.
    /// </summary>
    private float m_screenHalfWidth = ScreenTool.width / 2 - 20;
    private float m_screenHalfHeight = ScreenTool.height / 2 - 20;

    /// <summary>
    /// Static because the static CreateMonsterImg parents its clones under m_offset and copies
    /// m_imgTemplate.
    /// </summary>
    private static Transform m_offset;
    private static UISprite m_imgTemplate;
    private GameObject m_pathHint;

    /// <summary>
    /// Corners of the inset rectangle, centred on the screen and built in Initialize.
    /// </summary>
    private Vector2 topRight = Vector2.zero;
    private Vector2 topLeft = Vector2.zero;
    private Vector2 bottomLeft = Vector2.zero;
    private Vector2 bottomRight = Vector2.zero;
    /// <summary>
    /// Corner directions in degrees, measured anticlockwise from +x; SetImgPosition compares
    /// against them to pick the edge an icon sits on.
    /// </summary>
    private float angle1;
    private float angle2;
    private float angle3;
    private float angle4;
    /// <summary>
    /// World distance from the player beyond which an on-screen entity still gets an edge icon. It
    /// stays 20 unless config overrides it.
    /// </summary>
    private float m_distance = 20;

    /// <summary>
    /// Reuses an already-open panel by reactivating it, otherwise opens it from its resource path;
    /// either way the instance is returned.
    /// </summary>
    public static CopyHintPanel Open()
    {
        CopyHintPanel scene = UIManager.Instance.FindUISceneByType<CopyHintPanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<CopyHintPanel>("UI/Panel/CopyHintPanel/CopyHintPanel", false);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }

        return scene;
    }

    public static void Close()
    {
        CopyHintPanel scene = UIManager.Instance.FindUISceneByType<CopyHintPanel>();
        if (scene != null)
        {
            UIManager.Instance.CloseScene(scene);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        // Resolves the child nodes once the UI resources exist; OnStart and the static icon
        // methods depend on these being set.
        m_offset = _rootTransform.FindChild("Anchor/Offset");
        m_imgTemplate = m_offset.FindChild("Monster").GetComponent<UISprite>();
        m_pathHint = m_offset.FindChild("PathHint").gameObject;
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Deactivating the template makes every clone start inactive, since Instantiate copies the
        // active state; SetImg turns clones on only when they are needed.
        m_imgTemplate.gameObject.SetActive(false);
        // The path arrows are driven by this component on the PathHint child, so it lives and dies
        // with the panel.
        m_pathHint.AddComponent<PathHintMgr>();
        m_imgList = new List<EntityImg>();
        Initialize();
    }

   

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (m_imgList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_imgList.Count; i++)
        {
            EntityImg img = m_imgList[i];
            Vector3 monsterPos = Vector3.zero;
            // An entity without a game object is pointed at a stage fallback point. The first five
            // entries get one point each, and later entries share the stage point itself.
            if (img.monster.gameObject == null)
            {
                if (i < 5)
                {
                    monsterPos = m_curSchedulePos[i];
                }
                else
                {
                    monsterPos = m_curSchedulePos[0];
                }
            }
            else
            {
                monsterPos = img.monster.position;
            }

            SetImg(img.obj, monsterPos);
        }
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    private void Initialize()
    {
        // With a 1280 by 720 game size the half extents are 610 and 330, which gives angle1 ≈
        // 28.4, angle2 ≈ 151.6, angle3 ≈ 208.4 and angle4 ≈ 331.6 degrees.
        m_screenHalfWidth = ScreenTool.GameSize.x / 2 - 30;
        m_screenHalfHeight = ScreenTool.GameSize.y / 2 - 30;
        m_pixelSizeAdjustmen = UIManager.Instance.root.GetComponent<UIRoot>().pixelSizeAdjustment;
        topRight = new Vector2(m_screenHalfWidth, m_screenHalfHeight);
        topLeft = new Vector2(-m_screenHalfWidth, m_screenHalfHeight);
        bottomLeft = new Vector2(-m_screenHalfWidth, -m_screenHalfHeight);
        bottomRight = new Vector2(m_screenHalfWidth, -m_screenHalfHeight);
        angle1 = Mathf.Acos(Vector2.Dot(topRight.normalized, Vector2.right)) * Mathf.Rad2Deg;
        angle2 = Mathf.Acos(Vector2.Dot(topLeft.normalized, Vector2.right)) * Mathf.Rad2Deg;
        // Acos of the dot with +x only spans 0 to 180 degrees, so the two lower corners are moved
        // into 180 to 360 by subtracting from 360.
        angle3 = 360 - Mathf.Acos(Vector2.Dot(bottomLeft.normalized, Vector2.right)) * Mathf.Rad2Deg;
        angle4 = 360 - Mathf.Acos(Vector2.Dot(bottomRight.normalized, Vector2.right)) * Mathf.Rad2Deg;

        Cfgglobalsetup dis = Cfgglobalsetup.Get("copyMapmonsterposition_range");
        // A missing entry or an entry without setpara keeps the default distance of 20.
        if (dis != null && dis.setpara != null)
        {
            m_distance = float.Parse(dis.setpara);
        }
    }

    /// <summary>
    /// Shows an icon for an entity projected outside the active screen area, and for an on-screen
    /// entity farther than m_distance from the local player; a near on-screen entity has its icon
    /// hidden. Example with m_distance 20: an entity in view 25 units away gets an edge icon, while
    /// one 15 units away gets none.
    /// </summary>
    private void SetImg(GameObject img, Vector3 pos)
    {
        Vector3 monsterPos = m_camera.WorldToScreenPoint(pos);
        Vector3 playerPos = LPersistentData.localPlayer.position;
        // ScreenTool's active bounds, not the full screen size, decide what counts as visible.
        if (monsterPos.x < ScreenTool.activeMinWidth || monsterPos.x > ScreenTool.activeMaxWidth ||
            monsterPos.y < ScreenTool.activeMinHeight || monsterPos.y > ScreenTool.activeMaxHeight)
        {
            if (!img.activeSelf)
            {
                img.SetActive(true);
            }
            SetImgPosition(img.transform, monsterPos);
        }
        else
        {
            if (Vector3.Distance(playerPos, pos) > m_distance)
            {
                if (!img.activeSelf)
                {
                    img.SetActive(true);
                }
                // A negative z means the point is behind the camera. SetImgPosition mirrors such
                // points, and is told isInScreen only for points in front.
                if (monsterPos.z < 0)
                {
                    SetImgPosition(img.transform, monsterPos);
                }
                else
                {
                    SetImgPosition(img.transform, monsterPos, true);
                }
            }
            else
            {
                if (img.activeSelf)
                {
                    img.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Places the icon on the border of the inset rectangle, along the ray from the screen centre
    /// toward the entity. The ray's angle against the corner angles picks the edge, and similar
    /// triangles give the other coordinate. Example with half extents 610 and 330: offset (100, 20)
    /// has angle 11.3 degrees, below angle1, so the icon goes to (610, 610 * 20 / 100) = (610,
    /// 122). Offset (100, 200) has angle 63.4, between angle1 and angle2, so it goes to (330 * 100
    /// / 200, 330) = (165, 330).
    /// </summary>
    private void SetImgPosition(Transform img, Vector3 monsterPos, bool isInScreen = false)
    {
        Vector2 pos = Vector2.zero;
        Vector3 modelpos = Vector2.zero;
        // The offset is taken from the screen centre. For points behind the camera it is negated,
        // because their projection comes out mirrored through the centre.
        if (monsterPos.z >= 0)
        {
            pos = new Vector2(monsterPos.x - ScreenTool.width / 2, monsterPos.y - ScreenTool.height / 2);
        }
        else 
        {
            pos = new Vector2 (-(monsterPos.x - ScreenTool.width / 2), -(monsterPos.y - ScreenTool.height / 2));
        }


        // Acos gives 0 to 180 degrees whatever the sign of y, so the lower half is handled below
        // by turning the angle into 360 minus it.
        float angle = Mathf.Acos(Vector2.Dot(pos.normalized, Vector2.right)) * Mathf.Rad2Deg;

        if(isInScreen)//在屏幕内
        {
            if (pos.x != 0)
            {
                if (pos.y > 0)
                {
                    if (angle < angle1 && angle > 0)
                    {
                        modelpos = new Vector3(m_screenHalfWidth, m_screenHalfWidth * pos.y / pos.x);
                    }
                    else if (angle > angle1 && angle < angle2)
                    {
                        modelpos = new Vector3(m_screenHalfHeight * pos.x / pos.y, m_screenHalfHeight);
                    }
                    else if (angle > angle2 && angle < 180)
                    {
                        // On the left edge pos.x is negative, so negating the ratio keeps y on the
                        // same side as pos.y.
                        modelpos = new Vector3(-m_screenHalfWidth, -m_screenHalfWidth * pos.y / pos.x);
                    }
                }
                else if (pos.y < 0)
                {
                    angle = 360 - angle;
                    if (angle > 180 && angle < angle3)
                    {
                        modelpos = new Vector3(-m_screenHalfWidth, -m_screenHalfWidth * pos.y / pos.x);
                    }
                    else if (angle > angle3 && angle < angle4)
                    {
                        modelpos = new Vector3(-m_screenHalfHeight * pos.x / pos.y, -m_screenHalfHeight);
                    }
                    else if (angle > angle4 && angle < 360)
                    {
                        modelpos = new Vector3(m_screenHalfWidth, m_screenHalfWidth * pos.y / pos.x);
                    }
                }
                else
                {
                    modelpos = new Vector3(m_screenHalfWidth * pos.x > 0 ? 1 : -1, 0);
                }
            }
            else
            {
                modelpos = new Vector3(0, m_screenHalfHeight);
            }

            // Scaling by pixelSizeAdjustment turns the pixel offset into local units under the UI
            // root.
            img.localPosition = modelpos * m_pixelSizeAdjustmen;
        }
        else
        {
            if (pos.x != 0)
            {
                if (pos.y > 0)
                {
                    if (angle < angle1 && angle > 0)
                    {
                        modelpos = new Vector3(m_screenHalfWidth, m_screenHalfWidth * pos.y / pos.x);
                    }
                    else if (angle > angle1 && angle < angle2)
                    {
                        modelpos = new Vector3(m_screenHalfHeight * pos.x / pos.y, m_screenHalfHeight);
                    }
                    else if (angle > angle2 && angle < 180)
                    {
                        modelpos = new Vector3(-m_screenHalfWidth, -m_screenHalfWidth * pos.y / pos.x);
                    }
                }
                else if (pos.y < 0)
                {
                    angle = 360 - angle;
                    if (angle > 180 && angle < angle3)
                    {
                        modelpos = new Vector3(-m_screenHalfWidth, -m_screenHalfWidth * pos.y / pos.x);
                    }
                    else if (angle > angle3 && angle < angle4)
                    {
                        modelpos = new Vector3(-m_screenHalfHeight * pos.x / pos.y, -m_screenHalfHeight);
                    }
                    else if (angle > angle4 && angle < 360)
                    {
                        modelpos = new Vector3(m_screenHalfWidth, m_screenHalfWidth * pos.y / pos.x);
                    }
                }
                else
                {
                    modelpos = new Vector3(m_screenHalfWidth * pos.x > 0 ? 1 : -1, 0);
                }
            }
            else
            {
                modelpos = new Vector3(0, m_screenHalfHeight * pos.y > 0 ? 1 : -1);
            }
            img.localPosition = modelpos * m_pixelSizeAdjustmen;
        }
    }

    /// <summary>
    /// A known code reuses the existing icon object and only refreshes the entity and stage tag, so
    /// adding the same entity again never makes a second icon. A new code clones the template under
    /// m_offset and picks the sprite by entity type. Monster types other than boss and normal, and
    /// other entity types, keep the template's sprite.
    /// </summary>
    private static void CreateMonsterImg(Entity monster)
    {
        for (int i = 0; i < m_imgList.Count; i++)
        {
            if (m_imgList[i].id == monster.code)
            {
                EntityImg temp = new EntityImg(monster.code, m_imgList[i].obj, monster, m_curSchedule);
                m_imgList[i] = temp;
                return;
            }
        }

        var image = GameObject.Instantiate(m_imgTemplate.gameObject, m_offset) as GameObject;
        var uiSprite = image.GetComponent<UISprite>();
        if (monster is Monster)
        {
            Monster obj = monster as Monster;
            if (obj.m_monsterType == MonsterType.Boss)
            {
                UIResourPath.SetTragetHead(TargetDefine.Boss, uiSprite);
            }
            else if (obj.m_monsterType == MonsterType.Normal)
            {
                UIResourPath.SetTragetHead(TargetDefine.Monster, uiSprite);
            }
        }
        else if (monster is MissionObject)
        {
            UIResourPath.SetTragetHead(TargetDefine.Atcion, uiSprite);
        }

        var temp1 = new EntityImg(monster.code, image, monster, m_curSchedule);
        m_imgList.Add(temp1);
    }

    /// <summary>
    /// Removes only the first entry with the entity's code; an unknown code does nothing.
    /// </summary>
    private static void DestroyMonsterImg(Entity monster)
    {
        for (int i = 0; i < m_imgList.Count; i++)
        {
            if (m_imgList[i].id == monster.code)
            {
                m_imgList[i].obj.SetActive(false);
                GameObject.Destroy(m_imgList[i].obj);
                m_imgList.Remove(m_imgList[i]);
                return;
            }
        }
    }

    public static void Add(Entity monster)
    {
        // Does nothing while no panel is open, so entities added before Open get no icon.
        var copy = UIManager.Instance.FindUISceneByType<CopyHintPanel>();
        if (copy == null) { return; }

        CreateMonsterImg(monster);
    }

    public static void Remove(Entity monster)
    {
        var copy = UIManager.Instance.FindUISceneByType<CopyHintPanel>();
        if (copy == null) { return; }

        DestroyMonsterImg(monster);
    }

    /// <summary>
    /// Takes a one-based stage number. When the stage changes, every icon tagged with another stage
    /// is destroyed; for example, schedule 3 becomes index 2 and entries tagged 0 or 1 are dropped.
    /// The stage position is reloaded even when the stage is unchanged.
    /// </summary>
    public static void SetCurSchedule(int schedule)
    {
        int hschedule = schedule - 1;
        if (m_imgList.Count != 0)
        {
            if (m_curSchedule != hschedule)
            {
                for (int i = 0; i < m_imgList.Count; i++)
                {
                    if (m_imgList[i].scheduleId != hschedule)
                    {
                        if (m_imgList[i].obj != null)
                        {
                            m_imgList[i].obj.SetActive(false);
                            GameObject.Destroy(m_imgList[i].obj);
                        }

                        m_imgList.Remove(m_imgList[i]);
                        // Steps back so the entry that shifted into slot i is checked as well.
                        i--;
                    }
                }
            }
        }

        m_curSchedule = hschedule;
        SetCurSchedulePosition();
    }

    private static void SetCurSchedulePosition()
    {
        // Reads the stage's schedule id from column 0 of the map's scheduleConf row, then that
        // schedule's pathfinding x and z. Any missing piece returns early, leaving the previous
        // positions and path target in place. Example: pathfinding (100, 50) gives (100, 0, 50)
        // plus (102, 0, 52), (98, 0, 52), (102, 0, 48) and (98, 0, 48).
        if (WorldState.activeScene != null)
        {
            Cfgmapsetting mapsetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (mapsetting != null)
            {
                int[][] num = mapsetting.scheduleConf;
                if (num == null || num.GetLength(0) <= m_curSchedule)
                    return;

                int[][] scheduleConf = Cfgmapsetting.Get(WorldState.activeScene.mapId).scheduleConf;
                if (scheduleConf == null)
                    return;

                int scheduleId = scheduleConf[m_curSchedule][0];
                if (Database.CfgcopymapScheduleInit.Get(scheduleId) == null)
                    return;

                float[] pathfinding = Database.CfgcopymapScheduleInit.Get(scheduleId).pathfinding;
                if (pathfinding.Length < 2)
                    return;

                m_curSchedulePos[0] = new Vector3(pathfinding[0], 0f, pathfinding[1]);
                m_curSchedulePos[1] = new Vector3(pathfinding[0] + 2, 0, pathfinding[1] + 2);
                m_curSchedulePos[2] = new Vector3(pathfinding[0] - 2, 0, pathfinding[1] + 2);
                m_curSchedulePos[3] = new Vector3(pathfinding[0] + 2, 0, pathfinding[1] - 2);
                m_curSchedulePos[4] = new Vector3(pathfinding[0] - 2, 0, pathfinding[1] - 2);

                // Also makes this point the target of the ground path arrows.
                PathHintMgr.SetCurPosition(new Vector2(pathfinding[0], pathfinding[1]));
            }
        }
    }
}
