/*
 * Drives the voice-channel widget: once its UI resources load it caches child objects under fixed
 * paths, wires click handlers, and shows the channel already stored on the YMTalkManager
 * singleton. Clicking either the choose button or the voice button toggles the channel list, and
 * opening it starts a TimerUtil timeout of 20 that hides it again. The timer id lives in one
 * field, so closing, choosing or destroying can cancel it. Choosing an entry parses the entry's
 * object name as a TalkChannel and then either prompts that the channel is already active or calls
 * UpdateChannel. UpdateChannel sets the manager's CurChannel and refreshes the sprite and anchor
 * label from the resulting state.
 */
using UnityEngine;
using PelnoTra;
using Common;

public class Main_YMTalkFunction : MonoBehaviour
{
    private GameObject chooseChannelBtn;
    private GameObject voiceBtn;
    private GameObject channelListRoot;
    private UISprite curChannelSpr;
	private UILabel curAnchorLbl;
    /// <summary>
    /// Id of the pending auto-close timeout; it stays 0 until the list first opens and is
    /// overwritten on each opening.
    /// </summary>
    private int autoCloseTimerId = 0;

    /// <summary>
    /// Order matters: components must be found before listeners bind to them and before
    /// UpdateChannel writes to the sprite and label.
    /// </summary>
    public void OnUIResLoaded()
    {
        InitComponent();
        BindListener();
        UpdateChannel(Singleton<YMTalkManager>.Instance.CurChannel);
    }

    public void OnPreDestroy()
    { }

    void OnDestroy()
    {
        // Cancels the pending auto-close timeout, if any, when the widget goes away.
        TimerUtil.RemoveTimeOut(autoCloseTimerId);
    }

    //初始化组件
    void InitComponent()
    {
        // Paths are relative to this transform; a missing child makes FindChild return null and
        // the .gameObject access throw.
        chooseChannelBtn = transform.FindChild("Channel/ChooseChannelButton").gameObject;
        voiceBtn = transform.FindChild("VoiceButton").gameObject;
        channelListRoot = transform.FindChild("Channel/ChannelList").gameObject;
        curChannelSpr = transform.FindChild("VoiceButton/Sprite").GetComponent<UISprite>();
        curAnchorLbl = transform.FindChild("NowAnchor").GetComponent<UILabel>();
    }

    void BindListener()
    {
        // Both buttons share one toggle handler, so either opens or closes the same list.
        UIEventListener.Get(chooseChannelBtn).onClick = VioceBtnOnClick;
        UIEventListener.Get(voiceBtn).onClick = VioceBtnOnClick;

        // List entries are children named "0" through the integer value of Mute_Channel (4), so
        // each entry's name is its TalkChannel value; OnChooseChannel relies on this by parsing
        // go.name.
        for (int i = 0; i <= (int)YMTalkManager.TalkChannel.Mute_Channel; i++)
        {
            string str = "Channel/ChannelList/" + i;
            UIEventListener.Get(transform.FindChild(str).gameObject).onClick = OnChooseChannel;
        }
    }

    private void VioceBtnOnClick(GameObject go = null)
    {
        // Toggles visibility and then branches on the new state: opening schedules an auto-close,
        // and closing cancels the pending one.
        channelListRoot.SetActive(!channelListRoot.activeSelf);
        if(channelListRoot.activeSelf == true)
        {
            autoCloseTimerId = TimerUtil.SetTimeOut(20, delegate
            {
                // The callback can fire after this component is destroyed; Unity's null check on
                // this and on the list root skips the hide in that case.
                if(this != null && channelListRoot != null)
                {
                    channelListRoot.SetActive(false);
                }				
			});
        }
        else
        {
            TimerUtil.RemoveTimeOut(autoCloseTimerId);
        }
    }

    /// <summary>
    /// Does nothing while the list is hidden; otherwise hides it and cancels the auto-close
    /// timeout.
    /// </summary>
    public void CloseListRoot()
    {
        if(channelListRoot.activeSelf)
        {
            channelListRoot.SetActive(false);
            TimerUtil.RemoveTimeOut(autoCloseTimerId);
        }
    }

