/*
 * Runs the expression and action bar of a scene. A toggle button shows a bar with two tabs, each
 * backed by a PhizChildPanel that fills a paged DragablePanel with icons for one
 * CfgBubbleExpression type. OnUIResLoaded finds the widgets and wires the clicks; the background
 * box closes the bar when clicked and turns drags into camera yaw and pitch. Clicking an icon
 * sends U2GS_ShowHeadEmoticonIcon or U2GS_ShowAction, depending on the tab's type. A received
 * GS2U_ShowAction makes the named player dance. OnStart registers the attribute callback and
 * network handlers, and OnPreDestroy removes both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Database;
using Network.Messages;
using PelnoTra;
using Game;
using Common;
/// <summary>
/// 表情动作UI
/// </summary>
public class PhizPanel : UIScene {

    /// <summary>
    /// Static, so the open state is shared by every PhizPanel instance. OnClickPhizBtn toggles it
    /// and OnClickOpenPanel clears it.
    /// </summary>
    public static bool isOpen = false;

    public static bool isOpenMenu = false;
    private CameraControl mCC;
    /// <summary>
    /// Tab A lists type 1 rows (head emoticons); tab B lists type 2 rows (actions).
    /// </summary>
    private PhizChildPanel mPCPA;
    private PhizChildPanel mPCPB;
    private GameObject mBtns;
    private GameObject mBtnA;
    private GameObject mBtnB;

    private UIEventListener mOpenPanelBtn;
    private UIEventListener mOpenPanelBtnAnother;
    private UISprite mOpenPanelBtnSprite;

    private GameObject m_box;

    #region UI RES LOADED 

    protected override void OnUIResLoaded() {
        mOpenPanelBtn = UIEventListener.Get(rootTransform.FindChild("PhizBtn").gameObject);
        mOpenPanelBtnAnother = UIEventListener.Get(rootTransform.FindChild("PhizPanel/Container/PhizBtn").gameObject);
        mOpenPanelBtnSprite = mOpenPanelBtn.GetComponent<UISprite>();


        mBtnA = transform.FindChild("PhizPanel/Container/btnA").gameObject;
        mBtnB = transform.FindChild("PhizPanel/Container/btnB").gameObject;

        // Each child panel attaches its DragablePanel and hooks its callbacks in the constructor,
        // but builds its pages only when first shown.
        mPCPA = new PhizChildPanel(rootTransform.FindChild("PhizPanel/PhizPanelA").gameObject, mBtnA, 1);
        mPCPB = new PhizChildPanel(rootTransform.FindChild("PhizPanel/PhizPanelB").gameObject, mBtnB, 2);
        mBtns = rootTransform.FindChild("PhizPanel/Container").gameObject;

        // The two tab buttons are exclusive: showing one tab hides the other.
        UIEventListener.Get(mBtnA).onClick = delegate(GameObject go)
        {
            mPCPA.SetActive(true);
            mPCPB.SetActive(false);
        };
        UIEventListener.Get(mBtnB).onClick = delegate(GameObject go)
        {
            mPCPB.SetActive(true);
            mPCPA.SetActive(false);
        };

        mOpenPanelBtn.onClick = delegate(GameObject go) {
            OnClickPhizBtn();
        };

        mCC = Scene.GetCameraControl();

        m_box = rootTransform.FindChild("PhizPanel/Container/Box").gameObject;
        // Added with +=, so any handlers already on the box are kept.
        UIEventListener.Get(m_box).onClick += delegate(GameObject go) {
            OnClickOpenPanel();
        };

        // Drag deltas are in screen pixels: 100 px to the right adds 8 to yaw, and 100 px upward
        // subtracts 5 from pitch.
        UIEventListener.Get(m_box).onDrag += delegate(GameObject go, Vector2 delta) {
            if (mCC == null) {
                return;
            }
            mCC.AddYaw(delta.x * 0.08f);
            mCC.AddPitch(-delta.y * 0.05f);
        };
    }

    #endregion

    #region Monobehaviour 

    void Awake() {

    }

    #endregion

    #region Life

    /// <summary>
    /// The attribute handler has an empty body; the network handlers do the work.
    /// </summary>
    protected override void OnStart()
    {
        //注册属性(气血)改变回调
        Sig.property.slot_AttributeChange_int += Property_slot_AttributeChange_int;
        // Binds both server message types to the matching OnNetMessage overloads; the registration
        // lives in mMsgReg until OnPreDestroy disposes it.
        mMsgReg = new Network.NetMessageReg(
              Network.NetMessageReg.Bind<GS2U_HaveIconAndActionList>( OnNetMessage ) 
              ,Network.NetMessageReg.Bind<GS2U_ShowAction>( OnNetMessage ) 
            );
    }

    protected override void OnPreDestroy()
    {
        //取消注册属性(气血)改变回调
        Sig.property.slot_AttributeChange_int -= Property_slot_AttributeChange_int;

        // Null check plus clearing the field makes a second call harmless.
        if (mMsgReg != null)
        {
            mMsgReg.Dispose();
        }
        mMsgReg = null;
    }

    #endregion

    public override void OnUpdate() {
    }

    #region message

    /// <summary>
    /// Both branches hide the two tab panels, so opening the bar always starts with no tab shown;
    /// the branches differ only in whether the bar and box are shown.
    /// </summary>
    public void OnClickPhizBtn()
    {
        if (isOpen == false)
        {
            ActivePanel(rootTransform.FindChild("PhizPanel/PhizPanelA").gameObject, false);
            ActivePanel(rootTransform.FindChild("PhizPanel/PhizPanelB").gameObject, false);
            mBtns.SetActive(true);
            m_box.SetActive(true);
            isOpen = true;
        }
        else if (isOpen == true)
        {
            ActivePanel(rootTransform.FindChild("PhizPanel/PhizPanelA").gameObject, false);
            ActivePanel(rootTransform.FindChild("PhizPanel/PhizPanelB").gameObject, false);
            mBtns.SetActive(false);
            m_box.SetActive(false);
            isOpen = false;
        }
    }

    /// <summary>
    /// Closes the bar, box and both tabs, and resets isOpen so the next toggle opens again.
    /// </summary>
    public void OnClickOpenPanel()
    {
		
        ActivePanel(rootTransform.FindChild("PhizPanel/PhizPanelA").gameObject, false);
        ActivePanel(rootTransform.FindChild("PhizPanel/PhizPanelB").gameObject, false);
        m_box.SetActive(false);
        mBtns.SetActive(false);
        mBtns.SetActive(false);
        isOpen = false;

    }

    private void OnChatWindowHChanged( int windowType = 0 )
    {
        // Needs the toggle button, its sprite, the MainPanel and its chat panel; any missing piece
        // ends the method without effect.
        if(mOpenPanelBtn != null && mOpenPanelBtnSprite != null )
        {
            MainPanel mp = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if ( mp != null )
            {
                SimpleChatPanel scp = mp.m_simpleChat;
                if ( scp != null )
                {
                    // Expects exactly four side points, in this panel's space; from them it takes
                    // side 0's x and side 1's y.
                    Vector3[] sides = scp.GetChatPanelSides( transform );
                    if(sides != null && sides.Length == 4)
                    {              
                        // Offsets by half the sprite size: side 0 at x = -300 with a 60-wide
                        // sprite gives x = -270.
                        Vector3 newPos = new Vector3(sides[0].x + mOpenPanelBtnSprite.width/2,sides[1].y+mOpenPanelBtnSprite.height/2,0);
                    }
                }
            }
           
           
        }
    }

    void Property_slot_AttributeChange_int(Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
    }

    #endregion

    private void OnNetMessage( Network.Messages.GS2U_HaveIconAndActionList msg )
    {

    }

    #region net message 

    /// <summary>
    /// Ignored while a CameraPanel is open.
    /// </summary>
    private void OnNetMessage( Network.Messages.GS2U_ShowAction msg )
    {
        if (UIManager.Instance.FindUISceneByType<CameraPanel>(false) != null)
            return;

        // The as-cast gives null for entities that are not Characters, and the later cast to
        // Player does the same, so only players dance.
        Character o = GameUtil.GetEntityFromCode( msg.m_playerCode ) as Character;
        if ( o != null )
        {
            // Looks up the expression row by the message's action index; unknown indices do
            // nothing.
            Database.CfgBubbleExpression bubble = Database.CfgBubbleExpression.Get((int)msg.m_actionIndex);
            if (bubble != null)
            {   
                var player = o as PelnoTra.Player;
                if( player != null )
                {
                    // The local player is dismounted only when they are the one dancing.
                    if (player == GameUtil.GetLocalPlayer())
                        GameUtil.GetLocalPlayer().RequestMountDownImediately();
                    // The dance uses the row's name; the flag is true only when ContinueTime
                    // equals 1.
                    player.DoDance(bubble.name, 1, bubble.ContinueTime == 1 ? true : false);
                }
            }
        }
    }

    #endregion 

    #region message composition

    /// <summary>
    /// Shows or hides a tab panel. On show, every UIGrid below it is repositioned so its children
    /// are laid out now that they are active. A null panel only logs an error.
    /// </summary>
    private void ActivePanel( GameObject phizPanel, bool value )
    {
        if ( phizPanel != null )
        {
            phizPanel.SetActive( value );
            if ( value )
            {
                var grids = phizPanel.GetComponentsInChildren<UIGrid>();
                if ( grids != null && grids.Length > 0 )
                {
                    for ( var i = 0; i < grids.Length; i++ )
                    {
                        grids [ i ].Reposition();
                    }
                }
            }
        }
        else
        {
            Debug.LogError( "mPhizPanel is null! Something is wrong!" );
        }
    }

    #endregion 

    #region phiz child panel class

    /// <summary>
    /// 表情动作UI中的子类
    /// </summary>
    class PhizChildPanel : IDisposable {

        /// <summary>
        /// Pages are built once, on the first SetActive(true).
        /// </summary>
        private bool mIsInit = false;


        private float mStartTime = 0;
        private float mShowTime = 5;

        private bool mNeedClosed = false;

        /// <summary>
        /// Items per page: 23 rows give pages of 10, 10 and 3.
        /// </summary>
        int mCountPerPanel = 10;

        /// <summary>
        /// Chooses both which CfgBubbleExpression rows are listed and which message a click sends:
        /// 1 sends a head emoticon, 2 sends an action.
        /// </summary>
        int mType = 1;

        List<CfgBubbleExpression> mDatasHeap = new List<CfgBubbleExpression>();

        /// <summary>
        /// One page-indicator label per DragableObject, rebuilt by RefrashLabels.
        /// </summary>
        private List<GameObject> mLabelList = new List<GameObject>();

        private GameObject mLabelTem;

        private GameObject mPlizObjectTem;

        private GameObject mPlizItemTem;

        private UIGrid mLabelRoot;

        /// <summary>
        /// Marker moved onto the label of the page being shown.
        /// </summary>
        private TweenPosition mCurrentLabel;

        private DragablePanel mDragablePanel;

        private GameObject mPlizPanel;

        private GameObject mBtn;


        /// <summary>
        /// Finds the Content, Labels and CurrentLabel children and makes sure Content has a
        /// DragablePanel and the page template has a DragableObject. It then hooks the
        /// DragablePanel so labels are rebuilt after its initialization and the marker moves on
        /// each index change.
        /// </summary>
        public PhizChildPanel(GameObject phizPanel, GameObject btn, int type)
        {
            mType = type;
            mBtn = btn;

            mPlizPanel = phizPanel;
			
            Transform content = mPlizPanel.transform.FindChild("Content");
            if (content != null)
            {
                mDragablePanel = NGUITools.AddMissingComponent<DragablePanel>(content.gameObject);

                Transform tem = content.FindChild("DragableObjectTem");
                if (tem != null)
                {
                    NGUITools.AddMissingComponent<DragableObject>(tem.gameObject);

                    mPlizObjectTem = tem.gameObject;
                    Transform pt = content.FindChild("DragableObjectTem/Grid/SpriteTem");
                    if (pt != null)
                    {
                        mPlizItemTem = pt.gameObject;
                        mPlizItemTem.GetComponent<UISprite>().spriteName = "";
                    }
                }
            }

            Transform labels = mPlizPanel.transform.FindChild("Labels");
            if (labels != null)
            {
                mLabelRoot = labels.gameObject.GetComponent<UIGrid>();
            }
            if (mLabelRoot != null)
            {
                // With smooth animation off, Reposition places the labels at once, which
                // LocationCurrentLabel(false) relies on when it reads their positions right after.
                mLabelRoot.animateSmoothly = false;
            }


            Transform currentLabel = mPlizPanel.transform.FindChild("CurrentLabel");
            if (currentLabel != null)
            {
                mCurrentLabel = currentLabel.transform.GetComponent<TweenPosition>();
            }

            mLabelTem = mPlizPanel.transform.FindChild("Labels/LabelTem").gameObject;


            if (mDragablePanel != null)
            {
                // Fires from DragablePanel's Start, after the pages are sorted, so the label count
                // matches the pages found.
                mDragablePanel.OnInitAction = delegate()
                {
                    RefrashLabels();
                };

                mDragablePanel.OnIndexChange = delegate()
                {
                    LocationCurrentLabel(true);
                };
            }
        }

        public void Dispose()
        {
        }

        #region method composition

        void InitPlizPanel(DragablePanel dragPanel, List<CfgBubbleExpression> datas)
        {
            if (datas != null && datas.Count > 0)
            {
                int plotIndex = 0;

                // Ceiling division: 23 rows give 2 full pages plus 1 for the remainder, so 3
                // pages.
                int panelCount = datas.Count / mCountPerPanel;
                panelCount = datas.Count % mCountPerPanel > 0 ? panelCount + 1 : panelCount;

                for (int i = 0; i < panelCount; i++)
                {
                    GameObject panelClone = UnityEngine.Object.Instantiate(mPlizObjectTem) as GameObject;
                    if (panelClone != null)
                    {
                        panelClone.SetActive(true);
                        panelClone.transform.parent = dragPanel.transform;
                        panelClone.transform.localScale = Vector3.one;
                        Transform gridf = panelClone.transform.FindChild("Grid");
                        UIGrid grid = null;
                        if (gridf != null)
                        {
                            grid = gridf.gameObject.GetComponent<UIGrid>();
                        }
                        if (grid != null)
                        {
                            // plotIndex runs across pages, so page i holds rows 10*i through
                            // 10*i+9, and the last page stops when the rows run out.
                            for (int j = 0; j < mCountPerPanel; j++) // 第i个panel中的第j个物体
                            {
                                if (plotIndex < datas.Count)
                                {
                                    GameObject itemClone = UnityEngine.Object.Instantiate(mPlizItemTem) as GameObject;
                                    if (itemClone != null)
                                    {
                                        itemClone.SetActive(true);
                                        itemClone.transform.parent = grid.transform;
                                        itemClone.transform.localScale = Vector3.one;
                                        UISprite sp = itemClone.GetComponent<UISprite>();
                                        if (sp != null)
                                        {
                                            // Sets the sprite from the row's name plus 1; type 2
                                            // rows then replace it with their Icon.
                                            UIResourPath.SetAllSprite(ResourceType.BubbleExpression, sp, datas[plotIndex].name + 1);

                                            if (datas[plotIndex].type == 2) 
                                            {
                                                UIResourPath.SetAllSprite( ResourceType.BubbleExpression,sp,datas[plotIndex].Icon);
                                            }
                                        }
                                       
                                        UIButton button = itemClone.GetComponent<UIButton>();
                                        if (button != null)
                                        {
                                            //这个是EventDelegate的回调
                                            int localIndex = plotIndex;
                                            button.onClick.Add(new EventDelegate(delegate
                                            {
                                                SendMsgPlizChange((uint)datas[localIndex].id);
                                            }));
                                        }

                                    }
                                    plotIndex++;
                                }
                            }
                            grid.Reposition();

                            // Placeholder stacking; DragablePanel lays the pages out again when it
                            // initializes.
                            panelClone.transform.localPosition = new Vector3(0, -i * 10, 0);
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Refrashs the Labels 
        /// </summary>
        void RefrashLabels()
        {
            // Destroys the previous labels first, so repeated initializations do not pile up
            // labels.
            if (mLabelList.Count > 0)
            {
                for (int i = 0; i < mLabelList.Count; i++)
                {
                    if (mLabelList [i] != null)
                    {
                        UnityEngine.Object.DestroyObject(mLabelList[i]);
                    }
                }
            }

            mLabelList.Clear();

            // Without these widgets the label list stays empty and the marker is not moved.
            if (mDragablePanel == null || mLabelRoot == null || mLabelTem == null || mCurrentLabel == null)
                return;

            if (mDragablePanel.DragableObjectNum > 0)
            {
                for (int i = 0; i < mDragablePanel.DragableObjectNum; i++)
                {
                    GameObject labelClone = UnityEngine.Object.Instantiate(mLabelTem) as GameObject;
                    labelClone.SetActive(true);
                    labelClone.transform.parent = mLabelRoot.transform;
                    labelClone.transform.localScale = Vector3.one;
                    mLabelList.Add(labelClone);
                }
            }

            mLabelRoot.Reposition();

            LocationCurrentLabel(false);
        }

        void LocationCurrentLabel(bool isSmooth = true)
        {
            if (mDragablePanel.CurrentShowIndex >= mLabelList.Count || mDragablePanel.CurrentShowIndex < 0)
                return;

            if (mLabelList [mDragablePanel.CurrentShowIndex] == null)
                return;

            // The DragablePanel's list runs opposite to the label order, so the label is taken at
            // the mirrored index: with 3 pages, current index 2 uses label 0. The position is
            // converted into mPlizPanel's space, where the marker's local position lives.
            Vector3 label = mPlizPanel.transform.InverseTransformPoint(mLabelList [mLabelList.Count - 1 - mDragablePanel.CurrentShowIndex].transform.position);
            if ( isSmooth )
            {
                // Tweens over 0.2 seconds on an index change; on a rebuild the marker is placed
                // directly.
                TweenPosition.Begin( mCurrentLabel.gameObject,0.2f,label );
               
            }
            else
            {
               
                mCurrentLabel.transform.localPosition = label;
                
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="id">Index.</param>
        void SendMsgPlizChange(uint id)
        {
            // Only types 1 and 2 send anything; any other type just records the time and flag
            // below.
            if (mType == 1)
            {
                var shie = new U2GS_ShowHeadEmoticonIcon();

                shie.m_iconIndex = id;

                Network.Networker.Instance.SendMessage( shie );
            }
            else if (mType == 2)
            {
                var sa = new U2GS_ShowAction();

                sa.m_actionIndex = id;

                Network.Networker.Instance.SendMessage( sa );
            }

            mStartTime = Time.realtimeSinceStartup;
            mNeedClosed = true;

        }

        /// <summary>
        /// Shows or hides this tab. The first show loads this type's rows and builds the pages in
        /// the same call that activates the panel, so if the DragablePanel's Start has not yet run,
        /// the cloned pages are among the children it collects.
        /// </summary>
        public void SetActive(bool value)
        {
            mPlizPanel.SetActive(value);
            if (value)
            {
                if (!mIsInit)
                {
                    mDatasHeap = CfgBubbleExpression.GetByType(mType);
                    InitPlizPanel(mDragablePanel, mDatasHeap);

                    mIsInit = true;
                }

                // Reached on each show: the grid inside each active page is laid out again.
                DragableObject[] os = mDragablePanel.GetComponentsInChildren<DragableObject>();
                if (os.Length > 0)
                {
                    for (int i = 0; i < os.Length; i++)
                    {
                        UIGrid g = os[i].GetComponentInChildren<UIGrid>();
                        if (g != null)
                            g.Reposition();
                    }
                }
            }
        }
        #endregion
    }

    #endregion
    /// <summary>
    /// Holds the network handler registration from OnStart; disposed and cleared in OnPreDestroy.
    /// </summary>
    private Network.NetMessageReg  mMsgReg;
}
