/*
 * Runs a nine-card lottery panel. Clicking a face-down card tweens it to m_targetPos at double
 * scale and starts a spin in OnUpdate. Once the accumulated angle reaches m_rotateAngle, the panel
 * plays an effect and sends one lottery request. SetLotteryResult stops the spin, flips the card
 * to its face-up texture and starts a timer; when the timer ends, Reduction tweens the card home
 * and OnMoveFinish re-deals all cards once enough draws have been made. Other server messages fill
 * the prize-pool labels, the reward slots and a log of winners, which is filtered by the
 * all-server or personal tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Database;
using Res;
using PelroTo.VFX;
using PelroTo;
using Locale;
using Network.Messages;

public class SlaveDrawPanel : UIScene
{
    private List<GameObject> m_itemList = new List<GameObject>();
    private List<GameObject> m_rewardItemList = new List<GameObject>();
    private Transform m_Offset;
    /// <summary>
    /// Number of card slots looked up as item_0 to item_8; slot index 8 uses the distinct back
    /// texture m_divine_rear2.
    /// </summary>
    private int m_itemListlen = 9;
    /// <summary>
    /// With m_addAngle of 10 added each frame, m_totalAngle reaches 540 on the 54th spinning frame,
    /// which is when the effect plays and the request is sent.
    /// </summary>
    private float m_rotateAngle = 540;
    private float m_addAngle = 10;
    /// <summary>
    /// Seconds between the result arriving and the card starting its return tween.
    /// </summary>
    private float m_waitTime = 2f;
    private Transform m_selectSlave;

    private UISprite m_ItemMask;
    private GameObject m_ItemEffect;
    private GameObject m_ButtonClose;
    private GameObject m_AllSlaveBtn;
    private GameObject m_MySalveBtn;
    private GameObject m_SalveItemParent;
    /// <summary>
    /// Note filter: 1 shows entries whose m_isServerNote is 1 (all-server tab) and 0 shows the
    /// personal tab; it starts at 1 to match the initially selected tab.
    /// </summary>
    private int m_isServerNote = 1;
    private Vector3 m_targetPos = new Vector3(378f, 30f, 0f);
    private Vector3 m_initPos = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Keyed by each ItemTexture object and holding its parent's original local position, captured
    /// once in OnStart; the re-deal and return tweens both move back to these values.
    /// </summary>
    private Dictionary<GameObject, Vector3> m_ItemPos = new Dictionary<GameObject, Vector3>();

    UILabel m_txtNeedMoney;
    string m_strNeedMoney;

    UILabel m_txtProgressive_0;
    UILabel m_txtProgressive_1;
    UILabel m_txtProgressive_2;

    UILabel m_txtLotteryMainProcess;
    string m_strLotteryMainProcess;

    /// <summary>
    /// isCanReward and isInitPanel both block card clicks, one during a draw and one during a
    /// re-deal; isSendMessage limits each spin to a single request.
    /// </summary>
    bool isCanReward = true;
    bool isCanRotation = false;
    bool isHideItem = false;
    bool isInitPanel = false;
    bool isSendMessage = false;

    int m_ItemHight = 33;

    float m_totalAngle = 0.0f;

    float m_initHideTime = 0.0f;

    /// <summary>
    /// Draws since the last re-deal, compared against m_divine_change in OnMoveFinish.
    /// </summary>
    int m_lotteryCount = 0;

    /// <summary>
    /// Counts finished re-deal tweens; once all nine finish, isInitPanel is cleared.
    /// </summary>
    int m_initItemCount = 0;

    /// <summary>
    /// Set at click time when the chosen card's parent sits at local origin; it selects the second
    /// face-up texture and forces a re-deal after the draw.
    /// </summary>
    bool isNinePrize = false;

    //第九个物件的饰品
    const string m_divine_rear = "Textures/UI/divine_rear";
    //第九个物件的背景
    const string m_divine_rear2 = "Textures/UI/divine_rear2";
    //翻开后的饰品
    const string m_divine_positive = "Textures/UI/divine_positive";
    //翻开第九件后的饰品
    const string m_divine_positive2 = "Textures/UI/divine_positive2";

    //循环和可获得 初始化 换类型 处理配置到服务器的时间
    int m_divine_thenine;
    /// <summary>
    /// Both values are read from global config in OnUIResLoaded: m_divine_thenine is the progress
    /// total that hides the mask, and m_divine_change is the draw count that triggers a re-deal.
    /// </summary>
    int m_divine_change;

    GameObject m_TheSelectItem = null;

    private GS2U_LotteryResult m_LotteryResult = null;
    /// <summary>
    /// Must be non-null before any card can be clicked; SetLotteryMoney can set it back to null.
    /// </summary>
    private GS2U_LotteryMoney m_LotteryMoney = null;

    public const string KItemEffect = "UI/Skin/ItemEffect";
    public static int m_Lottery_AllNumber;
    /// <summary>
    /// Static progress value read by UpdateLottery_MainProcess when the UI loads and after every
    /// result.
    /// </summary>
    public static int m_Lottery_MainProcess;

    private GS2U_LotteryNote m_LotteryNote = null;

    /// <summary>
    /// Created lazily in OnPlayEffect and stopped in OnPreDestroy.
    /// </summary>
    BindVFXContainer m_vfxCont = null;
  
    protected override void OnUIResLoaded()
    {
        isCanReward = true;
        // Every node lookup in this panel goes through m_Offset, so this must be found before
        // OnStart and the handlers run.
        m_Offset = rootTransform.Find("Offset");
        m_txtNeedMoney = m_Offset.Find("txtNeedMoney").GetComponent<UILabel>();
        // The label's design-time text is kept; m_strLotteryMainProcess below is used the same
        // way, as a format string, so each refresh formats from the original text rather than the
        // last result.
        m_strNeedMoney = m_txtNeedMoney.text;

        m_txtProgressive_0 = m_Offset.Find("Progressive/txtProgressive/txtProgressive_0").GetComponent<UILabel>();
        m_txtProgressive_1 = m_Offset.Find("Progressive/txtProgressive/txtProgressive_1").GetComponent<UILabel>();
        m_txtProgressive_2 = m_Offset.Find("Progressive/txtProgressive/txtProgressive_2").GetComponent<UILabel>();

        m_SalveItemParent = m_Offset.Find("SlaveInfolist/SlaveItemparent").gameObject;

        m_ItemMask = m_Offset.Find("InnerPanelBg/itemList/itemBg/mask").GetComponent<UISprite>();
        m_ItemEffect = m_Offset.Find("InnerPanelBg/itemList/ItemEffect").gameObject;
        m_ItemEffect.SetActive(false);

        m_txtLotteryMainProcess = m_Offset.Find("InnerPanelBg/itemList/itemBg/txtLotteryMainProcess").GetComponent<UILabel>();
        m_strLotteryMainProcess = m_txtLotteryMainProcess.text;

        Transform rewardTran = m_Offset.Find("Progressive/itemList");
        for (int i = 0; i < rewardTran.childCount; i++)
        {
            // Expects children named item_0 up to childCount-1; a missing name makes Find return
            // null and the .gameObject access throw.
            m_rewardItemList.Add(rewardTran.Find("item_" + i).gameObject);
        }

        m_AllSlaveBtn = m_Offset.FindChild("Btns/AllSlaveBtn/Bg").gameObject;
        // The all-server tab starts selected, matching m_isServerNote = 1.
        m_selectSlave = m_AllSlaveBtn.transform;

        if (m_selectSlave != null)
        {
            m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        }

        m_MySalveBtn = m_Offset.FindChild("Btns/MySalveBtn/Bg").gameObject;
        m_MySalveBtn.transform.FindChild("Sel").gameObject.SetActive(false);
        m_ButtonClose = m_Offset.FindChild("Btns/CloseBtn").gameObject;

        UIEventListener.Get(m_ButtonClose).onClick = btnCloseThisHandler;
        UIEventListener.Get(m_AllSlaveBtn).onClick = btnAllSlaveHandler;
        UIEventListener.Get(m_MySalveBtn).onClick = btnMySalveHandler;

        m_divine_thenine = Cfgglobalsetup.GetInt("divine_thenine");
        m_divine_change = Cfgglobalsetup.GetInt("divine_change");

        UpdateLottery_MainProcess();
    }

    protected override void OnStart()
    {
        //加载背景
        TextureLoader.AsyncLoadTexture("Textures/UI/BG_Diamond", delegate(UnityEngine.Object retObject)
        {
            // The panel may have closed before the load finished, so the callback looks up the
            // live instance and unloads the texture if none exists.
            SlaveDrawPanel _instance = UIManager.Instance.FindUISceneByType<SlaveDrawPanel>();
            Texture2D texture = retObject as Texture2D;
            if (_instance != null)
            {
                UITexture mMyBuildTab1Texture = _instance.m_Offset.FindChild("Bgtexture").GetComponent<UITexture>();

                if (mMyBuildTab1Texture != null && texture != null)
                {
                    mMyBuildTab1Texture.mainTexture = texture;
                }
                m_dynaUsedTextures.Add(texture);
            } else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        });

        for (int i = 0; i < m_itemListlen; i++)
        {
            GameObject _go = m_Offset.Find("InnerPanelBg/itemList/item_" + i + "/ItemTexture").gameObject;
            // Dictionary.Add throws on a duplicate key, so this loop must not run twice over the
            // same objects.
            m_ItemPos.Add(_go, _go.transform.parent.localPosition);
            m_itemList.Add(_go);
            UIEventListener.Get(_go).onClick = this.btnGetRwardHandler;
            string m_texturePath = (i == 8) ? m_divine_rear2 : m_divine_rear;
            LoadTexture(m_texturePath, _go.GetComponent<UITexture>());
        }
    }

    //图片异步加载
    private void LoadTexture(string path, UITexture go)
    {
        // On load, if the panel still exists and a texture arrived, assigns it and re-activates
        // both the texture object and its card parent; otherwise the texture is unloaded. A null
        // target still keeps the texture in m_dynaUsedTextures.
        TextureLoader.AsyncLoadTexture(path, delegate (UnityEngine.Object retObject)
        {
            SlaveDrawPanel _instance = UIManager.Instance.FindUISceneByType<SlaveDrawPanel>();
            Texture2D texture = retObject as Texture2D;
            if (_instance != null && texture != null)
            {
                if (go != null)
                {
                    go.mainTexture = texture;
                    go.gameObject.SetActive(true);
                    go.transform.parent.gameObject.SetActive(true);
                }
                m_dynaUsedTextures.Add(texture);
            } else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        }, LoadPriority.Normal);
    }

    /// <summary>
    /// Re-deals the board: resets the counters, locks clicks through isInitPanel, collapses every
    /// card to local origin with its back texture, then starts the coroutines that fan the cards
    /// out again.
    /// </summary>
    private void InitPanel()
    {
        m_lotteryCount = 0;
        m_initItemCount = 0;
        isInitPanel = true;
        isNinePrize = false;
        for (int i = 0; i < m_itemList.Count; i++)
        {
            //销毁图片
            for(int j = 0; j < m_itemList[i].transform.childCount; j++)
            {
                // Object.Destroy is deferred to the end of the frame, so childCount stays the same
                // during this loop and every index is visited.
                UnityEngine.Object.Destroy(m_itemList[i].transform.GetChild(j).gameObject);
            }
            string m_texturePath = (i == 8) ? m_divine_rear2 : m_divine_rear;
            m_itemList[i].transform.parent.localPosition = Vector3.zero;
            m_itemList[i].transform.parent.gameObject.SetActive(true);
            LoadTexture(m_texturePath, m_itemList[i].GetComponent<UITexture>());
        
            // Runs on the shared Common.Root.coro runner rather than on this scene.
            Common.Root.coro.StartCoroutine(UpdateCoutine(m_itemList[i]));
        }

    }

    /// <summary>
    /// After 0.2 seconds, tweens the card parent from origin back to its recorded position over 0.3
    /// seconds; each finished tween calls InitFinish.
    /// </summary>
    IEnumerator UpdateCoutine(GameObject go)
    {
        yield return new WaitForSeconds(0.2f);
        if (go != null)
        {
            Vector3 postion = m_ItemPos[go];
            UITweener tweener = (UITweener)TweenPosition.Begin(go.transform.parent.gameObject, 0.3f, postion);
            // TweenPosition.Begin reuses an existing tweener on the object, so old callbacks are
            // cleared first to stop them stacking.
            tweener.onFinished.Clear();
            tweener.onFinished.Add(new EventDelegate(InitFinish));
        }
    }

    //归位
    private void Reduction(GameObject go)
    {
        // Takes the card parent, finds its original position through the ItemTexture child, then
        // tweens it home and back to unit scale over 0.3 seconds; the position tween ends in
        // OnMoveFinish.
        if (go == null)
            return;
        GameObject _goTexture = go.transform.FindChild("ItemTexture").gameObject;
        if(_goTexture != null)
        {
            Vector3 postion = m_ItemPos[_goTexture];
            UITweener tweener = (UITweener)TweenPosition.Begin(go, 0.3f, postion);
            TweenScale.Begin(go, 0.3f, new Vector3(1, 1, 1));
            tweener.onFinished.Clear();
            tweener.onFinished.Add(new EventDelegate(OnMoveFinish));
        }
    }

    public override void OnUpdate()
    {
        if (isCanRotation)
        {
            m_totalAngle += m_addAngle;
            // Rotate is given the running total each frame, so the turn per frame grows: 10°, then
            // 20°, then 30°, and so on.
            m_TheSelectItem.transform.Rotate(0, 0, m_totalAngle);
            // The card keeps spinning after the request is sent, until SetLotteryResult clears
            // isCanRotation.
            if (m_totalAngle >= m_rotateAngle && !isSendMessage)
            {
                OnPlayEffect();
                isSendMessage = true;
                U2GS_RequestLottery _msg = new U2GS_RequestLottery();
                Network.Networker.Instance.SendMessage(_msg);
            }
        }

        // Starts once SetLotteryResult sets isHideItem; clearing isSendMessage here lets the next
        // draw send its own request.
        if (isHideItem && Time.time - m_initHideTime >= m_waitTime)
        {
            isHideItem = false;
            isSendMessage = false;
            Reduction(m_TheSelectItem);
        }
    }

    //更新物件格子数据
    private void UpdateItemGroodData(Transform slot, LotteryItem lotteryItem, bool isReward = false)
    {
        // Rebuilds one slot: clears it, creates a GoodGrid for the item, layers its sprites, marks
        // claimed entries, sets visibility from the Cfgdivine entry and adds a flash effect when
        // configured.
        if (lotteryItem == null)
            return;

        for (int i = 0; i < slot.childCount; i++)
        {
            UnityEngine.Object.Destroy(slot.GetChild(i).gameObject);
        }

        Database.Cfgitem cfgItem = null;
        GoodGrid _goodGrid = null;

        // Ids of 30000 or more, or ids without an item config, create no grid, so the slot is left
        // empty once its children are destroyed.
        if (lotteryItem.m_itemId < 30000)
        {
            cfgItem = Cfgitem.GetFromDict((int)lotteryItem.m_itemId);
        }
        if (lotteryItem.m_itemId < 30000 && cfgItem != null)
        {
            _goodGrid = GoodGrid.Create(cfgItem, (int)lotteryItem.m_itemNumber);
        }
        if (_goodGrid == null)
            return;
        _goodGrid.gameObject.name = lotteryItem.m_itemId.ToString();
        _goodGrid.gameObject.SetActive(true);

        var _iconSprite = _goodGrid.transform.Find("Icon").GetComponent<UISprite>();
        // Depths 11 and 12 place the icon above its backgrounds; the flash effect below uses 13 to
        // sit above the icon.
        _iconSprite.depth = 12;
        var _iconBGSprite = _goodGrid.transform.Find("QualityBG").GetComponent<UISprite>();
        _iconBGSprite.depth = 11;

        var _bgSprite = _goodGrid.transform.Find("BG").GetComponent<UISprite>();
        _bgSprite.depth = 11;

        Transform _goodTran = _goodGrid.transform;
        //设置父节点
        _goodTran.parent = slot;
        // The local transform is reset after re-parenting so the grid sits centred in the slot at
        // the slot's scale.
        _goodTran.localPosition = Vector3.zero;
        _goodTran.localRotation = Quaternion.identity;
        _goodTran.localScale = Vector3.one;
        //设置layer
        _goodGrid.gameObject.layer = slot.gameObject.layer;

        Cfgdivine cfgdivine = Cfgdivine.GetEx((int)lotteryItem.m_pondID, (int)lotteryItem.m_onlyID);

        // Outside reward mode, an entry with a role id is shown as claimed: the Num label is
        // cloned, named after the role, moved 32 units right, given the got text, and the icon is
        // greyed.
        if(lotteryItem.m_roleID > 0 && !isReward)
        {
            GameObject obj = UnityEngine.Object.Instantiate<GameObject>(_goodGrid.transform.Find("Num").gameObject);
            obj.name = lotteryItem.m_roleName;
            obj.transform.parent = _goodGrid.transform;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = new Vector3(32, 0, 0);
            obj.transform.localScale = Vector3.one;
            UILabel gotLabel = obj.transform.GetComponent<UILabel>();
            if(gotLabel != null)
            {
                gotLabel.text = TextManager.GetText_S(TextDef.checkIn_sevenGot);
            }
            _goodGrid.transform.Find("Icon").GetComponent<UISprite>().color = Color.gray;
        }

        // With no Cfgdivine entry the grid stays active as set above; with an entry, reward slots
        // always show and other slots show only when Need_onboard is above 0.
        if (cfgdivine != null)
        {
            if (isReward)
            {
                _goodGrid.gameObject.SetActive(isReward);
            } else
            {
                bool active = cfgdivine.Need_onboard > 0;
                _goodGrid.gameObject.SetActive(active);
            }

            //是否有物件高亮特效
            if (cfgdivine.Is_flash > 0)
            {
                // The effect prefab is loaded synchronously each time a flashing entry is built.
                UnityEngine.Object prefab = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>(KItemEffect);
                if (prefab != null)
                {
                    GameObject itemEffect = UnityEngine.Object.Instantiate(prefab) as GameObject;
                    itemEffect.name = "effect";
                    itemEffect.transform.parent = _goodGrid.transform;
                    itemEffect.transform.localPosition = Vector3.zero;
                    itemEffect.transform.localScale = Vector3.one;
                    itemEffect.transform.localRotation = Quaternion.identity;
                    UITexture[] m_UiSprite = itemEffect.transform.GetComponentsInChildren<UITexture>(true);
                    foreach (UITexture go in m_UiSprite)
                    {
                        go.depth = 13;
                    }
                }
            }
        }
    }

    /// <summary>
    /// go is a card's ItemTexture object. Clicks are ignored during a draw or a re-deal, before
    /// money data exists, or while the texture has children.
    /// </summary>
    private void btnGetRwardHandler(GameObject go)
    {
        if (!isCanReward || isInitPanel || m_LotteryMoney == null || go.transform.childCount > 0)
            return;
        m_TheSelectItem = go.transform.parent.gameObject;
        isNinePrize = m_TheSelectItem.transform.localPosition != Vector3.zero ? false : true;
        m_ItemEffect.SetActive(false);
        // Depth 15 lifts the chosen card above the others while it spins; SetLotteryResult sets it
        // back to 6.
        go.GetComponent<UITexture>().depth = 15;
        isCanRotation = true;
        isCanReward = false;  
        TweenPosition.Begin(m_TheSelectItem, 0.5f, m_targetPos);
        TweenScale.Begin(m_TheSelectItem, 0.5f, new Vector3(2, 2, 1));
    }
    
    private void OnMoveFinish()
    {
        // For example, with m_divine_change of 3, the return of the third counted draw triggers a
        // re-deal; with 0, every draw does. Clicks stay blocked after a re-deal because InitPanel
        // sets isInitPanel.
        if (m_lotteryCount >= m_divine_change || isNinePrize)
        {
            InitPanel();
        }
        isCanReward = true;
        isHideItem = false;
    }

    private void OnPlayEffect()
    {
        if (m_vfxCont == null)
            m_vfxCont = new BindVFXContainer();

        // Binds the effect container to the selected card so the effect follows it.
        m_vfxCont.Bind(m_TheSelectItem.transform);
        m_vfxCont.Play("ui/g_17", true, null, null, LayerUtils.UITop);
    }

    private void InitFinish()
    {
        m_initItemCount ++;

        // Unlocks after m_itemListlen finished tweens, one per card started by InitPanel.
        if (m_initItemCount >= m_itemListlen)
        {
            isInitPanel = false;
        }
    }

    private void btnAllSlaveHandler(GameObject go)
    {
        // Switches the highlight to the clicked tab, sets the filter to all-server entries, and
        // rebuilds the list.
        m_isServerNote = 1;
        if (m_selectSlave != null)
        {
            m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
        }
        m_selectSlave = go.transform;
        m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        //更新全服数据
        UpdateSlaveInfo();
    }

    private void btnMySalveHandler(GameObject go)
    {
        // Same as the all-server tab, but filters to personal entries.
        m_isServerNote = 0;
        if (m_selectSlave != null)
        {
            m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
        }
        m_selectSlave = go.transform;
        m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        //更新个人数据
        UpdateSlaveInfo();
    }

    /// <summary>
    /// Destroys the existing rows, then adds a row for each stored note whose m_isServerNote
    /// matches the current filter.
    /// </summary>
    private void UpdateSlaveInfo()
    {
        int itemCount = 0;
        //销毁图标路径
        for (int j = 0; j < m_SalveItemParent.transform.childCount; j++)
        {
            UnityEngine.Object.Destroy(m_SalveItemParent.transform.GetChild(j).gameObject);
        }
        if (m_LotteryNote != null && m_LotteryNote.m_notes != null)
        {
            for (int i = 0; i < m_LotteryNote.m_notes.Count; i++)
            {
                //动态生成
                if (m_LotteryNote.m_notes[i].m_isServerNote == m_isServerNote)
                {
                    // The row prefab is loaded synchronously once for every matching note.
                    GameObject prefab = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/SlaveDrawPanel/SlaveItem");
                    GameObject go = NGUITools.AddChild(m_SalveItemParent, prefab);
                    go.SetActive(true);
                    go.transform.localScale = Vector3.one;
                    // Rows stack downward by m_ItemHight: row 0 sits at y 75, row 1 at 42 and row
                    // 2 at 9.
                    go.transform.localPosition = new Vector3(4, 75 - itemCount * m_ItemHight, 0);
                    var _tipBG = go.transform.Find("Value/Bg").GetComponent<UISprite>();
                    _tipBG.depth = 8;
                    UILabel itemLabel = go.transform.Find("Value/Label").GetComponent<UILabel>();
                    string titleText = TextManager.GetText_S(TextDef.divine_getTips);

                    DateTime dateTime = GameTime.GetYouWantTime(m_LotteryNote.m_notes[i].m_zbTime);

                    Database.Cfgitem item = Database.Cfgitem.GetFromDict((int)m_LotteryNote.m_notes[i].m_itemID);
                    // A note with no item config keeps the prefab's default text but still takes a
                    // row position.
                    if (item != null)
                    {
                        // Fills the tip format with the month-day hour-minute time, role name,
                        // item name and count.
                        itemLabel.text = string.Format(titleText, GameTime.GetTimeMDHM(dateTime), m_LotteryNote.m_notes[i].m_roleName, item.name, m_LotteryNote.m_notes[i].m_itemNumber);
                    }
                    itemCount++;
                }
            }
        }
    }

    public void SetLotteryNote(GS2U_LotteryNote msg)
    {
        // A null message or a null note list is ignored, and the previous notes stay shown.
        if (msg != null && msg.m_notes != null)
        {
            m_LotteryNote = msg;
            UpdateSlaveInfo();
        }
    }

    public void SetLotteryMoney(GS2U_LotteryMoney msg)
    {
        // Stored even when null, which makes btnGetRwardHandler reject every card click.
        m_LotteryMoney = msg;

        if (m_LotteryMoney == null)
            return;
        m_txtProgressive_0.text = TextManager.GetText_S(TextDef.divine_curGold) + m_LotteryMoney.m_pondGold + TextManager.GetText_S(TextDef.role_gold);
        m_txtProgressive_1.text = TextManager.GetText_S(TextDef.divine_curDimond) + m_LotteryMoney.m_pondDiamond + TextManager.GetText_S(TextDef.role_diamond);
        // The third line shows m_divine_thenine, the progress total that unlocks the last card.
        m_txtProgressive_2.text = string.Format(TextManager.GetText_S(TextDef.divine_tips), m_divine_thenine);
    }

    public void SetDestinyStar(GS2U_DestinyStar msg)
    {
        if (msg != null && msg.m_stars != null)
        {
            // Pairs stars with reward slots up to the shorter of the two lists; extra slots keep
            // their old content.
            for (int i = 0; i < msg.m_stars.Count && i < m_rewardItemList.Count; i++)
            {
                UpdateItemGroodData(m_rewardItemList[i].transform, msg.m_stars[i], true);
            }
        }
    }
    //抽奖结果
    public void SetLotteryResult(GS2U_LotteryResult msg)
    {
        m_LotteryResult = msg;
       
        // m_TheSelectItem must already be set by a click. The draw count rises only when the card
        // is away from local origin at the moment the result arrives.
        if(m_TheSelectItem.transform.localPosition != Vector3.zero)
        {
            m_lotteryCount++;
        }
     
        UpdateLottery_MainProcess();
        //设置后台状态
        isCanRotation = false;
        //还原角度
        m_totalAngle = 0.0f;
        m_TheSelectItem.transform.localRotation = Quaternion.identity;
        Transform _btusedTextureTran = m_TheSelectItem.transform.Find("ItemTexture");
        // The ninth card gets the second face-up texture.
        string m_texturePath = isNinePrize ? m_divine_positive2 : m_divine_positive;
        _btusedTextureTran.GetComponent<UITexture>().depth = 6;
        LoadTexture(m_texturePath, _btusedTextureTran.GetComponent<UITexture>());

        // Starts the m_waitTime countdown that OnUpdate checks before returning the card.
        m_initHideTime = Time.time;
        isHideItem = true;
    }

    //更新进度条
    private void UpdateLottery_MainProcess()
    {
        // For example, with m_divine_thenine of 10 and progress 4, alpha is 1 - 4/10 = 0.6;
        // progress 0 gives alpha 1 without dividing. The float cast keeps the fraction from
        // truncating to 0.
        m_txtLotteryMainProcess.text = string.Format(m_strLotteryMainProcess, m_Lottery_MainProcess);

        m_ItemMask.alpha = (m_Lottery_MainProcess == 0) ? 1 : 1 - (float)m_Lottery_MainProcess / m_divine_thenine;

        // At or above the total, the mask's parent hides and the item effect shows.
        bool active = (m_Lottery_MainProcess < m_divine_thenine);
        m_ItemMask.transform.parent.gameObject.SetActive(active);
        m_ItemEffect.SetActive(!active);
    }

    private void btnCloseThisHandler(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    protected override void OnPreDestroy()
    {
        m_LotteryResult = null;
        // Stops any effect still playing on the selected card before the panel goes away.
        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
            m_vfxCont = null;
        }
    }
}
