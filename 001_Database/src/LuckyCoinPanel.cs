/*
 * Runs a three-line, five-column slot-style lucky draw panel. OnStart wires the buttons, fills the
 * lines with a shuffled sample of lottery item icons and shows the coin count. Pressing Go with
 * coins sends a draw request and starts all lines at once; WriteWiningID may then record which
 * icon index is the prize. OnUpdate moves every sprite down each frame, wrapping it to the top
 * with the next icon from that line's cursor in m_picMark, while ChangeSpeedAndState steps each
 * line through acceleration, a shared uniform period, deceleration and a final creep. Lines stop
 * strictly in order 1, 2, 3 with a chosen end sprite at the centre, and when all three have
 * stopped LuckDrawEnd sends the end message, resets per-draw state and lets the panel close again.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Locale;
using Database;
using Network;
using Network.Messages;

public class LuckyCoinPanel : UIScene
{
    Transform m_closeBtn;
    Transform m_goBtn;
    Transform m_scrollText;
    
    /// <summary>
    /// Sprites of the first line, one per column; OnStart also collects them in m_oneLineSprite,
    /// which is the list the update loop actually moves.
    /// </summary>
    UISprite m_oneOne;
    UISprite m_oneTwo;
    UISprite m_oneThree;
    UISprite m_oneFour;
    UISprite m_oneFive;

    UISprite m_twoOne;
    UISprite m_twoTwo;
    UISprite m_twoThree;
    UISprite m_twoFour;
    UISprite m_twoFive;

    UISprite m_threeOne;
    UISprite m_threeTwo;
    UISprite m_threeThree;
    UISprite m_threeFour;
    UISprite m_threeFive;
    


    UILabel m_coinNum;

    /// <summary>
    /// Per-line sprite lists indexed by column; OnUpdate picks one by the line index 0, 1 or 2.
    /// </summary>
    List<UISprite> m_oneLineSprite = new List<UISprite>();
    List<UISprite> m_twoLineSprite = new List<UISprite>();
    List<UISprite> m_threeLineSprite = new List<UISprite>();

    /// <summary>
    /// The scrolling text moves left 2 units per frame from 310 and jumps back to 310 once it is no
    /// longer right of -310, so one pass takes about 310 frames.
    /// </summary>
    const  int   m_scrolLeft = -310;
    const  int   m_scrolRight = 310;
    const  float m_scorlSpeed = 2f;

    /// <summary>
    /// Sprite spacing and vertical wrap band: a sprite moved below -180 reappears near 270, a
    /// 450-unit band that holds exactly five sprites 90 apart; 0 is where the end sprite must come
    /// to rest.
    /// </summary>
    const  int m_distance = 90;
    const  int m_firstMarkY = 270;
    const  int m_lastMarkY  = -180;
    const  int m_centerY = 0;
    /// <summary>
    /// Each draw picks a top speed per line with the integer Random.Range, so it lies between 35
    /// and 44 units per frame; 9 is both the start speed and the floor of deceleration.
    /// </summary>
    const  int m_maxUniformSpeed = 45;
    const  int m_minUniformSpeed = 35;
    const  int m_minSpeed = 9;

    /// <summary>
    /// Deceleration divisor indexed by line; the larger values for later lines make them slow down
    /// more gently.
    /// </summary>
    float[] m_decelerationTime = { 1f, 1.5f, 2f };

    /// <summary>
    /// Seconds of the uniform phase, measured by the shared m_uniformTimeMark.
    /// </summary>
    const int m_uniformTime = 2;
    const float m_accelerationTime = 2f;
    /// <summary>
    /// Upper bound on how many icons ChooseShowIcon samples from the lottery table.
    /// </summary>
    const int m_itemNum = 10;
    const float m_stopIntervalTime = 1f;

    /// <summary>
    /// Index into m_itemItemiconPath of the prize icon for the current draw, or -1 when no prize is
    /// recorded; m_preWinningItemIndex carries the last draw's value into the next one so the
    /// scroll text can be switched back.
    /// </summary>
    int m_winningItemiconPathIndex = -1;
    int m_preWinningItemIndex = -1;
    /// <summary>
    /// Cleared when a draw starts so OnClick_Close does nothing until LuckDrawEnd sets it again.
    /// </summary>
    bool m_canClosePanel = true;

    /// <summary>
    /// m_minDistanceError is how close above centre the end sprite must be to stop; the two scales
    /// turn speed differences and remaining distance into per-frame speed changes.
    /// </summary>
    const int m_lineCount = 3;
    const float m_minDistanceError = 0.1f;
    const float m_accelerationOrDecelerationScale = 0.03f;
    const float m_stopScale = 0.01f;

    /// <summary>
    /// m_uniformTimeMark is one timer shared by all lines; m_nextStopLine is the 1-based line
    /// allowed to stop next, 0 when idle.
    /// </summary>
    float m_uniformTimeMark = 0;
    float m_stopTimeMark = 0;
    int m_nextStopLine = 0;

    int m_winningItemID;
    string m_winningItemiconPath;


    /// <summary>
    /// Icon paths the lines cycle through; filled once in OnStart and extended by WriteWiningID
    /// when the prize path is not already in it.
    /// </summary>
    List<string> m_itemItemiconPath = new List<string>();
    /// <summary>
    /// m_maxSpeed, m_speed and m_drawState hold one entry per line between ReadyToLuckDraw and
    /// LuckDrawEnd; m_picMark is instead filled once by InitFirstIcon and persists across draws as
    /// each line's cursor for the next icon a wrapping sprite receives.
    /// </summary>
    List<int> m_maxSpeed = new List<int>();
    List<float> m_speed = new List<float>();
    List<LuckDrawState> m_drawState = new List<LuckDrawState>();
    List<int> m_picMark = new List<int>();

    /// <summary>
    /// Per line, the sprite picked to stop at the centre and the icon index it received; null and
    /// -1 until it is picked.
    /// </summary>
    UISprite[] m_endSprite = new UISprite[3];
    int[] m_endPicMark = new int[] { -1, -1, -1 };
    

    bool m_isStartLuckDraw = false;
    /// <summary>
    /// Per line, whether the sprite wrapping just before the end sprite has been given its icon.
    /// </summary>
    List<bool> m_isSetBottomSecond = new List<bool>();
    /// <summary>
    /// 1-based line that keeps its own icon cursor instead of borrowing the previous line's when no
    /// prize is recorded.
    /// </summary>
    int m_randomLine = -1;

    /// <summary>
    /// Phase of one line; sprites move only in the four phases between Undefine and Stop.
    /// </summary>
    enum LuckDrawState
    {
        Undefine = 0,//空 
        Acceleration, //加速
        Uniform,//匀速
        Deceleration,//减速
        ReadyStop,//到终点速度匀速
        Stop,//可以停止
    }

    const string m_npcPicPath = "Textures/Image_npc/NpcShow_3";
	const int m_npcPicWidth = 314;
	const int m_npcPicHeight = 336;

    /// <summary>
    /// Looks up every widget by a fixed hierarchy path, so a renamed child in the panel prefab must
    /// be renamed here too; the icon list built by InitFirstIcon must exist before any draw, since
    /// every later step indexes into it.
    /// </summary>
    protected override void OnStart()
    {
        Transform btnFather = NGUITools.FindChild(rootTransform, "Anchor/Offset/Btn");
        m_goBtn = NGUITools.FindChild(btnFather, "GoButton");
        m_closeBtn = NGUITools.FindChild(btnFather, "CloseButton");

        m_coinNum = NGUITools.FindChildComponent<UILabel>(rootTransform, "Anchor/Offset/CoinNum/Num");

        Transform oneLine = NGUITools.FindChild(rootTransform, "Anchor/Offset/LuckyDraw/OneLine");
        m_oneOne = NGUITools.FindChildComponent<UISprite>(oneLine, "OneColumn/Sprite");
        m_oneTwo = NGUITools.FindChildComponent<UISprite>(oneLine, "TwoColumn/Sprite");
        m_oneThree = NGUITools.FindChildComponent<UISprite>(oneLine, "ThreeColumn/Sprite");
        m_oneFour = NGUITools.FindChildComponent<UISprite>(oneLine, "FourColumn/Sprite");
        m_oneFive = NGUITools.FindChildComponent<UISprite>(oneLine, "FiveColumn/Sprite");
        m_oneLineSprite.Add(m_oneOne);
        m_oneLineSprite.Add(m_oneTwo);
        m_oneLineSprite.Add(m_oneThree);
        m_oneLineSprite.Add(m_oneFour);
        m_oneLineSprite.Add(m_oneFive);
        m_oneLineSprite.TrimExcess();

        Transform twoLine = NGUITools.FindChild(rootTransform, "Anchor/Offset/LuckyDraw/TwoLine");
        m_twoOne = NGUITools.FindChildComponent<UISprite>(twoLine, "OneColumn/Sprite");
        m_twoTwo = NGUITools.FindChildComponent<UISprite>(twoLine, "TwoColumn/Sprite");
        m_twoThree = NGUITools.FindChildComponent<UISprite>(twoLine, "ThreeColumn/Sprite");
        m_twoFour = NGUITools.FindChildComponent<UISprite>(twoLine, "FourColumn/Sprite");
        m_twoFive = NGUITools.FindChildComponent<UISprite>(twoLine, "FiveColumn/Sprite");
        m_twoLineSprite.Add(m_twoOne);
        m_twoLineSprite.Add(m_twoTwo);
        m_twoLineSprite.Add(m_twoThree);
        m_twoLineSprite.Add(m_twoFour);
        m_twoLineSprite.Add(m_twoFive);
        m_twoLineSprite.TrimExcess();

        Transform threeLine = NGUITools.FindChild(rootTransform, "Anchor/Offset/LuckyDraw/ThreeLine");
        m_threeOne = NGUITools.FindChildComponent<UISprite>(threeLine, "OneColumn/Sprite");
        m_threeTwo = NGUITools.FindChildComponent<UISprite>(threeLine, "TwoColumn/Sprite");
        m_threeThree = NGUITools.FindChildComponent<UISprite>(threeLine, "ThreeColumn/Sprite");
        m_threeFour = NGUITools.FindChildComponent<UISprite>(threeLine, "FourColumn/Sprite");
        m_threeFive = NGUITools.FindChildComponent<UISprite>(threeLine, "FiveColumn/Sprite");
        m_threeLineSprite.Add(m_threeOne);
        m_threeLineSprite.Add(m_threeTwo);
        m_threeLineSprite.Add(m_threeThree);
        m_threeLineSprite.Add(m_threeFour);
        m_threeLineSprite.Add(m_threeFive);
        m_threeLineSprite.TrimExcess();

        m_scrollText = NGUITools.FindChild(rootTransform, "Anchor/Offset/ScrollingPanel/ScrollingText");

        UIEventListener.Get(m_goBtn.gameObject).onClick += OnClick_LuckDraw;
        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;

        FillWord();
        // Builds the icon list and gives all three lines the same starting icons, which later
        // draws continue from.
        InitFirstIcon();
        SetCoinNum(Singleton<LuckyCoinLogic>.Instance.luckyCoinNum);

        LoadTexture();
    }

	void LoadTexture()
	{
        // The callback captures a local copy of this and clears it after use; the texture goes to
        // the NPC sprite when that object is found, otherwise it is unloaded at once.
        LuckyCoinPanel panel = this;
        TextureLoader.AsyncLoadTexture(m_npcPicPath, delegate(UnityEngine.Object retObject)
           {
               Texture2D texture = retObject as Texture2D;
               if (panel != null)
               {
                   GameObject npcSprite = NGUITools.FindChild(panel.rootTransform, "Anchor/Offset/CoinNum/NPCSprite").gameObject;

                   if (npcSprite != null)
                   {
                       UITexture npcTexture = npcSprite.RequireComponent<UITexture>();

                       if (npcTexture != null)
                       {
                           npcTexture.mainTexture = texture;

                           // Fixed display size regardless of the loaded texture's own size.
                           npcTexture.width = m_npcPicWidth;
                           npcTexture.height = m_npcPicHeight;

                       }

                       // Recorded whenever the NPC sprite object was found, even if no UITexture
                       // was returned.
                       m_dynaUsedTextures.Add(texture);
                   }
                   else
                       TextureLoader.UnloadTexture(ref texture);

               }
               panel = null;
           }, 0);
	}

    void FillWord()
    {
        NGUITools.FindChildComponent<UILabel>(rootTransform, "Anchor/Offset/Btn/GoButton/24_g_1").text = TextManager.GetText_S(TextDef.luckDraw_start);
    }

    /// <summary>
    /// Does nothing until OnStart has found the label.
    /// </summary>
    public void SetCoinNum(int coinCount)
    {
        if (m_coinNum != null)
        {
            m_coinNum.text = string.Format(TextManager.GetText_S(TextDef.luckDraw_own), coinCount);
        }
    }

    /// <summary>
    /// Samples icon paths from lottery rows numbered from 1: with fewer than 10 rows it takes all
    /// of them, otherwise 10 consecutive rows from a random start, wrapping past the last row back
    /// to row 1; e.g. 12 rows starting at row 8 give rows 8 to 12 then 1 to 5. The list is then
    /// shuffled.
    /// </summary>
    void ChooseShowIcon()
    {
        int cfgNum = CfgLottery.rowCount;
        if (cfgNum < m_itemNum)
        {
            for (int i = 1; i < cfgNum + 1; i++)
            {
                m_itemItemiconPath.Add(Cfgitem.GetFromDict(CfgLottery.Get(i).Item_id).iconPath.ToString());
            }

        }
        else
        {
            // Integer Random.Range excludes the upper bound, so the start row is between 1 and
            // cfgNum - 1.
            int rowId = UnityEngine.Random.Range(1, cfgNum);
            for (int i = 0; i < m_itemNum; i++)
            {
                m_itemItemiconPath.Add(Cfgitem.GetFromDict(CfgLottery.Get(rowId).Item_id).iconPath.ToString());
                rowId++;
                if (rowId > cfgNum)
                {
                    rowId = 1;
                }
            }
            
        }

        m_itemItemiconPath.TrimExcess();
        
        DisruptOrder();
    }

    /// <summary>
    /// Swaps each position with one picked by integer Random.Range(0, iconCount - 1), that is from
    /// 0 to iconCount - 2.
    /// </summary>
    void DisruptOrder()
    {
        int iconCount = m_itemItemiconPath.Count;
        for (int i = 0; i < iconCount; i++)
        {
            int  randomIndex = UnityEngine.Random.Range(0, iconCount - 1);
            string  temp = m_itemItemiconPath[randomIndex];
            m_itemItemiconPath[randomIndex] = m_itemItemiconPath[i];
            m_itemItemiconPath[i] = temp;
        }
    }


    /// <summary>
    /// Fills the five columns of all three lines with consecutive icons from a random start,
    /// wrapping at the list end, then sets every line's cursor to the icon after the last column.
    /// Example: 10 icons, start 7: columns get 7, 8, 9, 0, 1 and each cursor is 2.
    /// </summary>
    void InitFirstIcon()
    {
        ChooseShowIcon();
        // Start is from 0 to Count - 2, or 0 with a single icon; an empty icon list makes the
        // indexing below throw.
        int iconIndex = UnityEngine.Random.Range(0, m_itemItemiconPath.Count - 1);
        for (int i = 0; i < m_oneLineSprite.Count; i++)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, m_oneLineSprite[i], m_itemItemiconPath[iconIndex]);
            UIResourPath.SetAllIcon(ResourceType.Item, m_twoLineSprite[i], m_itemItemiconPath[iconIndex]);
            UIResourPath.SetAllIcon(ResourceType.Item, m_threeLineSprite[i], m_itemItemiconPath[iconIndex]);
            iconIndex++;
            if (iconIndex >= m_itemItemiconPath.Count)
            {
                iconIndex = 0;
            }
        }

        // One cursor per line; this count has to match m_lineCount, since the update reads
        // m_picMark by line index.
        for (int i = 0; i < 3;i++ )
        {
            m_picMark.Add(iconIndex);
        }
        m_picMark.TrimExcess();
    }

    /// <summary>
    /// Called by CheckLuckDrawEnd once every line has stopped. The scroll text is updated before
    /// the winning index is cleared, because ChangeScorllTextWhenEnd reads it. m_picMark is not
    /// reset, so the next draw continues each line's icon sequence.
    /// </summary>
    void LuckDrawEnd()
    {
        U2GS_LuckyDrawEnd msg = new U2GS_LuckyDrawEnd();
        Networker.Instance.SendMessage(msg);

        ChangeScorllTextWhenEnd();
        
        m_speed.Clear();

        m_maxSpeed.Clear();

        m_winningItemID = 0;
        m_winningItemiconPath = null;
        // Kept so ChangeScorllTextWhenBegin can restore the normal scroll text when the next draw
        // starts.
        m_preWinningItemIndex = m_winningItemiconPathIndex;
        m_winningItemiconPathIndex = -1;
        m_canClosePanel = true;
        m_isStartLuckDraw = false;


        m_drawState.Clear();

        m_nextStopLine = 0;

        m_isSetBottomSecond.Clear();

        for (int i = 0; i < m_endSprite.Length; i++)
        {
            m_endSprite[i] = null;
        }

        for (int i = 0; i < m_endPicMark.Length;i++ )
        {
            m_endPicMark[i] = -1;
        }

        m_randomLine = -1;
    }

    /// <summary>
    /// After a winning draw, switches the scroll text to the other sprite and restarts its pass
    /// from the right edge.
    /// </summary>
    void ChangeScorllTextWhenEnd()
    {
        if (m_winningItemiconPathIndex != -1)
        {
            m_scrollText.GetComponent<UISprite>().spriteName = "font2";
            Vector3 scrollTextPos = m_scrollText.localPosition;
            m_scrollText.localPosition = new Vector3(m_scrolRight, scrollTextPos.y, scrollTextPos.z);
        }
    }
    //美术字体要回滚
    void ChangeScorllTextWhenBegin()
    {
        // Runs every frame from PlayScrollText, but clearing m_preWinningItemIndex makes it act
        // only once per draw.
        if (m_preWinningItemIndex != -1 && m_isStartLuckDraw)
        {
            m_preWinningItemIndex = -1;
            m_scrollText.GetComponent<UISprite>().spriteName = "font1";
            Vector3 scrollTextPos = m_scrollText.localPosition;
            m_scrollText.localPosition = new Vector3(m_scrolRight, scrollTextPos.y, scrollTextPos.z);
        }
    }


    /// <summary>
    /// Looks up the item, stores its ID and icon path, and sets m_winningItemiconPathIndex to the
    /// path's position in the icon list, appending the path first if absent. An unknown ID changes
    /// nothing, so the draw ends with index -1 as a loss. Appending lengthens the list that every
    /// line's cursor wraps over.
    /// </summary>
    public void WriteWiningID(int id)
    {
        Cfgitem itemCfg = Cfgitem.GetFromDict(id);
        if (itemCfg != null)
        {
            m_winningItemID = id;
            m_winningItemiconPath = itemCfg.iconPath.ToString();
            if (!m_itemItemiconPath.Contains(m_winningItemiconPath) )
            {
                
                m_itemItemiconPath.Add(m_winningItemiconPath);
                m_winningItemiconPathIndex = m_itemItemiconPath.Count - 1;
                m_itemItemiconPath.TrimExcess();
            }
            else
            {
                int c = m_itemItemiconPath.Count;
                for (int i = 0; i < c; i++ )
                {
                    if ( string.Compare(m_itemItemiconPath[i], m_winningItemiconPath) == 0 )
                    {
                        m_winningItemiconPathIndex = i;
                        break;
                    }
                }
            }
        }
        
    }


    #region 按钮点击事件 以及开始抽奖的准备工作
    /// <summary>
    /// Ignored while a draw runs. With coins, sends the draw request and starts spinning at once
    /// without waiting for a reply; the prize index is only read once a line reaches its stopping
    /// phase. Otherwise shows a low-priority system prompt.
    /// </summary>
    public void OnClick_LuckDraw(GameObject go)
    {
        if (m_isStartLuckDraw)
            return;

        if ( Singleton<LuckyCoinLogic>.Instance.luckyCoinNum > 0 )
        {
            m_canClosePanel = false;
            //start luckydraw
            U2GS_LuckyDraw msg = new U2GS_LuckyDraw();
            Networker.Instance.SendMessage(msg);
            ReadyToLuckDraw();
        }
        else
        {
            // piao bu gou
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.luckDraw_none),
                                                null,
                                                null,
                                                0, 
                                                MsgPriority.Low, 
                                                true, 
                                                true);
        }
    }

    /// <summary>
    /// Adds one entry per line: random top speed, start speed 9, Acceleration, flag cleared. The
    /// lists must be empty beforehand, which LuckDrawEnd ensures; otherwise the update would read
    /// stale entries at indexes 0 to 2.
    /// </summary>
    public void ReadyToLuckDraw()
    {
        for (int i = 0; i < m_lineCount; i++)
        {
            m_maxSpeed.Add(UnityEngine.Random.Range(m_minUniformSpeed, m_maxUniformSpeed));
            m_speed.Add(m_minSpeed);
            m_drawState.Add(LuckDrawState.Acceleration);
            m_isSetBottomSecond.Add(false);
        }
        m_maxSpeed.TrimExcess();
        m_speed.TrimExcess();

        m_isStartLuckDraw = true;

        m_uniformTimeMark = 0;
        m_stopTimeMark = 0;
        m_nextStopLine = 1;
        // Integer Random.Range excludes 3, so with three lines this is always 2.
        m_randomLine = UnityEngine.Random.Range(2, m_lineCount);
    }
    #endregion

    #region 关闭界面
    /// <summary>
    /// Closes only when no draw is running.
    /// </summary>
    public void OnClick_Close(GameObject go)
    {
        if (m_canClosePanel)
        {
            UIManager.Instance.CloseScene(this, true);
        }
    }
    #endregion


    /// <summary>
    /// Ends the draw only when every line is in Stop.
    /// </summary>
    void CheckLuckDrawEnd()
    {
        bool isEnd = true;
        for (int i = 0; i < m_lineCount; i++)
        {
            isEnd = isEnd && m_drawState[i] == LuckDrawState.Stop;
        }
        if (isEnd)
        {
            LuckDrawEnd();
        }
    }

    /// <summary>
    /// Gives the sprite the icon at the line's cursor and advances the cursor, wrapping to 0. A
    /// valid picMarkIndex first moves the cursor there, so the sprite gets that icon and the next
    /// wrapping sprite gets the one after; -1 or any out-of-range value keeps the cursor.
    /// </summary>
    void RsetPic(int line, UISprite sprite, int picMarkIndex = -1)
    {
        if( picMarkIndex >= 0 && picMarkIndex < m_itemItemiconPath.Count)
             m_picMark[line] = picMarkIndex;

        UIResourPath.SetAllIcon(ResourceType.Item, sprite, m_itemItemiconPath[m_picMark[line]]);
        m_picMark[line] ++;

        if (m_picMark[line] >= m_itemItemiconPath.Count)
        {
            m_picMark[line] = 0;
        }
    }

    #region 每帧刷新
    /// <summary>
    /// Moves each sprite of every line that is neither Undefine nor Stop down by that line's speed;
    /// a sprite falling below -180 reappears at the top with a new icon. Speeds and phases are
    /// updated only after all sprites have moved.
    /// </summary>
    public override void OnUpdate()
    {
        PlayScrollText();
        if (m_isStartLuckDraw)
        {
            for (int i = 0; i < m_lineCount; i++ )
            {
                List<UISprite> line;
                switch (i)
                {
                    case 0:
                        line = m_oneLineSprite;
                        break;
                    case 1:
                        line = m_twoLineSprite;
                        break;
                    case 2:
                        line = m_threeLineSprite;
                        break;
                    default:
                        line = m_threeLineSprite;
                        break;
                }

                for (int j = 0; j < line.Count; j ++)
                {
                    if (m_drawState[i] != LuckDrawState.Undefine && m_drawState[i] != LuckDrawState.Stop)
                    {
                        Vector3 oldPos = line[j].transform.localPosition;
                        float posY = oldPos.y - m_speed[i];
                        if (posY < m_lastMarkY)
                        {
                            // Keeps the overshoot: y -190 becomes 270 - 10 = 260, so spacing
                            // within the 450-unit band is preserved.
                            posY = m_firstMarkY - (m_lastMarkY - posY);
                            // In ReadyStop only the line numbered m_nextStopLine sets up its stop;
                            // other waiting lines wrap sprites without changing their icons.
                            if (m_drawState[i] == LuckDrawState.ReadyStop)
                            {
                                if (!m_isSetBottomSecond[i])
                                {
                                    if (m_nextStopLine == i + 1)
                                    {
                                        // First wrap of the stopping line: this sprite sits one
                                        // spacing above the one that will stop at the centre.
                                        m_isSetBottomSecond[i] = true;
                                        //判断有没有中奖 中奖第四格为奖品
                                        if (m_winningItemiconPathIndex > -1)
                                        {
                                            // With a prize at index W this sprite gets W - 1, or
                                            // the last index when W is 0, which leaves the cursor
                                            // at W for the end sprite.
                                            if (m_winningItemiconPathIndex - 1 < 0)
                                            {
                                                RsetPic(i, line[j], m_itemItemiconPath.Count - 1);
                                            }
                                            else
                                            {
                                                RsetPic(i, line[j], m_winningItemiconPathIndex - 1);
                                            }
                                        }
                                        else//没有中奖 接之前的图片
                                        {
                                            // From the second line on, the cursor comes from the
                                            // line before, except on the line numbered
                                            // m_randomLine. With 6 or fewer icons the previous end
                                            // icon E is copied, so this sprite gets E and the end
                                            // sprite E + 1; otherwise the previous line's current
                                            // cursor is copied.
                                            if (i > 0)
                                            {
                                                if (m_endPicMark[i - 1] != -1 && m_itemItemiconPath.Count <= 6)
                                                {
                                                    if (i + 1 != m_randomLine)
                                                    {
                                                        //为了处理服务端列表小于6的情况
                                                        m_picMark[i] = m_endPicMark[i - 1];
                                                    }
                                                    
                                                }
                                                else if (i + 1 != m_randomLine)
                                                {
                                                    m_picMark[i] = m_picMark[i - 1];
                                                }
                                            }
                                            RsetPic(i, line[j]);
                                        }
                                    }//if (m_nextStopLine == i + 1)
                                }
                                else//已经设置第四张图片
                                {
                                    // Second wrap: this sprite becomes the end sprite that
                                    // ChangeSpeedAndState brings to the centre; its icon index is
                                    // stored for the next line.
                                    if (m_endSprite[i] == null)
                                    {
                                        
                                        if (m_winningItemiconPathIndex > -1)
                                        {
                                            m_endPicMark[i] = m_winningItemiconPathIndex;

                                            RsetPic(i, line[j], m_winningItemiconPathIndex);
                                            
                                        }
                                        else
                                        {
                                            m_endPicMark[i] = m_picMark[i];
                                            RsetPic(i, line[j]);
                                        }
                                        
                                        m_endSprite[i] = line[j];
                                    }
                                    else
                                    {
                                        // Wraps after the end sprite just continue the cursor.
                                        RsetPic(i, line[j]);                                                    
                                    }
                                }

                            }//if (m_drawState[i] == LuckDrawState.ReadyStop)
                            else
                            {
                                RsetPic(i, line[j]);
                            }

                        }//if (posY < m_lastMarkY)

                        line[j].transform.localPosition = new Vector3(oldPos.x, posY, oldPos.z);
                    }//if (m_drawState[i] != LuckDrawState.Undefine && m_drawState[i] != LuckDrawState.Stop)
                }//for (int j = 0; j < line.Count; j ++)
                
            }//for (int i = 0; i < m_lineCount; i++ )


            ChangeSpeedAndState();

        }//if (m_isStartLuckDraw)

    }//void OnUpdate()

    /// <summary>
    /// Advances each line's speed and phase once per frame. Acceleration adds (max - 9) / 2 × 0.03
    /// per frame until the top speed, e.g. max 40 gives 0.465 and about 67 frames; the line
    /// switches to Uniform on the following frame.
    /// </summary>
    void ChangeSpeedAndState()
    {
        bool isUniformTimeMarkChange = false;
        for (int i = 0; i < m_lineCount; i++)
        {
            float tempSpeed = 0f;
            if (m_isStartLuckDraw)
            {
                if (m_drawState[i] == LuckDrawState.Acceleration)
                {
                    if (m_speed[i] < m_maxSpeed[i])
                    {
                        tempSpeed = m_speed[i] + (m_maxSpeed[i] - m_minSpeed) / m_accelerationTime * m_accelerationOrDecelerationScale;
                        m_speed[i] = tempSpeed > m_maxSpeed[i] ? m_maxSpeed[i] : tempSpeed;
                    }
                    else
                    {
                        m_drawState[i] = LuckDrawState.Uniform;
                    }
                }
                else if (m_drawState[i] == LuckDrawState.Uniform)
                {
                    // The shared timer advances once per frame however many lines are uniform; as
                    // it is not reset per line, a line reaching Uniform late gets a shorter
                    // uniform phase, or none once 2 seconds have passed.
                    if (!isUniformTimeMarkChange)
                    {
                        m_uniformTimeMark += Time.deltaTime;
                        isUniformTimeMarkChange = true;
                    }

                    if (m_uniformTimeMark >= m_uniformTime)
                    {
                        m_drawState[i] = LuckDrawState.Deceleration;
                    }
                }
                else if (m_drawState[i] == LuckDrawState.Deceleration)
                {
                    if (m_speed[i] > m_minSpeed)
                    {
                        tempSpeed = m_speed[i] - (m_maxSpeed[i] - m_minSpeed) / m_decelerationTime[i] * m_accelerationOrDecelerationScale;
                        m_speed[i] = tempSpeed < m_minSpeed ? m_minSpeed : tempSpeed;
                    }
                    else
                    {
                        m_drawState[i] = LuckDrawState.ReadyStop;
                    }
                }
                else if (m_drawState[i] == LuckDrawState.ReadyStop && m_nextStopLine == i + 1 )
                {
                    if (m_endSprite[i] != null)
                    {

                        float distance = m_endSprite[i].transform.localPosition.y - m_centerY;
                        // Stops once the end sprite is within 0.1 above centre or below it;
                        // advancing m_nextStopLine lets the next line begin its stop.
                        if ((distance > 0 && distance <= m_minDistanceError) || distance < 0)
                        {
                            m_drawState[i] = LuckDrawState.Stop;
                            m_nextStopLine++;
                            CheckLuckDrawEnd();
                        }
                        // Within one spacing above centre, speed drops each frame by (90 - d) ×
                        // 0.01, never below 0.5; e.g. speed 9 at d = 60 becomes 8.7. The
                        // reductions compound frame to frame, so the sprite creeps in.
                        if (distance > 0 && distance > m_minDistanceError && distance < m_distance)
                        {
                            float sp = m_speed[i] - (m_distance - distance > 0 ? m_distance - distance : distance) * m_stopScale;
                            m_speed[i] = sp > 0.5 ? sp : 0.5f;
                        }
                    }
                }
            }
        }
    }

    //运动字体
    void PlayScrollText()
    {
        // Moves the scroll text left 2 units per frame; after a pass it restarts at the right edge
        // with the normal sprite, so the post-win sprite lasts one pass.
        if (m_scrollText != null)
        {
            ChangeScorllTextWhenBegin();
            Vector3 scrollTextPos = m_scrollText.localPosition;
            if (scrollTextPos.x > m_scrolLeft)
            {
                m_scrollText.localPosition = new Vector3(scrollTextPos.x - m_scorlSpeed, scrollTextPos.y, scrollTextPos.z);

            }
            else
            {
                m_scrollText.GetComponent<UISprite>().spriteName = "font1";
                m_scrollText.localPosition = new Vector3(m_scrolRight, scrollTextPos.y, scrollTextPos.z);
            }
        }
        
    }
    #endregion


}
