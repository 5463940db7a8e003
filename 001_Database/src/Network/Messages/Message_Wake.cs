/*
 * Defines the wire messages for wake cards and the warrior trial. GS2U classes are only read: a
 * static Create builds an instance and calls Deserialize. U2GS classes are only written through
 * Serialize, and the caller fills the public fields before sending. WakeInfo is the one shared
 * record, read both singly through Read_WakeInfo and as a list through ReadList_WakeInfo. It also
 * has its own Serialize, so the same layout is used in both directions. Each method returns the
 * bytes it handled as the difference in the stream's Position. The format is positional, so field
 * order and types here must match the peer exactly.
 */
namespace Network.Messages {
    using System.IO;
    using System.Collections.Generic;

    /// <summary>
    /// Serialize and Deserialize must visit the same six fields in the same order with the same
    /// widths (byte, byte, ushort, ushort, byte, byte); a change in one without the other shifts
    /// every later field in the stream.
    /// </summary>
    public class WakeInfo:SerializeAble {
        public byte m_cardID;
        public byte m_level;
        public ushort m_curNum;
        public ushort m_activeProgress;
        public byte m_unlockStateMax;
        public byte m_curState;

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer ,m_cardID);
            MessageSerializer.Write_Byte(writer ,m_level);
            MessageSerializer.Write_UInt16(writer ,m_curNum);
            MessageSerializer.Write_UInt16(writer ,m_activeProgress);
            MessageSerializer.Write_Byte(writer ,m_unlockStateMax);
            MessageSerializer.Write_Byte(writer ,m_curState);

            // Returns the bytes written as end position minus start position; the stream must
            // support Position or this read fails.
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_cardID = MessageSerializer.Read_Byte(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            m_curNum = MessageSerializer.Read_UInt16(reader);
            m_activeProgress = MessageSerializer.Read_UInt16(reader);
            m_unlockStateMax = MessageSerializer.Read_Byte(reader);
            m_curState = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    /// <summary>
    /// Carries a whole list of WakeInfo records, while GS2U_WakeInfo further down carries exactly
    /// one.
    /// </summary>
    public class GS2U_WakeInfoList:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_WakeInfoList;
        /// <summary>
        /// Null until Deserialize runs; after that it holds whatever ReadList_WakeInfo produced,
        /// which is the only field of this message.
        /// </summary>
        public List<WakeInfo> m_wakeInfoList = null;
        /// <summary>
        /// Builds an empty message and fills it from the reader; the byte count returned by
        /// Deserialize is ignored.
        /// </summary>
        public static BaseMessage Create(BinaryReader s) {
            GS2U_WakeInfoList msg = new GS2U_WakeInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_wakeInfoList = MessageSerializer.ReadList_WakeInfo(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    /// <summary>
    /// Send-only message: it overrides Serialize but not Deserialize, and it has no Create factory,
    /// so it cannot be built from incoming bytes through this class.
    /// </summary>
    public class U2GS_UpWakeInfo:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_UpWakeInfo;
        public byte m_cardID;
        public ushort m_num;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            // The card byte is written before the ushort count; the receiver reads them back in
            // this order.
            MessageSerializer.Write_Byte(writer ,m_cardID);
            MessageSerializer.Write_UInt16(writer ,m_num);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Its single payload byte has the same layout as U2GS_OnKeyUpWakeInfo, U2GS_CallGoddess and
    /// U2GS_UnlockCard, so only the message ID tells them apart on the wire.
    /// </summary>
    public class U2GS_UpGradeWakeInfo:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_UpGradeWakeInfo;
        public byte m_cardID;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer ,m_cardID);

            return (int)(writer.BaseStream.Position - pos);
        }
    }


    public class GS2U_WakeInfo:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_WakeInfo;
        /// <summary>
        /// Filled through Read_WakeInfo, so its layout is whatever WakeInfo.Deserialize reads; it
        /// stays null until Deserialize runs.
        /// </summary>
        public WakeInfo m_wakeInfo = null;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_WakeInfo msg = new GS2U_WakeInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_wakeInfo = MessageSerializer.Read_WakeInfo(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    public class U2GS_OnKeyUpWakeInfo:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_OnKeyUpWakeInfo;
        public byte m_cardID;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer ,m_cardID);

