/*
 * Defines serializable records — LookInfoNpc, BlockStatusChange and MoneyChanges — that can both
 * write and read themselves. It also defines read-only BaseMessage classes that take in these
 * records, or MoneyInit, through MessageSerializer helpers. U2GS_RequestRevive is the one class
 * here that only writes. Every Serialize and Deserialize walks its fields in a fixed sequence and
 * returns the change in stream position. In the two-way records, the write order and the read
 * order must stay identical, or a round trip scrambles the fields.
 */
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;

namespace Network.Messages
{
    /// <summary>
    /// The record writes and reads the same eight fields in the same order, so Deserialize restores
    /// what Serialize produced.
    /// </summary>
    public class LookInfoNpc : SerializeAble
    {
        public ulong m_code;
        public uint m_id;
        public float m_x;
        public float m_y;
        public float m_rotW;
        /// <summary>
        /// Both strings default to string.Empty, so Serialize never passes them as null unless a
        /// caller sets them to null.
        /// </summary>
        public string m_name = string.Empty;
        public uint m_actionStatus;
        public string m_title = string.Empty;

        /// <summary>
        /// The sequence is code, id, three floats, name, action status, title. Deserialize below
        /// must list exactly the same sequence.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);
            MessageSerializer.Write_Single(writer, m_rotW);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt32(writer, m_actionStatus);
            MessageSerializer.Write_String(writer, m_title);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
        /// <summary>
        /// This mirrors Serialize field for field. If a field is added to one method, add it at the
        /// same position in the other.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_id = MessageSerializer.Read_UInt32(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_rotW = MessageSerializer.Read_Single(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_actionStatus = MessageSerializer.Read_UInt32(reader);
            m_title = MessageSerializer.Read_String(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //beg@GS2U_NpcList
    public class GS2U_NpcList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_NpcList;
        /// <summary>
        /// m_npc_list is null until Deserialize assigns the result of ReadList_LookInfoNpc.
        /// </summary>
        public List<LookInfoNpc> m_npc_list;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NpcList packet = new GS2U_NpcList();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_NpcList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            // The whole payload is one list. The byte count therefore covers the list as
            // ReadList_LookInfoNpc consumed it.
            m_npc_list = MessageSerializer.ReadList_LookInfoNpc(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_NpcList
    //beg@GS2U_NpcStatusChange
    public class GS2U_NpcStatusChange : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_NpcStatusChange;
        public UInt64 m_code;
        /// <summary>
        /// The same code and action-status pair appears in LookInfoNpc, so this message carries one
        /// NPC's status field alone.
        /// </summary>
        public uint m_actionStatus;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NpcStatusChange packet = new GS2U_NpcStatusChange();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_NpcStatusChange;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_actionStatus = MessageSerializer.Read_UInt32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_NpcStatusChange
    //beg@BlockStatusChange

    public class BlockStatusChange : SerializeAble
    {
        /// <summary>
        /// m_blockName starts as string.Empty, so it is non-null before any read.
        /// </summary>
        public string m_blockName = string.Empty;
        public uint m_blockStatus;

        /// <summary>
        /// The name is written before the status. Deserialize reads them in the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, m_blockName);
            MessageSerializer.Write_UInt32(writer, m_blockStatus);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_blockName = MessageSerializer.Read_String(reader);
            m_blockStatus = MessageSerializer.Read_UInt32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@BlockStatusChange
    //beg@GS2U_BlockStatusChange
    public class GS2U_BlockStatusChange : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BlockStatusChange;
        /// <summary>
        /// m_changes is null until Deserialize assigns it.
        /// </summary>
        public List<BlockStatusChange> m_changes;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BlockStatusChange packet = new GS2U_BlockStatusChange();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BlockStatusChange;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_changes = MessageSerializer.ReadList_BlockStatusChange(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_BlockStatusChange
    //beg@MoneyChange
    public class MoneyChanges : SerializeAble
    {
        public UInt64 m_code;
        /// <summary>
        /// m_moneys has no initializer. It must be assigned before Serialize passes it to
        /// WriteList_MoneyInit.
        /// </summary>
        public List<MoneyInit> m_moneys;

        /// <summary>
        /// The code comes first, then the MoneyInit list, and Deserialize reads the same pair in
        /// the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.WriteList_MoneyInit(writer, m_moneys);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_moneys = MessageSerializer.ReadList_MoneyInit(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@MoneyChange
    //beg@GS2U_MoneyChanges
    public class GS2U_MoneyChanges : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MoneyChanges;
        /// <summary>
        /// Each entry pairs one code with its own list of MoneyInit values, read through
        /// ReadList_MoneyChanges.
        /// </summary>
        public List<MoneyChanges> m_changes;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MoneyChanges packet = new GS2U_MoneyChanges();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MoneyChanges;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_changes = MessageSerializer.ReadList_MoneyChanges(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_MoneyChanges
    //beg@GS2U_PlayerDead
    public class GS2U_PlayerDead: BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerDead;
        /// <summary>
        /// m_deadTime and m_code are both UInt64 and are read one after the other. Swapping those
        /// two reads would not change the byte count, but it would swap their values silently.
        /// </summary>
        public UInt64 m_deadTime;
        public UInt64 m_code;
        public uint m_normalReviveCDTime;
        /// <summary>重生的花费，花费类型由客户端静态表配置。0：免费，1：铜钱，2：元宝</summary>
        public MoneyInit m_reviveCost;
        public UInt64 m_attackCode;
        /// <summary>
        /// m_attackName starts as string.Empty. m_lostMoney stays null until Deserialize runs.
        /// </summary>
        public string m_attackName = string.Empty;
        /// <summary>死亡后损失的物品，比如经验。铜钱和元宝由服务器放到背包里。</summary>
        public List<MoneyInit> m_lostMoney;
        /// <summary>当前使用的重生类型， 0：普通重生，1：重伤重生。</summary>
        public uint m_reviveType;
        /// <summary>重生次数</summary>
        public uint m_reviveCount;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerDead packet = new GS2U_PlayerDead();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerDead;
        }
        /// <summary>
        /// This reads nine fields in a fixed sequence. A single MoneyInit is read between the
        /// cooldown and the attacker code, and a MoneyInit list is read after the attacker name.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_deadTime = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_normalReviveCDTime = MessageSerializer.Read_UInt32(reader);
            // m_reviveCost is one MoneyInit, unlike m_lostMoney, which is read as a list. Using
            // the list reader here would consume a different layout.
            m_reviveCost = MessageSerializer.Read_MoneyInit(reader);
            m_attackCode = MessageSerializer.Read_UInt64(reader);
            m_attackName = MessageSerializer.Read_String(reader);
            m_lostMoney = MessageSerializer.ReadList_MoneyInit(reader);
            m_reviveType = MessageSerializer.Read_UInt32(reader);
            m_reviveCount = MessageSerializer.Read_UInt32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PlayerDead
    //beg@U2GS_RequestRevive
    public class U2GS_RequestRevive : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestRevive;
        /// <summary>请求类型，0：普通重生，1：重伤重生。</summary>
        public uint m_reviveType;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestRevive;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            // The revive type is the only field written. The same 0/1 values are reported back in
            // GS2U_PlayerDead.m_reviveType.
            MessageSerializer.Write_UInt32(writer, m_reviveType);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@U2GS_RequestRevive
    //beg@GS2U_BroadcastPlayerRevive
    public class GS2U_BroadcastPlayerRevive : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastPlayerRevive;
        /// <summary>
        /// This has the same layout as GS2U_BroadcastTeamRevive, except that the first UInt64 is
        /// named m_code here and m_roleID there.
        /// </summary>
        public UInt64 m_code;
        public ushort m_mapId;
        public float m_x;
        public float m_y;
        public byte m_hpPC;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastPlayerRevive packet = new GS2U_BroadcastPlayerRevive();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BroadcastPlayerRevive;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            // The sequence is code, map id as UInt16, two floats, then one byte.
            m_code = MessageSerializer.Read_UInt64(reader);
            m_mapId = MessageSerializer.Read_UInt16(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_hpPC = MessageSerializer.Read_Byte(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_BroadcastPlayerRevive
    //beg@GS2U_BroadcastTeamRevive
    public class GS2U_BroadcastTeamRevive : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastTeamRevive;
        /// <summary>
        /// The layout matches GS2U_BroadcastPlayerRevive field for field. Only the meaning of the
        /// leading UInt64 name differs.
        /// </summary>
        public UInt64 m_roleID;
        public ushort m_mapId;
        public float m_x;
        public float m_y;
        public byte m_hpPC;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastTeamRevive packet = new GS2U_BroadcastTeamRevive();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BroadcastTeamRevive;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_mapId = MessageSerializer.Read_UInt16(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_hpPC = MessageSerializer.Read_Byte(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_BroadcastTeamRevive
    //beg@GS2U_PlayerRevive
    public class GS2U_PlayerRevive : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerRevive;
        /// <summary>
        /// This message has no UInt64 identifier field, unlike the two broadcast revive messages
        /// above.
        /// </summary>
        public ushort m_mapId;
        public float m_x;
        public float m_y;
        public uint m_curHp;
        public uint m_maxHp;
        public uint m_curPower;
        public uint m_curPhys;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerRevive packet = new GS2U_PlayerRevive();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerRevive;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            // The map id and position come first, then four UInt32 values read in the order
            // current hp, max hp, power, phys.
            m_mapId = MessageSerializer.Read_UInt16(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_curHp = MessageSerializer.Read_UInt32(reader);
            m_maxHp = MessageSerializer.Read_UInt32(reader);
            m_curPower = MessageSerializer.Read_UInt32(reader);
            m_curPhys = MessageSerializer.Read_UInt32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PlayerRevive
    //beg@GS2U_BroadcastDisapear
    public class GS2U_BroadcastDisapear : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastDisapear;
        /// <summary>
        /// m_code holds a list of UInt64 values, not a single one. It is null until Deserialize
        /// assigns it.
        /// </summary>
        public List<UInt64> m_code;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastDisapear packet = new GS2U_BroadcastDisapear();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BroadcastDisapear;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.ReadList_UInt64(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_BroadcastDisapear
    //beg@GS2U_BroadcastDisapearFast
    public class GS2U_BroadcastDisapearFast : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastDisapearFast;
        /// <summary>
        /// This has the same layout and reading as GS2U_BroadcastDisapear; only the MessageType
        /// differs.
        /// </summary>
        public List<UInt64> m_code;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastDisapearFast packet = new GS2U_BroadcastDisapearFast();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BroadcastDisapearFast;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.ReadList_UInt64(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_BroadcastDisapearFast

}
