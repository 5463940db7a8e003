/*
 * Shows the end-of-match reward screen for a Cfgappointment run and leaves the copy map when it is
 * closed. Open reuses or opens the scene, stores the server message, then InitPanel fills in the
 * name, picks a reward tier by player level and score, and starts two background texture loads.
 * Update calls LeaveTime every frame to count down from the message's time. When the countdown
 * reaches zero, or the out button is clicked, LeaveCopyMap closes the panel and sends a leave
 * request to the server.
 */
using UnityEngine;
using System;
using Network;
using Network.Messages;
using Locale;

public class DateRewardPanel : UIScene
{
    private UILabel m_txtTitle;
    private UILabel m_txtName;
    private UILabel m_outLabel;
    private Transform m_tfRewards;

    private GS2U_DateLink_GameEnd_Sync m_msg;

    public static DateRewardPanel Open(GS2U_DateLink_GameEnd_Sync msg)
    {
        DateRewardPanel p = Common.UIManager.Instance.FindUISceneByType<DateRewardPanel>(false);
        if (p == null)
        {
            p = Common.UIManager.Instance.OpenScene<DateRewardPanel>("UI/Panel/DateUndergroundCity/DateRewardPanel", true, true);
        }
        else
        {
            p.gameObject.SetActive(true);
        }
        // m_msg is set before InitPanel because InitPanel returns early when there is no message.
        p.m_msg = msg;
        p.InitPanel();
        return p;
    }
    protected override void OnUIResLoaded()
    {
        Transform offset = base.rootGameObject.transform.Find("Anchor/Offset");
        m_txtTitle = offset.Find("txtTitle").GetComponent<UILabel>();
        m_txtName = offset.Find("txtName").GetComponent<UILabel>();
        m_tfRewards = offset.Find("tfRewards");
        m_outLabel = offset.Find("outBtn/Label").GetComponent<UILabel>();
        UIEventListener.Get(offset.Find("outBtn").gameObject).onClick += OnClose;
        // Start of the countdown that LeaveTime measures against. It is set once, when resources
        // load.
        curTime = Time.time;
    }

    void Update()
    {
        LeaveTime(Time.time);
    }