    /// <summary>
    /// Builds a chat command from a fixed prefix and the local role id and sends it on the world
    /// channel.
    /// </summary>
    private void TempGM()
    {
        PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
        string commandStr = "&setupAnchor " + props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
        Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, commandStr, 0);
    }

    private void OnChooseChannel(GameObject go)
    {
        // Entry names are channel numbers, e.g. object "3" parses to Anchor_Channel; a non-numeric
        // name makes int.Parse throw.
        YMTalkManager.TalkChannel channel = (YMTalkManager.TalkChannel)int.Parse(go.name);
        PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;

        string channelName = Singleton<YMTalkManager>.Instance.GetChannelStrByChannel(channel);
        // Reselecting the active channel only shows the localized prompt, filled with that
        // channel's sprite-name string; nothing is rejoined.
        if (Singleton<YMTalkManager>.Instance.CurChannel == channel)
        {
            string message = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.voice_againenter), channelName);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, message, null, null);
        }
        else
        {
            UpdateChannel(channel);
        }

        // Entries sit under the list root, so the list is open when one is clicked and this toggle
        // hides it; the auto-close timeout is cancelled too.
        channelListRoot.SetActive(!channelListRoot.activeSelf);
        TimerUtil.RemoveTimeOut(autoCloseTimerId);
    }

    /// <summary>
    /// Assigns CurChannel first, and the manager's setter may refuse the change (no guild, no team,
    /// no active anchor section). Each case therefore reads CurChannel back, and Family, Team and
    /// Anchor refresh the UI only when their condition holds. Example: choosing Team with no team
    /// leaves CurChannel unchanged, and the sprite and label keep showing the previous channel.
    /// </summary>
    public void UpdateChannel(YMTalkManager.TalkChannel channel)
    {
        Singleton<YMTalkManager>.Instance.CurChannel = channel;

        switch (channel)
        {
            case YMTalkManager.TalkChannel.Command_Channel:
                {
                    curChannelSpr.spriteName = Singleton<YMTalkManager>.Instance.GetChannelStrByChannel(Singleton<YMTalkManager>.Instance.CurChannel);
                    curAnchorLbl.text = "";
                    break;
                }
            case YMTalkManager.TalkChannel.Family_Channel:
                {
                    // Family refreshes the label and the channel sprite.
                    ulong guildId = Singleton<Guild.GuildManager>.Instance.guildID;
                    if (guildId > 0)
                    {
                        curAnchorLbl.text = "";
                        curChannelSpr.spriteName = Singleton<YMTalkManager>.Instance.GetChannelStrByChannel(Singleton<YMTalkManager>.Instance.CurChannel);
                    }
                    break;
                }
            case YMTalkManager.TalkChannel.Team_Channel:
                {
                    if (Singleton<NewTeamManager>.Instance.myTeamInfo != null)
                    {
                        curAnchorLbl.text = "";
                        curChannelSpr.spriteName = Singleton<YMTalkManager>.Instance.GetChannelStrByChannel(Singleton<YMTalkManager>.Instance.CurChannel);
                    }
                    break;
                }
			case YMTalkManager.TalkChannel.Anchor_Channel:
				{
					// The label shows the anchor name for the section active now; with no active
					// section, sprite and label stay as they were.
					YMTalkManager.AnchorSection anchorSection = Singleton<YMTalkManager>.Instance.GetValidAnchorSection();
					if (anchorSection != null)
					{
						curChannelSpr.spriteName = Singleton<YMTalkManager>.Instance.GetChannelStrByChannel(Singleton<YMTalkManager>.Instance.CurChannel);
						curAnchorLbl.text = Singleton<YMTalkManager>.Instance.GetAnchorNameByIndex(anchorSection.AnchorIndex);
					}
					break;
				}
            case YMTalkManager.TalkChannel.Mute_Channel:
                {
                    curAnchorLbl.text = "";
                    curChannelSpr.spriteName = Singleton<YMTalkManager>.Instance.GetChannelStrByChannel(Singleton<YMTalkManager>.Instance.CurChannel);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }
}
