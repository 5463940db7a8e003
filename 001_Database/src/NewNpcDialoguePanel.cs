/*
 * Popup that shows an NPC's 3D model beside its name, typed-out dialogue text and up to two
 * buttons, all read from the static m_model, which must be set before the scene starts.
 * OnUIResLoaded opens the UI entity camera and finds the widgets. OnStart creates the NPC skin and
 * fills in buttons and text. OnSkinChange and OnRemoveFormList place the model relative to the
 * bottom-left anchor. OnUpdate closes the panel when the data or player is missing or the player
 * walks away. OnPreDestroy turns the NPC back to its original direction, unloads the skin and
 * closes the camera.
 */
using UnityEngine;
using PelnoTra;
using Common;
using PelroTo;
using Object = UnityEngine.Object;

/// <summary>
/// New NPC 对话界面的View部分
/// </summary>
public class NewNpcDialoguePanel : UIScene
{

    /// <summary>
    /// Also used as the blend time for the idle animation in OnSkinChange.
    /// </summary>
    const float tweenDuritionTime = 0.2f;
    const float tweenOrgAlpha = 0f;
    /// <summary>
    /// World-space distance between NPC and player beyond which OnUpdate closes the panel.
    /// </summary>
    const float maxTalkDis = 7.0f;

    /// <summary>
    /// 当前对话的数据
    /// </summary>
    public static NewNpcDiaModel m_model;

    /// <summary>
    /// NPC模型
    /// </summary>
    public EntitySkin m_NpcSkin;

    #region UI_Components
    /// <summary>
    /// NPC对话界面根节点
    /// </summary>
    private Transform m_newNpcPanel;

    /// <summary>
    /// NPC按钮根节点
    /// </summary>
    private GameObject[] m_btns = new GameObject[2];

    Transform m_BottomLeftAnchor;

    /// <summary>
    /// NPC对话内容
    /// </summary>
    private GameObject m_content;
    /// <summary>
    /// NPC对话内容的Label
    /// </summary>
    private UILabel m_contentLab;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private GameObject m_closeBtn;
    /// <summary>
    /// NPC名字
    /// </summary>
    private GameObject m_npcName;
    /// <summary>
    /// NPC名字的Label
    /// </summary>
    private UILabel m_npcNameLab;
    /// <summary>
    /// 背景
    /// </summary>
    private Transform m_background;

    // 角色模型
    private Transform m_skinRoot;

    private float m_screenScaleSize;
    private int m_screenWidth;

    #endregion UI_Components

