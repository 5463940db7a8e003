/*
 * Plain data holders for a chat list with a read flag, chat entries carrying a message
 * acknowledgement or voice record, and id-time pairs.
 */
using System;
using System.Collections.Generic;
using Network;

public class NewChatList
{
    public List<NewChatInfo> ChatInfo = new List<NewChatInfo>();
    public bool isRead;
}

public class NewChatInfo
{
    public Network.Messages.GS2U_Friend2FormalChat_Ack strChat;
    public NewFriendChatPanel.NewChatAudio voiceChat; 
}

public class ApplyedFriend
{
    public UInt64 id;
    public int time;
}
