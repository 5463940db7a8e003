/*
 * Defines the wire bodies of many messages, plus a few nested records used inside their lists, and
 * encodes every field through MessageSerializer helpers in a fixed order that writer and reader
 * must share. Some classes only override Serialize. Others pair a static Create factory with
 * Deserialize: Create builds an empty instance and fills it from the reader's current position.
 * PlayerLevelReward and GetPlayerOnlineReward have both directions. Every Serialize and
 * Deserialize returns the change in the underlying stream's Position, so the stream must be one
 * that reports Position.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	//MessageType.MSG_GS2U_CrossStep
    public class GS2U_CrossStep : BaseMessage
	{
		/// <summary>
		/// Compile-time copy of the same MessageType that GetId returns, usable where no instance
		/// exists; each message class here keeps the two identical.
		/// </summary>
		public const MessageType ID = MessageType.MSG_GS2U_CrossStep;
		
		/// <summary>
		/// A single byte, so only values 0 to 255 can travel in this field.
		/// </summary>
		public byte m_index;
		
		/// <summary>
		/// Consumes exactly the bytes Deserialize reads and leaves the reader just past them, so
		/// anything that follows in the same stream starts at the right place.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CrossStep retMsg = new GS2U_CrossStep();
			retMsg.Deserialize(s);
			return retMsg;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CrossStep;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			// Taking the position before reading lets the method report its size, for example a
			// stream moving from 20 to 21 returns 1.
			long start_pos = reader.BaseStream.Position;   
			
			m_index = MessageSerializer.Read_Byte(reader);
			
			return (int)(reader.BaseStream.Position - start_pos);
		}
	}

    //MessageType.MSG_PlayerLevelReward
    public class PlayerLevelReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_PlayerLevelReward;

        /// <summary>
        /// Byte elements, so each level in the list is limited to 0 to 255.
        /// </summary>
        public List<byte> m_receiveRewardLevel;

        public static BaseMessage Create(BinaryReader s)
        {
            PlayerLevelReward retMsg = new PlayerLevelReward();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_PlayerLevelReward;
        }

        /// <summary>
        /// Uses the list helper that matches ReadList_Byte in Deserialize, so a list written here
        /// reads back with the same entries in the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;

            MessageSerializer.WriteList_Byte(writer, m_receiveRewardLevel);

            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            // Assigns the freshly read list, replacing any list the instance held before rather
            // than appending to it.
            m_receiveRewardLevel = MessageSerializer.ReadList_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    //MessageType.MSG_U2GS_ReceivePlayerLevelReward
    public class U2GS_ReceivePlayerLevelReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReceivePlayerLevelReward;

        public byte m_level;

        /// <summary>
        /// This class has no Create factory or Deserialize override, so in this code it can only be
        /// encoded, never decoded.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReceivePlayerLevelReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;
            // Only the level byte is written; the message type travels through GetId, not through
            // this body.
            MessageSerializer.Write_Byte(writer, m_level);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    //MessageType.MSG_GS2U_ReceivePlayerLevelRewardResult
    public class GS2U_ReceivePlayerLevelRewardResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReceivePlayerLevelRewardResult;

        public byte m_level;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReceivePlayerLevelRewardResult retMsg = new GS2U_ReceivePlayerLevelRewardResult();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReceivePlayerLevelRewardResult;
        }

        /// <summary>
        /// Reads the same single byte that U2GS_ReceivePlayerLevelReward writes, so request and
        /// result share one layout.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_level = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    //在线奖励系统的领取在线礼包
    // MessageType.MSG_GetPlayerOnlineReward
    public class GetPlayerOnlineReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GetPlayerOnlineReward;

        public uint m_timeID;

        public static BaseMessage Create(BinaryReader s)
        {
            GetPlayerOnlineReward retMsg = new GetPlayerOnlineReward();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GetPlayerOnlineReward;
        }
        /// <summary>
        /// Serialize and Deserialize use the matching UInt32 helpers, so a value written by one
        /// reads back unchanged through the other.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_timeID);

            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_timeID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    //推送新手码到客户端
    //MessageType.MSG_GS2U_CrossNewPlayerCode
    public class GS2U_CrossNewPlayerCode : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CrossNewPlayerCode;
        public uint m_uint64;

        /// <summary>
        /// Same factory pattern as the other decoded messages: construct, Deserialize from the
        /// current position, return as BaseMessage.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CrossNewPlayerCode retMsg = new GS2U_CrossNewPlayerCode();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CrossNewPlayerCode;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;

            m_uint64 = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    //---------------------------------通天塔抽奖
    public class lotteryForTowerNotice : SerializeAble
    {
        /// <summary>
        /// Starts as string.Empty, so calling Serialize on a freshly created instance hands
        /// Write_String a non-null string.
        /// </summary>
        public string m_roleName = string.Empty;
        public uint m_itemID;
        public uint m_itemNumber;
        /// <summary>
        /// The name goes first, then the two UInt32 values; Deserialize reads them in the same
        /// sequence, and swapping any two writes would misalign every field after them.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;

            MessageSerializer.Write_String(writer, m_roleName);

            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt32(writer, m_itemNumber);
            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            // Replaces the string.Empty default with whatever Read_String returns.
            m_roleName = MessageSerializer.Read_String(reader);

            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_itemNumber = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }
    /// <summary>
    /// A record, not a message: it has no ID or GetId, and it is the element type of the item list
    /// in GS2U_LotteryForTowerInfo.
    /// </summary>
    public class lotteryForToweItem : SerializeAble
    {
        public uint m_pool_id;
        public uint m_cfg_id;
        public uint m_itemID;
        public uint m_itemNumber;
        public uint m_isBind;
        /// <summary>
        /// The only signed 16-bit field in this record, written with Write_Int16 and read with
        /// Read_Int16, after five UInt32 fields.
        /// </summary>
        public short m_isWin;
        /// <summary>
        /// Five UInt32 fields in declaration order, then the Int16; Deserialize mirrors this order
        /// exactly.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position; 
            MessageSerializer.Write_UInt32(writer, m_pool_id);
            MessageSerializer.Write_UInt32(writer, m_cfg_id);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt32(writer, m_itemNumber);
            MessageSerializer.Write_UInt32(writer, m_isBind);
            MessageSerializer.Write_Int16(writer, m_isWin);  
            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_pool_id = MessageSerializer.Read_UInt32(reader);
            m_cfg_id = MessageSerializer.Read_UInt32(reader);
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_itemNumber = MessageSerializer.Read_UInt32(reader);
            m_isBind = MessageSerializer.Read_UInt32(reader);
            m_isWin = MessageSerializer.Read_Int16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
        
    }
    /// <summary>
    /// Decoded only. Its body is an Int16 config ID, four UInt32 values, then two lists whose
    /// element layouts are set by lotteryForToweItem and lotteryForTowerNotice.
    /// </summary>
    public class GS2U_LotteryForTowerInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LotteryForTowerInfo;
        public short m_current_cfg_id;
        public uint m_endTime;
        public uint m_oneTimeCost;
        public uint m_tenTimeCost;
        public uint m_fiftyTimeCost;
        public List<lotteryForToweItem> m_itemList;
        public List<lotteryForTowerNotice> m_noticeList;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LotteryForTowerInfo retMsg = new GS2U_LotteryForTowerInfo();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LotteryForTowerInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            // Each read starts where the previous one ended, so the two lists can only be found
            // after all five scalars have been consumed.
            m_current_cfg_id = MessageSerializer.Read_Int16(reader);  
            m_endTime = MessageSerializer.Read_UInt32(reader);
            m_oneTimeCost = MessageSerializer.Read_UInt32(reader);
            m_tenTimeCost = MessageSerializer.Read_UInt32(reader);
            m_fiftyTimeCost = MessageSerializer.Read_UInt32(reader);
            // The item list comes before the notice list in the stream; reading them in the other
            // order would decode each list's bytes with the wrong element layout.
            m_itemList = MessageSerializer.ReadList_lotteryForToweItem(reader);
            m_noticeList = MessageSerializer.ReadList_lotteryForTowerNotice(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    public class U2GS_LotteryForTowerInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LotteryForTowerInfo;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LotteryForTowerInfo;
        }

        /// <summary>
        /// This request carries no fields: nothing is written, so it always returns 0 and the
        /// message is identified only by its MessageType.
        /// </summary>
        public override int Serialize(BinaryWriter writer) 
        {
            long start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    //-------------通天塔抽奖随机
    public class U2GS_LotteryForTowerRandonAward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LotteryForTowerRandonAward;
        public uint m_randomNumber;
        public bool m_isShowPanel;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LotteryForTowerRandonAward;
        }

        /// <summary>
        /// UInt32 first, then the Boolean; a reader of this body has to expect the same two values
        /// in the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_randomNumber);
            MessageSerializer.Write_Boolean(writer, m_isShowPanel);            
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    /// <summary>
    /// Decoded only: an Int16 config ID, then a list of notice records, then a list of Int16
    /// values, read back to back.
    /// </summary>
    public class GS2U_LotteryForTowerRandonAward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LotteryForTowerRandonAward;
        public short m_current_cfg_id;
        public List<lotteryForTowerNotice> m_noticeList;
        public List<short> m_reward_cfg_id_list;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LotteryForTowerRandonAward retMsg = new GS2U_LotteryForTowerRandonAward();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LotteryForTowerRandonAward;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_current_cfg_id = MessageSerializer.Read_Int16(reader);  
            m_noticeList = MessageSerializer.ReadList_lotteryForTowerNotice(reader);
            // Elements are Int16, read with the list helper that matches the type of
            // m_reward_cfg_id_list.
            m_reward_cfg_id_list = MessageSerializer.ReadList_Int16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }
    public class GS2U_LotteryForTowerBeginTimeEndTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LotteryForTowerBeginTimeEndTime;
        /// <summary>
        /// Begin time is read before end time; swapping the two reads would swap the values.
        /// </summary>
        public uint m_beginTime;
        public uint m_endTime;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LotteryForTowerBeginTimeEndTime retMsg = new GS2U_LotteryForTowerBeginTimeEndTime();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LotteryForTowerBeginTimeEndTime;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_beginTime = MessageSerializer.Read_UInt32(reader);
            m_endTime = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }
    public class U2GS_GoToExpMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GoToExpMap;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GoToExpMap;
        }

        /// <summary>
        /// No fields, so Serialize writes nothing and always returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    //------------幸运抽奖
    public class U2GS_get_lottery_sys_info : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_get_lottery_sys_info;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_get_lottery_sys_info;
        }

        /// <summary>
        /// No fields, so nothing is written and the result is always 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    public class GS2U_lottery_sys_info : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_lottery_sys_info;
        /// <summary>
        /// Only this first field is Int16; the three after it are UInt32.
        /// </summary>
        public short m_goblin_lottery_last_free_times;
        public uint m_goblin_lottery_free_cd;
        public uint m_treasure_lottery_last_free_times;
        public uint m_treasure_lottery_free_cd;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_lottery_sys_info retMsg = new GS2U_lottery_sys_info();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_lottery_sys_info;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            // Read_Int16 must come first to match the declared layout; reading it as UInt32 would
            // shift the three fields that follow.
            m_goblin_lottery_last_free_times = MessageSerializer.Read_Int16(reader);
            m_goblin_lottery_free_cd = MessageSerializer.Read_UInt32(reader);
            m_treasure_lottery_last_free_times = MessageSerializer.Read_UInt32(reader);
            m_treasure_lottery_free_cd = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    /// <summary>
    /// A two-field record of UInt32 values, used as the element type of both lists in
    /// GS2U_lottery_award_items.
    /// </summary>
    public class lottery_award_item_info : SerializeAble
    {
        public uint m_itemID;
        public uint m_itemNumber;
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt32(writer, m_itemNumber);
            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_itemNumber = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }

    }
    public class GS2U_lottery_award_items : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_lottery_award_items;
        public List<lottery_award_item_info> m_award_item_list;
        public List<lottery_award_item_info> m_award_item_list_sp;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_lottery_award_items retMsg = new GS2U_lottery_award_items();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_lottery_award_items;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_award_item_list = MessageSerializer.ReadList_lottery_award_item_info(reader);
            // The second list uses the same helper right after the first, so the two lists are
            // told apart only by their order in the stream.
            m_award_item_list_sp = MessageSerializer.ReadList_lottery_award_item_info(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }
    public class U2GS_lottery_start : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_lottery_start;
        public uint m_type;//1表示地精抽奖 2表示神秘宝藏抽奖
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_lottery_start;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // Writes only m_type as a UInt32.
            long start_pos = writer.BaseStream.Position; 
            MessageSerializer.Write_UInt32(writer, m_type);            
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    //---------逍遥谷------
    public class lsbattlefield_rank : SerializeAble
    {
        /// <summary>
        /// Both fields are UInt16, so index and score range from 0 to 65535.
        /// </summary>
        public ushort m_index;
        public ushort m_score;
        /// <summary>
        /// Defaults to string.Empty so that Serialize on a new instance passes a non-null name to
        /// Write_String.
        /// </summary>
        public string m_roleName = string.Empty;
        /// <summary>
        /// Two UInt16 values, then the name string; Deserialize reads them back in the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;   
			
			MessageSerializer.Write_UInt16(writer, m_index);     	
            MessageSerializer.Write_UInt16(writer, m_score);     	
            MessageSerializer.Write_String(writer, m_roleName);  

			return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
			
			m_index = MessageSerializer.Read_UInt16(reader);
            m_score = MessageSerializer.Read_UInt16(reader);
            m_roleName = MessageSerializer.Read_String(reader);
			
			return (int)(reader.BaseStream.Position - start_pos);
        }
        
    }
    public class GS2U_lsbattlefield_rank_list : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_lsbattlefield_rank_list;
		public List<lsbattlefield_rank> m_rank_list;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_lsbattlefield_rank_list retMsg = new GS2U_lsbattlefield_rank_list();
			retMsg.Deserialize(s);
			return retMsg;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_lsbattlefield_rank_list;
		}
		
        public override int Deserialize(BinaryReader reader)
        {
			long start_pos = reader.BaseStream.Position;
			// The helper's element type is lsbattlefield_rank, whose own field order is set by its
			// Serialize and Deserialize.
			m_rank_list = MessageSerializer.ReadList_lsbattlefield_rank(reader);
			return (int)(reader.BaseStream.Position - start_pos);
        }
    }
    public class lsbattlefield_award : SerializeAble
    {
        /// <summary>
        /// Item ID and count are UInt16 here, holding 0 to 65535, while m_isBind that follows is
        /// UInt32.
        /// </summary>
        public ushort m_itemid;
		public ushort m_number;
		public uint m_isBind;
		public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;   
			
			// Widths go 16, 16, then 32 bits, and Deserialize reads them in this order, so
			// reordering these calls would break decoding.
			MessageSerializer.Write_UInt16(writer, m_itemid);     	
            MessageSerializer.Write_UInt16(writer, m_number);     	
            MessageSerializer.Write_UInt32(writer, m_isBind);     

			return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
			
			m_itemid = MessageSerializer.Read_UInt16(reader);
			m_number = MessageSerializer.Read_UInt16(reader);
            m_isBind = MessageSerializer.Read_UInt32(reader);
			
			return (int)(reader.BaseStream.Position - start_pos);
        }
    }
    public class GS2U_lsbattlefield_award_list : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_lsbattlefield_award_list;
        public uint m_index;
        public List<lsbattlefield_award> m_award_list;
        public uint m_coinType;
        public uint m_coinValue;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_lsbattlefield_award_list retMsg = new GS2U_lsbattlefield_award_list();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_lsbattlefield_award_list;
        }

        /// <summary>
        /// The index comes first, then the award list, then the two coin fields; because the coin
        /// fields sit after a variable-length list, where they start depends on how many awards
        /// were read.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_index = MessageSerializer.Read_UInt32(reader);
            m_award_list = MessageSerializer.ReadList_lsbattlefield_award(reader);
            m_coinType = MessageSerializer.Read_UInt32(reader);
            m_coinValue = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    public class GS2U_synch_lsbattlefield_state : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_synch_lsbattlefield_state;
        public uint m_state;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_synch_lsbattlefield_state retMsg = new GS2U_synch_lsbattlefield_state();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_synch_lsbattlefield_state;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            // A single UInt32 read makes up the whole body.
            m_state = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    public class U2GS_Join_lsbattlefield : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Join_lsbattlefield;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Join_lsbattlefield;
        }

        /// <summary>
        /// No fields, so the body is empty and the return value is always 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position; 
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    //副本销毁倒计时
    public class GS2U_copy_map_destory_time : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_copy_map_destory_time;

        public uint m_copyMapID;
        /// <summary>
        /// Read with Read_UInt64, so both time fields are 64-bit, while m_copyMapID before them is
        /// 32-bit.
        /// </summary>
        public ulong m_destoryTime;
        public ulong m_waitTime;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_copy_map_destory_time retMsg = new GS2U_copy_map_destory_time();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_copy_map_destory_time;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            // The 32-bit map ID is read before the two 64-bit values, matching the field order.
            m_copyMapID = MessageSerializer.Read_UInt32(reader);
            m_destoryTime = MessageSerializer.Read_UInt64(reader);
            m_waitTime = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }
    public class U2GS_get_copy_map_destory_time : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_get_copy_map_destory_time;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_get_copy_map_destory_time;
        }

        /// <summary>
        /// No fields, so nothing is written and the result is always 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;            
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    public class U2GS_ChangeWingLevel : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeWingLevel;
        public uint m_level;        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeWingLevel;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long start_pos = writer.BaseStream.Position;
            // The level goes on the wire as a full UInt32, not a byte as in the level-reward
            // messages.
            MessageSerializer.Write_UInt32(writer, m_level);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    public class GS2U_action_point_info : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_action_point_info;

        public uint m_value;
        public uint m_lastUpdateUtcTime;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_action_point_info retMsg = new GS2U_action_point_info();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_action_point_info;
        }

        /// <summary>
        /// Two UInt32 values in a row, value first, then m_lastUpdateUtcTime.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_value = MessageSerializer.Read_UInt32(reader);
            m_lastUpdateUtcTime = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }
}