    /// <summary>
    /// NPC Panel界面类型为一直显示
    /// </summary>
    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.PopUp;
        }
    }

    /// <summary>
    /// 初始化，给各个组件赋值
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // Paired with CloseCamera in OnPreDestroy.
        UIManager.Instance.OpenCamera(Common.CameraType.UI_ENTITY);

        // Ratio of real screen height to the UI root's design height, then screen width in UI
        // units. A 1920x1080 screen with manualHeight 720 gives a scale of 1.5 and a width of
        // 1280.
        m_screenScaleSize = (float)ScreenTool.height / (float)(UIManager.Instance.root.transform.GetComponent<UIRoot>().manualHeight);
        m_screenWidth = (int)(ScreenTool.width / m_screenScaleSize);


        m_newNpcPanel = rootTransform.FindChild("Anchor/Offset/NewNpcPanel");
        //组件赋值
        m_background = m_newNpcPanel.FindChild("Bg");
        m_content = m_newNpcPanel.FindChild("Content").gameObject;
        m_contentLab = m_content.GetComponent<UILabel>();

        m_closeBtn = m_newNpcPanel.FindChild("Close").gameObject;
        m_npcName = m_newNpcPanel.FindChild("NpcName").gameObject;
        m_npcNameLab = m_npcName.GetComponent<UILabel>();

        m_btns[0] = m_newNpcPanel.FindChild("Btn1").gameObject;
        m_btns[1] = m_newNpcPanel.FindChild("Btn2").gameObject;

        m_BottomLeftAnchor = rootTransform.FindChild("Anchor/Offset/NewNpcPanel/BottomLeftAnchor");
        UIEventListener.Get(m_closeBtn).onClick += delegate(GameObject go)
        {
            this.OnClosePanel(go);
        };

        //加载图片资源(背景图)
        UIWidget widget = m_background.GetComponent<UIWidget>();
        // Background textures load asynchronously and are attached when they arrive.
        AddTextrue("Textures/UI/Base_Bg_47", m_newNpcPanel.FindChild("Texture").GetComponent<UITexture>());
        AddTextrue("Textures/UI/Base_Bg_48", m_newNpcPanel.FindChild("Texture2").GetComponent<UITexture>());
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();

        // Finds the NPC by its code so it can turn back after facing the player.
        if (m_model != null && WorldState.activeScene != null && WorldState.activeScene.entities != null)
        {
            Npc mNpc = WorldState.activeScene.entities.Find(m_model.NpcCode) as Npc;
            if(mNpc != null)
            {
                mNpc.SetToOriginalDir();
            }
        }


        if (m_NpcSkin != null)
        {
            EntitySkinManager.Instance.UnLoad(m_NpcSkin);
        }

        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.UI_ENTITY);
        }
        
    }

   #region NPC3D

    /// <summary>
    /// 设置位移动画的组件，控制从哪到哪的位置
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="fromPos"></param>
    /// <param name="toPos"></param>
    private void SetTweenComponent(GameObject obj, Vector3 fromPos, Vector3 toPos)
    {
        //位移动画播放完隐藏动画组件
        TweenAlpha ta = obj.AddComponent<TweenAlpha>();
        ta.duration = tweenDuritionTime;
        ta.from = tweenOrgAlpha;

        //位移动画组件
        TweenPosition tp = obj.AddComponent<TweenPosition>();
        tp.duration = tweenDuritionTime;
        tp.from = fromPos;
        tp.to = toPos;
    }
    #endregion NPC3D

    /// <summary>
    /// 设置主角模型。放置的位置，是切换模型时方便看到，放置在屏幕外
    /// </summary>
    private void OnSkinChange( int type, object param )
    {
        m_NpcSkin.Play("idle", WrapMode.Loop, true, tweenDuritionTime, 1f, 0f);

        if (m_NpcSkin != null)
        {
            Database.Cfgnpc npc = Database.Cfgnpc.Get((int)m_model.NpcId);
            Transform tmp = m_NpcSkin.root;
            Transform parent = m_BottomLeftAnchor.GetChild(0);
            tmp.parent = parent;
            Common.UnityUtils.Reset(tmp);
            // A config scale of 0 means 100; for example, 80 scales the model by 80 on each axis.
            int n = ( npc.modelUIScale == 0 ? 100 : npc.modelUIScale );
            tmp.localScale = Vector3.one * n;
            tmp.localRotation = Quaternion.Euler(0f, 150f, 0f);

            // Keeps the model far out of view until the delayed call places it.
            tmp.position = new Vector3(10000, 10000, 10000);
            // Uses the config offset only when it has exactly three values; otherwise the holder
            // sits at (-400, 0, 0).
            if ( npc.offset != null && npc.offset.Length == 3 )
            {
                tmp.parent.localPosition = new Vector3(npc.offset[0], npc.offset[1], npc.offset[2]);
            }
            else
            {
                tmp.parent.localPosition = new Vector3(-400f, 0f, 0f);
            }
            tmp.parent.localScale = Vector3.one * 1.5f;

            // After 0.1 s, a hidden panel leaves the model at the holder's origin; a visible one
            // moves it to the 3D-world point that matches the holder's UI position.
            Common.Root.PostCall(() =>
            {
                if (hasHide)
                {
                    tmp.localPosition = Vector3.zero;
                }
                else
                {
                    tmp.position = Common.CommonHelper.UIHelps.GetPositionFromUICameraTo3DCamera(parent.position);
                }
            }, 0.1f);
            
        }

    }

    /// <summary>
    /// Repeats the delayed placement from OnSkinChange, and skips it if the panel closed during the
    /// 0.1 s wait.
    /// </summary>
    public override void OnRemoveFormList()
    {
        base.OnRemoveFormList();

        if (m_NpcSkin != null
        && m_NpcSkin.root != null
        && m_BottomLeftAnchor != null
        && m_BottomLeftAnchor.GetChild(0) != null)
        {
            Common.Root.PostCall(()=>
            {
                if (hasClosed)
                {
                    return;
                }

                if (hasHide)
                {
                    m_NpcSkin.root.localPosition = Vector3.zero;
                }
                else
                {
                    m_NpcSkin.root.position = Common.CommonHelper.UIHelps.GetPositionFromUICameraTo3DCamera(m_BottomLeftAnchor.GetChild(0).position);
                }
            }, 0.1f);
            
        }
    }

    protected override void OnStart()
    {
        // Without a model nothing is created or filled, and the panel shows empty widgets.
        if (m_model != null)
        {
            // The skin is created on the UI role layer; its placement happens later in
            // OnSkinChange, not here.
            m_NpcSkin = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>((int)m_model.NpcId, LayerUtils.UIRole,false);
            m_NpcSkin.SetChangeCallback(OnSkinChange);


            Database.Cfgnpc npc = Database.Cfgnpc.Get((int)m_model.NpcId);
            m_NpcSkin.SetSkinPath(SkinComponentsType.Body, npc.modelPath);

            SetButtons();
            SetContentAndName();
        }
    }

    /// <summary>
    /// 如果触发主角远离npc的消息，则销毁此界面
    /// </summary>
    public override void OnUpdate()
    {
        // A hidden panel skips the distance check, so it stays open while hidden.
        if (hasHide)
        {
            return;
        }

        PelnoTra.Scene _scene = WorldState.activeScene;
        LocalPlayer localPlayer = _scene == null ? null : _scene.GetLocalPlayer();

        // For example, an NPC at (0,0,0) and a player at (5,0,5) are about 7.07 apart, which is
        // more than 7, so the panel closes.
        if (m_model == null || localPlayer == null || Vector3.Distance(m_model.NpcPosition, localPlayer.position) > maxTalkDis)
        {
            OnClosePanel(null);
        }
    }

    /// <summary>
    /// 关闭NPC对话界面的按钮消息方法
    /// </summary>
    /// <param name="go"></param>
    public void OnClosePanel(GameObject go = null)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// 打开NPC商店方法
    /// </summary>
    /// <param name="go"></param>
    public static void OnOpenStore(GameObject go)
    {
        if (m_model != null)
        {
            Singleton<NPCShop>.Instance.RequestItemList(m_model.NpcId, m_model.NpcCode);
        }
    }

    /// <summary>
    /// 设置多个按钮
    /// </summary>
    private void SetButtons()
    {
        // Shows one button per entry and leaves the rest in whatever state the prefab has.
        // Callbacks are added with +=, so they add to any handlers already attached.
        if (m_model.m_npcBtnInfo != null && m_model.m_npcBtnInfo.Count > 0)
        {
            for (int i = 0; i < m_model.m_npcBtnInfo.Count; i++)
            {
                m_btns[i].SetActive(true);
                UILabel label = m_btns[i].GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = m_model.m_npcBtnInfo[i].m_buttonName;
                }
                UIEventListener.Get(m_btns[i]).onClick += m_model.m_npcBtnInfo[i].m_buttonCallback;                    
            }
        }
    }

    /// <summary>
    /// 设置NPC名字和对话内容
    /// </summary>
    private void SetContentAndName()
    {
        // The typewriter component is added if missing and enabled after the text is set.
        m_npcNameLab.text = m_model.Name;
        m_contentLab.text = m_model.Content;
        UITypeWriter audioDialogue = m_content.GetComponent<UITypeWriter>();
        if (audioDialogue == null)
        {
            audioDialogue = m_content.AddComponent<UITypeWriter>();
        }
        audioDialogue.enabled = true;
    }

    /// <summary>
    /// 加载贴图方法
    /// </summary>
    /// <param name="path"></param>
    /// <param name="texturePaht"></param>
    private void AddTextrue(string path, UITexture texturePaht)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(Object retObject)
        {
            Texture2D tex = retObject as Texture2D;
            if (tex != null)
            {

                // 贴图加载返回之后界面是否已被卸载
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    this.m_dynaUsedTextures.Add(tex);
                    if (texturePaht != null)
                    {
                        texturePaht.mainTexture = tex;
                    }
                }
                else
                {
                    // 加载返回之前贴图已被卸载
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        }, 0);
    }

}