            return (int)(writer.BaseStream.Position - pos);
        }
    }


    public class U2GS_CallGoddess:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_CallGoddess;
        public byte m_cardID;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer ,m_cardID);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Has the same two-byte layout as U2GS_ChangeState, with the card byte first and the state
    /// byte second; only the ID differs.
    /// </summary>
    public class U2GS_UnlockState:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_UnlockState;
        public byte m_cardID;
        public byte m_state;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            // Swapping these two writes would make the receiver read the state as the card and the
            // card as the state.
            MessageSerializer.Write_Byte(writer ,m_cardID);
            MessageSerializer.Write_Byte(writer ,m_state);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    public class U2GS_ChangeState:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeState;
        public byte m_cardID;
        public byte m_state;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer ,m_cardID);
            MessageSerializer.Write_Byte(writer ,m_state);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Incoming message whose whole payload is a single uint.
    /// </summary>
    public class GS2U_GoddessActiveSkill:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_GoddessActiveSkill;
        public uint m_skillID;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_GoddessActiveSkill msg = new GS2U_GoddessActiveSkill();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_skillID = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    public class U2GS_UnlockCard:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_UnlockCard;
        public byte m_cardID;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer ,m_cardID);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Has an empty payload: Serialize writes nothing and returns 0, so the message ID alone makes
    /// up the request.
    /// </summary>
    public class U2GS_WarriorTrialInit:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_WarriorTrialInit;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Reads six fields of mixed width in order: ushort, ushort, ushort, uint, ushort, uint. The
    /// sender must write them in the same sequence.
    /// </summary>
    public class GS2U_InitWarriorTrialAck:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_InitWarriorTrialAck;
        public ushort m_record;
        public ushort m_cur;
        public ushort m_max;
        public uint m_coin;
        public ushort m_maxReward;
        public uint m_curCount;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_InitWarriorTrialAck msg = new GS2U_InitWarriorTrialAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_record = MessageSerializer.Read_UInt16(reader);
            m_cur = MessageSerializer.Read_UInt16(reader);
            m_max = MessageSerializer.Read_UInt16(reader);
            // m_coin and m_curCount are uint while the other fields are ushort; reading the wrong
            // width here would shift every field after it.
            m_coin = MessageSerializer.Read_UInt32(reader);
            m_maxReward = MessageSerializer.Read_UInt16(reader);
            m_curCount = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    /// <summary>
    /// Like U2GS_WarriorTrialInit, it carries no payload and its Serialize returns 0.
    /// </summary>
    public class U2GS_BeginWarriorTrial:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_BeginWarriorTrial;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Its payload is two ushort values, read in the order missionID then time.
    /// </summary>
    public class GS2U_InitWarriorTrialMissionInfo:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_InitWarriorTrialMissionInfo;
        public ushort m_missionID;
        public ushort m_time;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_InitWarriorTrialMissionInfo msg = new GS2U_InitWarriorTrialMissionInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_missionID = MessageSerializer.Read_UInt16(reader);
            m_time = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    /// <summary>
    /// The single payload field is read with Read_Boolean; the message class alone separates this
    /// result from other trial messages.
    /// </summary>
    public class GS2U_WarriorTrialSuccess:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_WarriorTrialSuccess;
        public bool m_result;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_WarriorTrialSuccess msg = new GS2U_WarriorTrialSuccess();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_result = MessageSerializer.Read_Boolean(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    /// <summary>
    /// Sends one ushort. U2GS_CompleteWarriorTrail has the same layout, so only the ID
    /// distinguishes the two requests.
    /// </summary>
    public class U2GS_SweepWarriorTrial:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_SweepWarriorTrial;
        public ushort m_mapID;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer ,m_mapID);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Reads a subset of the fields in GS2U_InitWarriorTrialAck, in the same relative order:
    /// record, cur, coin.
    /// </summary>
    public class GS2U_SweepWarriorTrialSuccess:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_SweepWarriorTrialSuccess;
        public ushort m_record;
        public ushort m_cur;
        public uint m_coin;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_SweepWarriorTrialSuccess msg = new GS2U_SweepWarriorTrialSuccess();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_record = MessageSerializer.Read_UInt16(reader);
            m_cur = MessageSerializer.Read_UInt16(reader);
            m_coin = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - pos);
        }

    }

    public class U2GS_CompleteWarriorTrail:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_CompleteWarriorTrail;
        public ushort m_mapID;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer ,m_mapID);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Sends one ushort identifier; the matching reply is GS2U_WarriorFirstKillReward_Ack.
    /// </summary>
    public class U2GS_WarriorFirstKillReward_Request:BaseMessage {
        public const MessageType ID = MessageType.MSG_U2GS_WarriorFirstKillReward_Request;
        public ushort m_id;

        public override MessageType GetId() {
            return ID;
        }

        public override int Serialize(BinaryWriter writer) {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer ,m_id);

            return (int)(writer.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Reads a Boolean flag followed by a ushort; the flag comes first, so it must be read before
    /// m_maxReward.
    /// </summary>
    public class GS2U_WarriorFirstKillReward_Ack:BaseMessage {
        public const MessageType ID = MessageType.MSG_GS2U_WarriorFirstKillReward_Ack;
        public bool m_isOK;
        public ushort m_maxReward;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_WarriorFirstKillReward_Ack msg = new GS2U_WarriorFirstKillReward_Ack();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() {
            return ID;
        }

        public override int Deserialize(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            m_isOK = MessageSerializer.Read_Boolean(reader);
            m_maxReward = MessageSerializer.Read_UInt16(reader);

            // Returns the bytes consumed, which covers the flag and the ushort as
            // MessageSerializer encodes them.
            return (int)(reader.BaseStream.Position - pos);
        }

    }
}
