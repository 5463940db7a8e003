/*
 * Shows the guild boss screen for levels 1 to maxindex. It has a swipeable strip of three boss
 * cards, a row of level buttons, the player and guild rankings, the rewards and an enter button.
 * Server data is read from the static fields panelinfo, myrankinfo and guildrankinfo. CurIndex and
 * in_progress_index decide which levels are locked and which level the enter request targets.
 * Every change of level, whether by drag, by level button or on first load, ends in ChangeIndex,
 * which asks the server for that level's guild kill ranks and redraws every section from the
 * cached messages. Card art loads asynchronously and is kept only while the panel still exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Database;
using Locale;
using Network;
using Network.Messages;
using Daily;
namespace Guild
{
    public class GuildBossPanel : MaximizeBasePanel
    {
        /// <summary>
        /// Level currently shown, kept within 1..maxindex by Drag and the level buttons; Slide and
        /// SelectIndex change it, and every Update method reads it.
        /// </summary>
        int index;        
        Transform RightTop;
        Transform LeftBottom;
        Transform RightBottom;        
        Transform LeftTop;
        Transform PlayerNullHint;
        Transform GuildNullHint;
        public static int NpcID = 5434;
        /// <summary>
        /// Highest unlocked level: buttons above it show a lock and UpdateLeftBottom disables
        /// entering them. The panel also opens on this level.
        /// </summary>
        public static int CurIndex = 1;
        /// <summary>
        /// Level with a fight already running, or 0 for none; when set, the enter dialog text and
        /// the enter request use it instead of the shown level.
        /// </summary>
        public static int in_progress_index = 0;
        /// <summary>
        /// Set by DragOver and cleared by the first Drag event after it, so one drag-over gives at
        /// most one slide.
        /// </summary>
        bool isDragOver;
        /// <summary>
        /// Number of boss levels; it sizes the level button row and bounds swipes and card art.
        /// </summary>
        int maxindex = 10;
        
        GameObject artprefab;
        /// <summary>
        /// Cached server messages read by UpdateInfo; panelinfo must already be set when the panel
        /// loads, since UpdateRank and UpdateRightTopString read its members without a null check.
        /// </summary>
        public static GS2U_RequestGuildBossInfo_Sync panelinfo;
        public static GS2U_MyGuildBossRank myrankinfo;
        public static GS2U_MyGuildKillBossRank guildrankinfo;
        GameObject changeBtnprefab;
        /// <summary>
        /// Reactivates an existing instance if one is found, otherwise opens a new scene from the
        /// prefab path; either way the caller gets the instance.
        /// </summary>
        public static GuildBossPanel Open()
        {
            GuildBossPanel panel = UIManager.Instance.FindUISceneByType<GuildBossPanel>(true);
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<GuildBossPanel>("UI/Panel/GuildBoss/GuildBossPanel", false, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            RightTop = rootTransform.FindChild("PanelOffset/Righttop");
            LeftBottom = rootTransform.FindChild("PanelOffset/LeftBottom");
            RightBottom = rootTransform.FindChild("PanelOffset/RightBottom");
            LeftTop = rootTransform.FindChild("PanelOffset/Lefttop");

            PlayerNullHint =  LeftTop.FindChild("ListPanel/PlayerNull");
            PlayerNullHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.guildboss_strings_14);
            GuildNullHint = LeftTop.FindChild("ListPanel/GuildNull");
            GuildNullHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.guildboss_strings_13);
            // Drag acts only after DragOver has fired; see isDragOver.
            UIEventListener.Get(RightTop.FindChild("Art").gameObject).onDragOver += DragOver;
            UIEventListener.Get(RightTop.FindChild("Art").gameObject).onDrag += Drag;
            // The delegate reads index when clicked, so the award panel opens for whichever level
            // is shown at that moment.
            UIEventListener.Get(RightTop.FindChild("Des/AwardBtn").gameObject).onClick += delegate(GameObject go)
            {
                GuildBossAwardPanel.Open(index);
            };
            UIEventListener.Get(
                RightBottom.FindChild("EnterBtn").gameObject).onClick += delegate(GameObject go)
            {
                // Confirm dialog: the text names the running level when in_progress_index is set,
                // otherwise the shown level; only OK calls RequirEnter, and Cancel does nothing.
                ButtonInformation okbtn = new ButtonInformation();
                okbtn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                okbtn.buttonFunc = RequirEnter;
                ButtonInformation noBtn = new ButtonInformation();
                noBtn.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                noBtn.buttonFunc = null;

                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                    MsgType.SystemMsgNew,
                    in_progress_index==0?string.Format(TextManager.GetText_S(TextDef.guildboss_strings_10),GetIndexString(index)):
                    string.Format(TextManager.GetText_S(TextDef.guildboss_strings_11), GetIndexString(in_progress_index)),
                    okbtn,
                    noBtn,
                    0,
                    MsgPriority.Low,
                    true,true);
            };
            // This only greys the button when the daily activity is unavailable. UpdateLeftBottom
            // runs later from InitArt and sets the button again from the level lock and this check.
            if (!Singleton<DailyManager>.Instance.CheckValid(DailyType.GuildBoss))
            {
                RightBottom.FindChild("EnterBtn").GetComponent<BoxCollider>().enabled = false;
                RightBottom.FindChild("EnterBtn/bg").GetComponent<UISprite>().color = Color.gray;
            }

            artprefab = RightTop.FindChild("Art/item").gameObject;
            changeBtnprefab = LeftBottom.FindChild("ChangeBtn/item").gameObject;
            // Order matters: index must be set before InitChangeBtn so the matching level toggle
            // starts checked, and the level buttons must exist before InitArt, whose ChangeIndex
            // call reaches UpdateLeftBottom and picks button child index - 1.
            index = CurIndex;
            InitChangeBtn(maxindex);
            InitArt(index);
            IntiStaticString();
        }
        /// <summary>
        /// The level is cast to a byte, and a running fight replaces the shown level, e.g. shown 3
        /// with in_progress_index 2 requests level 2.
        /// </summary>
        void RequirEnter()
        {
            U2GS_RequestEnterGuildBoss msg = new U2GS_RequestEnterGuildBoss();
            msg.m_rquestBosslevel = (byte)index; 
            if (in_progress_index != 0)
            {
                msg.m_rquestBosslevel = (byte)in_progress_index; 
            }
            Networker.Instance.SendMessage(msg);

        }
        string GetIndexString(int para)
        {
            return Cfgguild_boss.Get(para).BossClass;
        }

        /// <summary>
        /// Common step after any level change: requests kill ranks for the new level, redraws at
        /// once from the cached messages, then records the level in GuildBossManganer.
        /// </summary>
        void ChangeIndex()
        {
            U2GS_MyGuildKllBossRank msg = new U2GS_MyGuildKllBossRank();
            msg.m_guildLevel = (uint)index;
            Networker.Instance.SendMessage(msg);
            UpdateInfo();
            Singleton<GuildBossManganer>.Instance.index = index;
        }
        /// <summary>
        /// Runs right after the request is sent without waiting for a reply, so every section shows
        /// what the static messages hold at that moment.
        /// </summary>
        void UpdateInfo()
        {
            UpdateRank(panelinfo);
            UpdateRightTopString();
            UpdateLeftBottom();
            UpdateAward();
            UpdatemyRank(guildrankinfo);
            UpdatemyRank(myrankinfo);
        }
        /// <summary>
        /// Builds cards for para - 1, para and para + 1; the x values -1, 0 and 1 only precede
        /// Reposition, which lays the cards out. Slide and SelectIndex later tell the cards apart
        /// only by x beyond ±500, so they depend on the grid spacing placing the outer cards there.
        /// </summary>
        void InitArt(int para)
        {
            for (int i = -1; i < 2; i++)
            {
                GameObject artitem = NGUITools.AddChild(
                    RightTop.FindChild("Art/List").gameObject, artprefab);
                artitem.transform.localPosition = new Vector3(i, 0, 0);
                InitOneArt(para+i, artitem);
                artitem.gameObject.SetActive(true);
            }

            RightTop.FindChild("Art/List").GetComponent<UIGrid>().Reposition();            
            ChangeIndex();
        }
        /// <summary>
        /// Drags under 4 units horizontally are ignored after truncation, so 3.9 counts as 3.
        /// Dragging right steps to the previous level and dragging left to the next, never past 1
        /// or maxindex.
        /// </summary>
        void Drag(GameObject go, Vector2 para)
        {

            if (isDragOver)
            {
                if ((int)Math.Abs(para.x) >= 4)
                {
                    if (para.x > 0 && index>1)
                    {
                        Slide(true);
                    }
                    if (para.x < 0 && index < maxindex)
                    {
                        Slide(false);
                    }
                }
                // Cleared even when no slide happened, so a short drag uses up the drag-over.
                isDragOver = false;
            }         
        }        
        /// <summary>
        /// Keeps three cards around index. E.g. at index 5 showing 4, 5, 6, a right slide sets
        /// index 4, removes card 6 and adds card 3 at x -1001 so Reposition puts it leftmost,
        /// giving 3, 4, 5.
        /// </summary>
        void Slide(bool isright)
        {
            Transform artlist= RightTop.FindChild("Art/List");
            Transform churightitem = null;
            Transform churleftitem = null;
            // Expects exactly three children; the middle card is left untouched.
            for (int i = 0; i < 3; i++)
            {
                Transform tmpitem = artlist.GetChild(i);
                if (tmpitem.localPosition.x > 500)
                {                    
                    churightitem = tmpitem;                    
                }
                else if (tmpitem.localPosition.x < -500)
                {                    
                    churleftitem = tmpitem;                    
                }                
            }
            if (isright)
            {
                index--;                
                if (churightitem != null)
                {
                    // DestroyImmediate removes the child at once, so Reposition and later GetChild
                    // calls see only the remaining cards; a deferred Destroy would keep it in the
                    // list until frame end.
                    UnityEngine.Object.DestroyImmediate(churightitem.gameObject);
                }
                GameObject artitem = NGUITools.AddChild(
                    RightTop.FindChild("Art/List").gameObject, artprefab);
                artitem.transform.localPosition = new Vector3(-1001, 0, 0);
                InitOneArt(index - 1, artitem);
                artitem.gameObject.SetActive(true);
            }
            else
            {                
                index++;
                if (churleftitem != null)
                {
                    UnityEngine.Object.DestroyImmediate(churleftitem.gameObject);
                }
                GameObject artitem = NGUITools.AddChild(
                    RightTop.FindChild("Art/List").gameObject, artprefab);
                artitem.transform.localPosition = new Vector3(1001, 0, 0);
                InitOneArt(index + 1, artitem);
                artitem.gameObject.SetActive(true);
            }
            RightTop.FindChild("Art/List").GetComponent<UIGrid>().Reposition();
            ChangeIndex();
        }
        void DragOver(GameObject go)
        {
            isDragOver = true;
        }
        /// <summary>
        /// The label shows the number even outside 1..maxindex (0 or maxindex + 1 at the ends);
        /// only valid levels load background art.
        /// </summary>
        void InitOneArt(int index,GameObject go)
        {            
            go.transform.FindChild("GameObject").GetComponent<UILabel>().text = index.ToString();
            if (index <= maxindex && index>=1)
            {
                Cfgguild_boss boss = Cfgguild_boss.Get(index);
                AddTextrue(boss.background, go.transform);
            }
        }
        void UpdateRightTopString()
        {
            // Description fields come from config for index; the begin time comes from daily
            // interface entry 106.
            Cfgguild_boss boss = Cfgguild_boss.Get(index);
            Cfgmonster monster = Cfgmonster.Get(boss.monsterID);
            RightTop.FindChild("Des/Name/Index").GetComponent<UILabel>().text = boss.BossClass;
            RightTop.FindChild("Des/Name").GetComponent<UILabel>().text = monster.ShowName;
            RightTop.FindChild("Des/time").GetComponent<UILabel>().text = Cfgdailyinterface_index.
                Get(106).begintime;
            RightTop.FindChild("Des/des").GetComponent<UILabel>().text = boss.boss_describe;
            // Best guild is entry index - 1 of the fast-record list, or "---" when the list is
            // missing or too short, e.g. 3 records with index 4.
            RightTop.FindChild("Des/bestGuild").GetComponent<UILabel>().text =
                panelinfo.m_listFastrecord != null && index <= panelinfo.m_listFastrecord.Count ?
                panelinfo.m_listFastrecord[index - 1].m_guildname : "---";
            UIEventListener.Get(RightTop.FindChild("Des/AwardBtn").gameObject)
                .parameter = index; 
        }
        /// <summary>
        /// Ranks show only when panelinfo's level equals the shown level; otherwise the hint
        /// appears and the player rows are removed. A null list shows the hint and leaves existing
        /// rows as they are.
        /// </summary>
        void UpdateRank(GS2U_RequestGuildBossInfo_Sync info)
        {
            List<GuildHurtList> rank = info.m_listHurtList;
            if (info.m_hurtBosslevel != index)
            {
                PlayerNullHint.GetComponent<UILabel>().enabled = true;
                for (int i = 0; i < LeftTop.FindChild("ListPanel/PlayerList").childCount; i++)
                {
                    // Destroy is deferred to frame end, so childCount and GetChild(i) stay stable
                    // while this loop runs.
                    UnityEngine.Object.Destroy(LeftTop.FindChild("ListPanel/PlayerList").GetChild(i).gameObject);
                }
            }
            else if(rank!=null)
            {

                PlayerNullHint.GetComponent<UILabel>().enabled = false;

                // Adds a new row per entry, cloned from the item template; RankPanelGrid then
                // positions every row.
                for (int i = 0; i < rank.Count; i++)
                {
                    GameObject ranklistitem = NGUITools.AddChild(
                        LeftTop.FindChild("ListPanel/PlayerList").gameObject,
                        LeftTop.FindChild("ListPanel/item").gameObject);
                    ranklistitem.transform.FindChild("Rank").GetComponent<UILabel>().text = (i + 1).ToString();
                    ranklistitem.transform.FindChild("Name").GetComponent<UILabel>().text = rank[i].m_name;
                    ranklistitem.transform.FindChild("Value").GetComponent<UILabel>().text = GetHurt(rank[i].m_hurt);                    
                    ranklistitem.SetActive(true);
                }
                RankPanelGrid(LeftTop.FindChild("ListPanel/PlayerList"));
            }
            else
            {
                PlayerNullHint.GetComponent<UILabel>().enabled = true;                
            }
        }
        /// <summary>
        /// Values of 10000 and up are shown in units of 10000 with one decimal and a W suffix, e.g.
        /// 123456 gives "12.3W". Smaller values are truncated, so 9999.7 gives "9999".
        /// </summary>
        public static string GetHurt(double value)
        {
            string ss = "";
            if (value >= 10000)
            {
                ss += (value / 10000d).ToString("0.0");                
                ss += "W";
            }
            else
            {
                ss += ((Int32)value).ToString();
            }
            return ss;
        }
        /// <summary>
        /// Splits the seconds into whole minutes and remaining seconds for the pattern, e.g. 125
        /// gives 2 and 5.
        /// </summary>
        string GetTimeString(ulong seconds)
        {            
            return string.Format("{0}分{1}秒", ((int)seconds) / 60, ((int)seconds) % 60);
        }

        /// <summary>
        /// Reads the static myrankinfo, not the argument, and changes nothing when that damage is 0
        /// or the message is absent. When panelinfo's level differs from the shown level, all three
        /// fields show "-".
        /// </summary>
        public void UpdatemyRank(GS2U_MyGuildBossRank info)
        {
            if (myrankinfo != null && myrankinfo.m_myhurt > 0)
            {
                Transform mytrans = LeftTop.FindChild("ListPanel/MyPlayerRank");
                mytrans.FindChild("Rank").GetComponent<UILabel>().text = panelinfo.m_hurtBosslevel != index? 
                    "-": string.Format(TextManager.GetText_S(TextDef.common_Arena_RankShow), myrankinfo.m_rank);
                mytrans.FindChild("Value").GetComponent<UILabel>().text = panelinfo.m_hurtBosslevel != index?
                    "-":GetHurt(myrankinfo.m_myhurt);
                mytrans.FindChild("Name").GetComponent<UILabel>().text = panelinfo.m_hurtBosslevel != index ?
                    "-" :PelnoTra.LPersistentData.props.
                    GetBaseProp<string>(RolebaseAttribute.Name);
            }
        }

        /// <summary>
        /// Runs only when guildrankinfo is set, but takes the list from the argument. Rows are
        /// reused by position, new ones are added when the list is longer and surplus rows are
        /// hidden, so repeated calls do not pile up rows.
        /// </summary>
        public void UpdatemyRank(GS2U_MyGuildKillBossRank info)
        {
            if(guildrankinfo!=null)
            {
                List<GuildFastrecord> rank = info.m_listTopTenGuildList;
                if (rank!=null)
                {
                    GuildNullHint.GetComponent<UILabel>().enabled = false;
                    int i = 0;
                    for (; i < rank.Count; i++)
                    {
                        GameObject ranklistitem = null;
                        if (i < LeftTop.FindChild("ListPanel/GuildList").childCount)
                        {
                            ranklistitem = LeftTop.FindChild("ListPanel/GuildList").
                                GetChild(i).gameObject;                            
                        }
                        else
                        {
                            ranklistitem = NGUITools.AddChild(
                                LeftTop.FindChild("ListPanel/GuildList").gameObject,
                                LeftTop.FindChild("ListPanel/item").gameObject);
                        }                        
                        ranklistitem.transform.FindChild("Rank").GetComponent<UILabel>().text = (i + 1).ToString();
                        ranklistitem.transform.FindChild("Name").GetComponent<UILabel>().text = rank[i].m_guildname;
                        ranklistitem.transform.FindChild("Value").GetComponent<UILabel>().text = GetTimeString(rank[i].m_useTime);


                        ranklistitem.SetActive(true);
                    }
                    for (; i < LeftTop.FindChild("ListPanel/GuildList").childCount; i++)
                    {
                        LeftTop.FindChild("ListPanel/GuildList").GetChild(i).gameObject.SetActive(false);
                    }
                    RankPanelGrid(LeftTop.FindChild("ListPanel/GuildList"));
                }
                else
                {
                    // A null list shows the hint and destroys the rows instead of hiding them.
                    GuildNullHint.GetComponent<UILabel>().enabled = true;
                    for (int i = 0; i < LeftTop.FindChild("ListPanel/GuildList").childCount; i++)
                    {
                        UnityEngine.Object.Destroy(LeftTop.FindChild("ListPanel/GuildList").GetChild(i).gameObject);
                    }
                }
                // The own-guild row shows "-" in every field while m_ustime is 0.
                Transform mytrans = LeftTop.FindChild("ListPanel/MyGuildRank");
                mytrans.FindChild("Rank").GetComponent<UILabel>().text = guildrankinfo.m_ustime <= 0?
                    "-": string.Format(TextManager.GetText_S(TextDef.common_Arena_RankShow), guildrankinfo.m_rank);
                mytrans.FindChild("Value").GetComponent<UILabel>().text = guildrankinfo.m_ustime <=0? "-":
                    GetTimeString(guildrankinfo.m_ustime);
                mytrans.FindChild("Name").GetComponent<UILabel>().text = guildrankinfo.m_ustime <= 0 ? "-": Singleton<GuildManager>.Instance.guildName;
                

               
            }
        }

        /// <summary>
        /// The top three rows sit 60 apart and show sprite Rank_0_0..Rank_0_2 instead of the
        /// number. Later rows sit 35 apart from 170, e.g. i = 3 at -170 and i = 4 at -205. Every
        /// child is placed, hidden ones included.
        /// </summary>
        void RankPanelGrid(Transform list)
        {

            for (int i = 0; i < list.childCount; i++)
            {
                int height = i < 3 ? i * 60 : 135 + (i - 2) * 35;
                list.GetChild(i).localPosition = new Vector3(0, -height, 0);
                list.GetChild(i).FindChild("Rank").GetComponent<UILabel>().enabled = i>2;                
                list.GetChild(i).FindChild("Rank/Sprite").gameObject.SetActive(i < 3);
                if(i<3)
                {
                    list.GetChild(i).FindChild("Rank/Sprite").GetComponent<UISprite>().spriteName = "Rank_0_" + i;
                }
                
            }
        }

        /// <summary>
        /// Child i of the list is level i + 1, which UpdateLeftBottom relies on when it picks child
        /// index - 1. The parameter hides the field of the same name.
        /// </summary>
        void InitChangeBtn(int maxindex)
        {
            for (int i = 0; i < maxindex; i++)
            {
                GameObject raheadingitem = NGUITools.AddChild(
                    LeftBottom.FindChild("ChangeBtn/list").gameObject, changeBtnprefab);
                raheadingitem.transform.localPosition = new Vector3(i, 0, 0);
                InitOneChangeBtn(i + 1, raheadingitem.gameObject);
                raheadingitem.gameObject.SetActive(true);
            }
            LeftBottom.FindChild("ChangeBtn/list").GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Buttons above CurIndex hide their labels and show a lock but stay clickable; for those
        /// levels UpdateLeftBottom greys the enter button instead. The "ing" mark flags
        /// in_progress_index, and the field this.index decides the initial toggle.
        /// </summary>
        void InitOneChangeBtn(int index, GameObject tran)
        {
            UIEventListener.Get(tran).parameter = index;
            UIEventListener.Get(tran).onClick += SelectIndex;
            string ss= Cfgguild_boss.Get(index).BossClass;
            tran.transform.FindChild("bg/label").GetComponent<UILabel>().text = ss;
            tran.transform.FindChild("selected/label").GetComponent<UILabel>().text = ss;

            if (index > CurIndex)
            {
                tran.transform.FindChild("bg/label").gameObject.SetActive(false);
                tran.transform.FindChild("selected/label").gameObject.SetActive(false);
                tran.transform.FindChild("ing/label").gameObject.SetActive(false);        
                tran.transform.FindChild("lock").gameObject.SetActive(true);
            }
            if (index == in_progress_index)
            {
                tran.transform.FindChild("ing").gameObject.SetActive(true);
            }
            if (index == this.index)
            {
                tran.transform.GetComponent<UIToggle>().value = true;
            }
        }

        /// <summary>
        /// Clicking the current level does nothing. Otherwise the three cards are relabeled in
        /// place for the new level without sliding, which needs all three positions present.
        /// </summary>
        void SelectIndex(GameObject go)
        {
            
            if ((int)UIEventListener.Get(go).parameter == index)
            {
                return;
            }
            index = (int)UIEventListener.Get(go).parameter;
            Transform artlist = RightTop.FindChild("Art/List");
            Transform churleftitem = null;
            Transform churrightitem = null;
            Transform churmiddleitem = null;
            for (int i = 0; i < 3; i++)
            {
                Transform tmpitem = artlist.GetChild(i);
                if (tmpitem.localPosition.x > 500)
                {
                    churrightitem = tmpitem;
                }
                else if (tmpitem.localPosition.x < -500)
                {
                    churleftitem = tmpitem;
                }
                else
                {
                    churmiddleitem = tmpitem;
                }
            }
            InitOneArt(index, churmiddleitem.gameObject);
            InitOneArt(index + 1, churrightitem.gameObject);
            InitOneArt(index - 1, churleftitem.gameObject);
            ChangeIndex();
        }
        /// <summary>
        /// Checks toggle child index - 1, then enables the enter button only when index is not
        /// above CurIndex and the daily activity is available; this replaces the greying done on
        /// load.
        /// </summary>
        void UpdateLeftBottom()
        {
            LeftBottom.FindChild("ChangeBtn/list").GetChild(index - 1).GetComponent<UIToggle>().value = true;
            if (index > CurIndex || !Singleton<DailyManager>.Instance.CheckValid(DailyType.GuildBoss))
            {
                RightBottom.FindChild("EnterBtn").GetComponent<BoxCollider>().enabled = false;
                RightBottom.FindChild("EnterBtn/bg").GetComponent<UISprite>().color = Color.gray;
            }
            else
            {
                RightBottom.FindChild("EnterBtn").GetComponent<BoxCollider>().enabled = true;
                RightBottom.FindChild("EnterBtn/bg").GetComponent<UISprite>().color = Color.white;
            }
        }
        /// <summary>
        /// Old items stay until frame end, so new items are placed explicitly at 90-unit steps
        /// instead of by a grid. A null item from ItemSet is skipped and leaves a gap at its slot.
        /// </summary>
        void UpdateAward()
        {
            int[] ids = Cfgguild_boss.Get(index).activityreward;
            Transform award = RightBottom.FindChild("award/list");

            for (int i = 0; i < award.childCount; i++)
            {
                UnityEngine.Object.Destroy(award.GetChild(i).gameObject);
            }

            for (int i = 0; i < ids.Length; i++)
            {
                GameObject item = ItemSet.SetTipsItem(award.gameObject, ids[i], 0, false, true, false);
                if (item != null)
                {
                    item.transform.localPosition = new Vector3(i * 90, 0, 0);
                }
            }
            UIEventListener.Get(RightBottom.FindChild("EnterBtn").gameObject).parameter = index;
        }
        void IntiStaticString()
        {
            LeftTop.FindChild("hint").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.guildboss_strings_6);
            RightTop.FindChild("Des/bestGuild/title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.guildboss_strings_7);
        }

        protected override void OnPreDestroy()
        {
            base.OnPreDestroy();
        }
        /// <summary>
        /// The texture can arrive after the panel is gone; the Unity this != null check catches a
        /// destroyed panel. While the panel is alive, the texture is added to m_dynaUsedTextures
        /// even if trans was destroyed; otherwise it is unloaded at once.
        /// </summary>
        void AddTextrue(string path, Transform trans)
        {
            TextureLoader.AsyncLoadTexture(path, (retObject) =>
            {
                Texture2D arenaItemBgTexture = retObject as Texture2D;
                if (arenaItemBgTexture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && rootTransform!=null)
                    {
                        m_dynaUsedTextures.Add(arenaItemBgTexture);
                        if (trans != null)
                        {
                            UITexture texture = trans.GetComponent<UITexture>();
                            if (texture != null)
                            {
                                texture.mainTexture = arenaItemBgTexture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref arenaItemBgTexture);
                    }
                }
            }, 0);
        }
    }
}
