/*
 * Defines the byte layout of the group-buy messages: three nested records (a goods entry, a reward
 * entry and an id/count pair) and three request/reply pairs. The U2GS_ classes only implement
 * Serialize, while the GS2U_ classes implement Deserialize plus a static Create that builds an
 * instance from a BinaryReader. The nested records implement both directions and are pulled into
 * replies through MessageSerializer's Read_ and ReadList_ helpers. Each field is written or read
 * by one MessageSerializer call, so the call order is the layout and both ends must keep it
 * identical. Each method returns how far it moved the stream, taken from BaseStream.Position
 * before and after.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    // 123.232 团购信息
    public class GroupBuyGoodsInfo : SerializeAble
    {
        /// <summary>
        /// Goods entry serialised in both directions. The declaration order of the fields happens
        /// to match the wire order, but only the order of the Write_ and Read_ calls defines the
        /// layout.
        /// </summary>
        public int m_id;
        public int m_collect_num;
        /// <summary>
        /// Starts as an empty string, so an entry whose name was never set does not pass null to
        /// Write_String. Deserialize replaces it with whatever Read_String returns; the same
        /// applies to m_product_icon.
        /// </summary>
        public string m_product_name = string.Empty;
        public string m_product_icon = string.Empty;
        public int m_product_quality;
        public ulong m_price;
        public ulong m_true_price;
        /// <summary>
        /// The five rebate pairs are separate UInt64 fields rather than a list, so the count of
        /// five is fixed on the wire. Adding a sixth needs new fields plus matching Write and Read
        /// calls at the same position in both methods.
        /// </summary>
        public ulong m_rebate1_num;
        public ulong m_rebate1_price;
        public ulong m_rebate2_num;
        public ulong m_rebate2_price;
        public ulong m_rebate3_num;
        public ulong m_rebate3_price;
        public ulong m_rebate4_num;
        public ulong m_rebate4_price;
        public ulong m_rebate5_num;
        public ulong m_rebate5_price;
        /// <summary>
        /// The item ids and counts are UInt16, so values above 65535 cannot be carried. An int cast
        /// down to ushort wraps: 70000 becomes 70000 - 65536 = 4464.
        /// </summary>
        public ushort m_item1_id;
        public ushort m_item1_num;
        public ushort m_item2_id;
        public ushort m_item2_num;
        public ushort m_item3_id;
        public ushort m_item3_num;
        public ushort m_item4_id;
        public ushort m_item4_num;
        public ushort m_item5_id;
        public ushort m_item5_num;
        public ulong m_score;
        public ulong m_buy_count;

        public override int Serialize(BinaryWriter writer)
        {
            // The position is captured before any write, so the return value is the span this
            // entry occupies. For example, a stream at 200 that ends at 320 gives 120. This relies
            // on a stream whose Position getter works; a non-seekable stream throws
            // NotSupportedException.
            long oldPos = writer.BaseStream.Position;

            // This write order must mirror the read order in Deserialize call for call. Swapping
            // two same-typed lines silently swaps their values; swapping differently sized types
            // shifts every later field.
            MessageSerializer.Write_Int32(writer, m_id);
            MessageSerializer.Write_Int32(writer, m_collect_num);
            MessageSerializer.Write_String(writer, m_product_name);
            MessageSerializer.Write_String(writer, m_product_icon);
            MessageSerializer.Write_Int32(writer, m_product_quality);
            MessageSerializer.Write_UInt64(writer, m_price);
            MessageSerializer.Write_UInt64(writer, m_true_price);
            MessageSerializer.Write_UInt64(writer, m_rebate1_num);
            MessageSerializer.Write_UInt64(writer, m_rebate1_price);
            MessageSerializer.Write_UInt64(writer, m_rebate2_num);
            MessageSerializer.Write_UInt64(writer, m_rebate2_price);
            MessageSerializer.Write_UInt64(writer, m_rebate3_num);
            MessageSerializer.Write_UInt64(writer, m_rebate3_price);
            MessageSerializer.Write_UInt64(writer, m_rebate4_num);
            MessageSerializer.Write_UInt64(writer, m_rebate4_price);
            MessageSerializer.Write_UInt64(writer, m_rebate5_num);
            MessageSerializer.Write_UInt64(writer, m_rebate5_price);
            MessageSerializer.Write_UInt16(writer, m_item1_id);
            MessageSerializer.Write_UInt16(writer, m_item1_num);
            MessageSerializer.Write_UInt16(writer, m_item2_id);
            MessageSerializer.Write_UInt16(writer, m_item2_num);
            MessageSerializer.Write_UInt16(writer, m_item3_id);
            MessageSerializer.Write_UInt16(writer, m_item3_num);
            MessageSerializer.Write_UInt16(writer, m_item4_id);
            MessageSerializer.Write_UInt16(writer, m_item4_num);
            MessageSerializer.Write_UInt16(writer, m_item5_id);
            MessageSerializer.Write_UInt16(writer, m_item5_num);
            MessageSerializer.Write_UInt64(writer, m_score);
            MessageSerializer.Write_UInt64(writer, m_buy_count);

            // The long difference is narrowed to int. It counts only the bytes written by this
            // method, not any framing a caller adds around the entry.
            return (int)(writer.BaseStream.Position - oldPos);
        }
		
        public override int Deserialize(BinaryReader reader)
        {
            // Reading starts wherever the previous field left the reader, so a list helper can
            // place entries back to back. The returned count lets such a caller check how much
            // each entry consumed.
            long oldPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_Int32(reader);
            m_collect_num = MessageSerializer.Read_Int32(reader);
            // The two strings sit between Int32 fields, so their encoded lengths decide where
            // m_product_quality and everything after it begin. A length that disagrees with the
            // writer corrupts every following field.
            m_product_name = MessageSerializer.Read_String(reader);
            m_product_icon = MessageSerializer.Read_String(reader);
            m_product_quality = MessageSerializer.Read_Int32(reader);
            m_price = MessageSerializer.Read_UInt64(reader);
            m_true_price = MessageSerializer.Read_UInt64(reader);
            m_rebate1_num = MessageSerializer.Read_UInt64(reader);
            m_rebate1_price = MessageSerializer.Read_UInt64(reader);
            m_rebate2_num = MessageSerializer.Read_UInt64(reader);
            m_rebate2_price = MessageSerializer.Read_UInt64(reader);
            m_rebate3_num = MessageSerializer.Read_UInt64(reader);
            m_rebate3_price = MessageSerializer.Read_UInt64(reader);
            m_rebate4_num = MessageSerializer.Read_UInt64(reader);
            m_rebate4_price = MessageSerializer.Read_UInt64(reader);
            m_rebate5_num = MessageSerializer.Read_UInt64(reader);
            m_rebate5_price = MessageSerializer.Read_UInt64(reader);
            m_item1_id = MessageSerializer.Read_UInt16(reader);
            m_item1_num = MessageSerializer.Read_UInt16(reader);
            m_item2_id = MessageSerializer.Read_UInt16(reader);
            m_item2_num = MessageSerializer.Read_UInt16(reader);
            m_item3_id = MessageSerializer.Read_UInt16(reader);
            m_item3_num = MessageSerializer.Read_UInt16(reader);
            m_item4_id = MessageSerializer.Read_UInt16(reader);
            m_item4_num = MessageSerializer.Read_UInt16(reader);
            m_item5_id = MessageSerializer.Read_UInt16(reader);
            m_item5_num = MessageSerializer.Read_UInt16(reader);
            m_score = MessageSerializer.Read_UInt64(reader);
            m_buy_count = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
    // 123.232 团购信息
    public class GroupBuyRewardInfo : SerializeAble
    {
        /// <summary>
        /// Reward entry: an Int32 id, a UInt64 score and five reward id/count pairs held in UInt16
        /// fields. Like the goods entry, it has a fixed number of pairs rather than a list.
        /// </summary>
        public int m_id;
        public ulong m_score;
        public ushort m_reward1_id;
        public ushort m_reward1_num;
        public ushort m_reward2_id;
        public ushort m_reward2_num;
        public ushort m_reward3_id;
        public ushort m_reward3_num;
        public ushort m_reward4_id;
        public ushort m_reward4_num;
        public ushort m_reward5_id;
        public ushort m_reward5_num;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            // Wire layout: the Int32 id, the UInt64 score, then ten UInt16 values alternating id
            // and count from reward1 to reward5, read back in the same sequence below.
            MessageSerializer.Write_Int32(writer, m_id);
            MessageSerializer.Write_UInt64(writer, m_score);
            MessageSerializer.Write_UInt16(writer, m_reward1_id);
            MessageSerializer.Write_UInt16(writer, m_reward1_num);
            MessageSerializer.Write_UInt16(writer, m_reward2_id);
            MessageSerializer.Write_UInt16(writer, m_reward2_num);
            MessageSerializer.Write_UInt16(writer, m_reward3_id);
            MessageSerializer.Write_UInt16(writer, m_reward3_num);
            MessageSerializer.Write_UInt16(writer, m_reward4_id);
            MessageSerializer.Write_UInt16(writer, m_reward4_num);
            MessageSerializer.Write_UInt16(writer, m_reward5_id);
            MessageSerializer.Write_UInt16(writer, m_reward5_num);

            return (int)(writer.BaseStream.Position - oldPos);
        }
		
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_Int32(reader);
            m_score = MessageSerializer.Read_UInt64(reader);
            m_reward1_id = MessageSerializer.Read_UInt16(reader);
            m_reward1_num = MessageSerializer.Read_UInt16(reader);
            m_reward2_id = MessageSerializer.Read_UInt16(reader);
            m_reward2_num = MessageSerializer.Read_UInt16(reader);
            m_reward3_id = MessageSerializer.Read_UInt16(reader);
            m_reward3_num = MessageSerializer.Read_UInt16(reader);
            m_reward4_id = MessageSerializer.Read_UInt16(reader);
            m_reward4_num = MessageSerializer.Read_UInt16(reader);
            m_reward5_id = MessageSerializer.Read_UInt16(reader);
            m_reward5_num = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 id和数量的组合
    public class idAndCount : SerializeAble
    {
        /// <summary>
        /// A pair of Int32 values. It is the list element type read by ReadList_idAndCount in the
        /// open reply and in both buy acks.
        /// </summary>
        public int m_id;
        public int m_count;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            // For example, m_id 7 and m_count 3 produce two Int32 writes in that order, and the
            // method returns however far those two writes advanced the stream.
            MessageSerializer.Write_Int32(writer, m_id);
            MessageSerializer.Write_Int32(writer, m_count);

            return (int)(writer.BaseStream.Position - oldPos);
        }
		
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_Int32(reader);
            m_count = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }

    }
    // 123.232 玩家打开界面拉取团购信息
    public class U2GS_GroupBuyWhenOpen : BaseMessage
    {
        /// <summary>
        /// This request declares no payload fields, so its message type alone carries the request.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_GroupBuyWhenOpen;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            // Nothing is written between the two Position reads, so Serialize returns 0.
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
    // 123.232 玩家打开界面拉取团购信息
    public class GS2U_GroupBuyWhenOpen : BaseMessage
    {
        /// <summary>
        /// Reply that is parsed from bytes into the fields below. Its nested lists are filled by
        /// MessageSerializer helpers built on the record types above.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_GroupBuyWhenOpen;
        public byte m_state;
        public uint m_open_time;
        public string m_image = string.Empty;
        public ushort m_limit_time;
        public ushort m_score_add_time;
        /// <summary>
        /// The list fields have no initialiser, so they are null on an instance that Deserialize
        /// has not filled.
        /// </summary>
        public List<GroupBuyGoodsInfo> m_goodsListInfo;
        public List<GroupBuyRewardInfo> m_rewardListInfo;
        public ulong m_personalScore;
        public List<int> m_rewardPersonalListInfo;
        public List<idAndCount> m_goodsPersonalListInfo;

        /// <summary>
        /// Expects a reader positioned at this message's payload. The byte count from Deserialize
        /// is discarded, so a caller that needs it must call Deserialize directly.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GroupBuyWhenOpen newMsg = new GS2U_GroupBuyWhenOpen();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_state = MessageSerializer.Read_Byte(reader);
            m_open_time = MessageSerializer.Read_UInt32(reader);
            // Wire order differs from declaration order: the two UInt16 values come before
            // m_image, which is declared above them. Edits must follow these reads, not the field
            // list.
            m_limit_time = MessageSerializer.Read_UInt16(reader);
            m_score_add_time = MessageSerializer.Read_UInt16(reader);
            m_image = MessageSerializer.Read_String(reader);
            // The goods and reward lists are read through the ReadList_ helpers for
            // GroupBuyGoodsInfo and GroupBuyRewardInfo. Each element takes its share of the stream
            // in its own field order.
            m_goodsListInfo = MessageSerializer.ReadList_GroupBuyGoodsInfo(reader);
            m_rewardListInfo = MessageSerializer.ReadList_GroupBuyRewardInfo(reader);
            m_personalScore = MessageSerializer.Read_UInt64(reader);
            // This plain Int32 list sits between the UInt64 personal score and the final
            // idAndCount list, so its length decides where that last list begins.
            m_rewardPersonalListInfo = MessageSerializer.ReadList_Int32(reader);
            m_goodsPersonalListInfo = MessageSerializer.ReadList_idAndCount(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
    // 123.232 玩家购买商品
    public class U2GS_GroupBuyGoodsBuyRequest : BaseMessage
    {
        /// <summary>
        /// Payload is an Int32 id followed by a UInt16 count, so a count above 65535 cannot be
        /// requested in one message.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_GroupBuyGoodsBuyRequest;
        public int m_id;
        public ushort m_goodsNum;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32(writer, m_id);
            MessageSerializer.Write_UInt16(writer, m_goodsNum);

            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
    // 123.232 玩家购买商品
    public class GS2U_GroupBuyGoodsBuyAck : BaseMessage
    {
        /// <summary>
        /// Reply that carries the same Int32 id and UInt16 count fields as the goods request. They
        /// are preceded by an Int32 code and followed by three UInt64 values and an idAndCount
        /// list.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_GroupBuyGoodsBuyAck;
        public int m_buyCode;
        public int m_id;
        public ushort m_goodsNum;
        public ulong m_scoreAdd;
        public ulong m_scoreNew;
        public ulong m_lockDiamond;
        public List<idAndCount> m_goodsBuyCountListInfo;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GroupBuyGoodsBuyAck newMsg = new GS2U_GroupBuyGoodsBuyAck();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            // The code is read first, but the reads after it run unconditionally. The sender must
            // therefore write every field whatever the code says, or the remaining values are
            // taken from the wrong bytes.
            m_buyCode = MessageSerializer.Read_Int32(reader);
            m_id = MessageSerializer.Read_Int32(reader);
            m_goodsNum = MessageSerializer.Read_UInt16(reader);
            m_scoreAdd = MessageSerializer.Read_UInt64(reader);
            m_scoreNew = MessageSerializer.Read_UInt64(reader);
            m_lockDiamond = MessageSerializer.Read_UInt64(reader);
            m_goodsBuyCountListInfo = MessageSerializer.ReadList_idAndCount(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
    // 123.232 玩家购买奖励
    public class U2GS_GroupBuyRewardBuyRequest : BaseMessage
    {
        /// <summary>
        /// The whole payload is one Int32 id.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_GroupBuyRewardBuyRequest;
        public int m_id;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32(writer, m_id);

            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
    // 123.232 玩家购买奖励
    public class GS2U_GroupBuyRewardBuyAck : BaseMessage
    {
        /// <summary>
        /// Reply built from an Int32 code, an Int32 id and a list that uses the same idAndCount
        /// element type as the goods ack.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_GroupBuyRewardBuyAck;
        public int m_buyCode;
        public int m_id;
        public List<idAndCount> m_goodsBuyCountListInfo;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GroupBuyRewardBuyAck newMsg = new GS2U_GroupBuyRewardBuyAck();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            // As in the goods ack, all three reads run whatever m_buyCode holds.
            m_buyCode = MessageSerializer.Read_Int32(reader);
            m_id = MessageSerializer.Read_Int32(reader);
            m_goodsBuyCountListInfo = MessageSerializer.ReadList_idAndCount(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