    float curTime;
    int leaveTime = 5;
    private void InitPanel()
    {
        var scene = WorldState.activeScene;
        // Without an active scene or a message nothing is filled in, and leaveTime keeps its
        // default of 5 seconds.
        if(scene == null || m_msg == null)
            return ;

        Database.Cfgappointment appointMent = Database.Cfgappointment.Get(m_msg.m_id);
        if(appointMent != null)
        {
            m_txtName.text  = appointMent.name;
        }
        leaveTime = m_msg.m_time;
        var localPlayer = scene.GetLocalPlayer();
        int lv = localPlayer.GetProp_Level();
        Database.Cfgappointment_reward[] appointMentAward = Database.Cfgappointment_reward.GetAll();
        Database.Cfgappointment_reward currAward = null;
        // Keeps the last entry with id 1 whose level the player has reached. With entries ordered
        // by ascending level this is the highest tier reached: for levels 1, 30 and 60 and player
        // level 45, the 30 entry is chosen.
        for(int i = 0; i < appointMentAward.Length; i++)
        {
            if(appointMentAward[i].id == 1 && lv >= appointMentAward[i].level)
                currAward = appointMentAward[i];

        }
        if(currAward != null)
        {
            // Each reward row is read as [score threshold, item id]. A score below row 1's
            // threshold shows only row 0's item; otherwise every row with a nonzero threshold that
            // the score meets is shown. With rows [0,a],[100,b],[200,c], score 50 shows a and
            // score 250 shows b and c. At least two rows are assumed.
            for(int i = 0; i < currAward.reward.Length; i++)
            {
                if(m_msg.m_score < currAward.reward[1][0])
                {
                    showRewardItemList(m_tfRewards, currAward.reward[0][1]);
                    break;
                }
                if(currAward.reward[i][0] != 0 &&  m_msg.m_score >= currAward.reward[i][0])
                {
                    showRewardItemList(m_tfRewards, currAward.reward[i][1]);
                }
            }
            // Makes the grid lay out the items that were just added.
            m_tfRewards.GetComponent<UIGrid>().repositionNow = true;
            
        }
        // The same texture is loaded twice, once for the right half of the background and once for
        // the left. If the panel is gone when a load finishes, the texture is unloaded instead of
        // being kept in m_dynaUsedTextures.
        TextureLoader.AsyncLoadTexture("Textures/UI/BaseFrame_Date", delegate(UnityEngine.Object retObject) 
		{
			Texture2D t = retObject as Texture2D;
			if (t != null)
			{
				if (m_dynaUsedTextures != null && this != null && rootTransform != null)
				{
					m_dynaUsedTextures.Add(t);

					Transform BigTexture = base.rootTransform.Find("Anchor/Offset/Sprite/spBackground/TextureR");
					if (BigTexture != null)
					{
						UITexture ut = BigTexture.GetComponent<UITexture>();
						if (ut != null)
						{
							ut.mainTexture = t;
						}
					}
				}
				else
				{
					TextureLoader.UnloadTexture(ref t);
				}
			}
		}, 0);

        TextureLoader.AsyncLoadTexture("Textures/UI/BaseFrame_Date", delegate(UnityEngine.Object retObject) 
		{
			Texture2D t = retObject as Texture2D;
			if (t != null)
			{
				if (m_dynaUsedTextures != null && this != null && rootTransform != null)
				{
					m_dynaUsedTextures.Add(t);

					Transform BigTexture = base.rootTransform.Find("Anchor/Offset/Sprite/spBackground/TextureL");
					if (BigTexture != null)
					{
						UITexture ut = BigTexture.GetComponent<UITexture>();
						if (ut != null)
						{
							ut.mainTexture = t;
						}
					}
				}
				else
				{
					TextureLoader.UnloadTexture(ref t);
				}
			}
		}, 0);

    }

    private void LeaveTime(float time)
    {
        // Remaining whole seconds, truncated toward zero. With curTime 10, leaveTime 5 and time
        // 12.3, diff is 2; at 14.5 it becomes 0 and the panel leaves, so the exit happens once
        // less than a second remains.
        int diff = (int)(curTime + leaveTime - time);
        if(diff <= 0)
        {
            LeaveCopyMap(null);
            return;
        }
        m_outLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.common_leave), diff.ToString());
    }

    void showRewardItemList(Transform parent, int itemID)
    {
        Database.Cfgitem item = null;
        GoodGrid good = null;
        // Ids of 30000 or more are never looked up and produce no item. Unknown ids also return at
        // the null check before good is used.
        bool hasItem = itemID < 30000;
        if (hasItem)
        {
            item = Database.Cfgitem.GetFromDict(itemID);
        }

        if (hasItem && item != null)
        {
            good = GoodGrid.Create(item, 0);
        }

        if(item == null)
            return;

        good.transform.parent = parent;
        good.gameObject.name = itemID.ToString();
        good.transform.localScale = Vector3.one;

        // These depths put the icon above its quality frame, count and background.
        good.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
        good.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
        good.transform.Find("Bind").gameObject.SetActive(true);
        good.transform.Find("Num").GetComponent<UILabel>().depth = 21;
        good.transform.Find("BG").GetComponent<UISprite>().depth = 21;

    }

    void OnClose(GameObject go)
    {
        LeaveCopyMap(go);
    }

    /// <summary>
    /// Called both by the out button and by countdown expiry. It closes the panel first, then asks
    /// the server to leave the copy map.
    /// </summary>
    void LeaveCopyMap(GameObject go)
    {
        ClosePanel();
        U2GS_LeaveCopyMap packet = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(packet);
    }



    public void ClosePanel()
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }
}
