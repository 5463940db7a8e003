/*
 * Defines the wire layouts for the darkness messages. These are requests with no body, requests
 * carrying a single byte, and incoming messages that report a timer, entrance lists, an entrance
 * and floor, a target name with a success flag and pebble change, camp data and per-camp ranking
 * lists. Outgoing types only override Serialize, and incoming ones are built by a static Create
 * that calls Deserialize. DarknessState and DarknessPlayerRank are shared records nested inside
 * several incoming messages through MessageSerializer helpers. Each method returns the bytes it
 * moved as the change in stream position.
 */
using System.IO;
using System.Collections.Generic;

namespace Network
{
  namespace Messages
  {
    /// <summary>
    /// Sends no body. The position is read twice with nothing written between, so Serialize returns
    /// 0 and the request is told apart only by its MessageType.
    /// </summary>
    public class U2GS_RequestDarknessInfo : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_RequestDarknessInfo;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_RequestDarknessInfo;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }
    }

    /// <summary>
    /// A one-field record holding an unsigned 32-bit m_remainTime. GS2U_DarknessInfo and
    /// GS2U_DarknessState both read it through Read_DarknessState, so those two messages share this
    /// part of their layout. Serialize and Deserialize move the same single field and return its
    /// size in bytes.
    /// </summary>
    public class DarknessState : SerializeAble
    {
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt32(writer, m_remainTime);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_remainTime = MessageSerializer.Read_UInt32(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public uint m_remainTime;
    }

    // 黑暗界状态
    public class GS2U_DarknessInfo : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_DarknessInfo;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_DarknessInfo ret = new GS2U_DarknessInfo();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_DarknessInfo;
      }

      /// <summary>
      /// Reads the nested state first, then a one-byte money type and a signed 32-bit amount.
      /// GS2U_DarknessState carries only the nested state, so this message begins the same way and
      /// appends the two purchase fields.
      /// </summary>
      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_state = MessageSerializer.Read_DarknessState(reader);
        m_buyMoneyType = MessageSerializer.Read_Byte(reader);
        // m_buyMoney is a signed Int32, so unlike the unsigned fields nearby it can hold negative
        // values.
        m_buyMoney = MessageSerializer.Read_Int32(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public DarknessState m_state;
      public byte m_buyMoneyType;
      public int m_buyMoney;
    }

    // 黑暗界状态
    public class GS2U_DarknessState : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_DarknessState;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_DarknessState ret = new GS2U_DarknessState();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_DarknessState;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // The body is only the nested DarknessState, so the returned count equals what
        // Read_DarknessState consumed.
        m_state = MessageSerializer.Read_DarknessState(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public DarknessState m_state;
    }

    /// <summary>
    /// A request with no body. Serialize reports 0 bytes.
    /// </summary>
    public class U2GS_RequestEntrance : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_RequestEntrance;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_RequestEntrance;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }
    }

    public class GS2U_EnterDarkness : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_EnterDarkness;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_EnterDarkness ret = new GS2U_EnterDarkness();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_EnterDarkness;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // A list of single bytes, with the list helper deciding how its length is encoded.
        // m_entrances has no initializer and is null until this line runs.
        m_entrances = MessageSerializer.ReadList_Byte(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public List<byte> m_entrances;
    }

    // 请求进入黑暗界
    public class U2GS_RequestEnterDarkness : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_RequestEnterDarkness;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_RequestEnterDarkness;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        // One byte, the same width as each entry of GS2U_EnterDarkness.m_entrances, so any entry
        // received there fits in m_entrance unchanged.
        MessageSerializer.Write_Byte(writer, m_entrance);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public byte m_entrance;
    }

    public class GS2U_DarknessQuenenState : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_DarknessQuenenState;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_DarknessQuenenState ret = new GS2U_DarknessQuenenState();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_DarknessQuenenState;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // Two bytes, entrance first and then floor.
        m_entrance = MessageSerializer.Read_Byte(reader);
        m_floor = MessageSerializer.Read_Byte(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public byte m_entrance;
      public byte m_floor;
    }

    public class GS2U_DarknessKillOrBeKill : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_DarknessKillOrBeKill;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_DarknessKillOrBeKill ret = new GS2U_DarknessKillOrBeKill();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_DarknessKillOrBeKill;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // The string is read first, so the Boolean and the Int32 after it start at an offset that
        // depends on the string's encoded length. m_changePebble is signed and can therefore hold
        // negative values.
        m_targetName = MessageSerializer.Read_String(reader);
        m_isSuccess = MessageSerializer.Read_Boolean(reader);
        m_changePebble = MessageSerializer.Read_Int32(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public string m_targetName = string.Empty;
      public bool m_isSuccess;
      public int m_changePebble;
    }

    /// <summary>
    /// A ranking record used singly by GS2U_SelfDarkness and in lists by GS2U_SelectCamp and
    /// GS2U_DarknessRank. Serialize and Deserialize both follow the order rank, camp, roleID,
    /// roleName, roleLevel, integral, mapPos, and each returns the bytes it moved. Changing the
    /// order in one method and not the other breaks the round trip.
    /// </summary>
    public class DarknessPlayerRank : SerializeAble
    {
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt32(writer, m_rank);
        // m_camp is a byte here, the same width as the camp fields of U2GS_SelectCamp and
        // GS2U_DarknessCamp.
        MessageSerializer.Write_Byte(writer, m_camp);
        MessageSerializer.Write_UInt64(writer, m_roleID);
        MessageSerializer.Write_String(writer, m_roleName);
        MessageSerializer.Write_UInt32(writer, m_roleLevel);
        MessageSerializer.Write_UInt32(writer, m_integral);
        MessageSerializer.Write_Byte(writer, m_mapPos);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_rank = MessageSerializer.Read_UInt32(reader);
        m_camp = MessageSerializer.Read_Byte(reader);
        m_roleID = MessageSerializer.Read_UInt64(reader);
        // The name sits in the middle of the record, so the offsets of the three fields after it
        // vary with its length.
        m_roleName = MessageSerializer.Read_String(reader);
        m_roleLevel = MessageSerializer.Read_UInt32(reader);
        m_integral = MessageSerializer.Read_UInt32(reader);
        m_mapPos = MessageSerializer.Read_Byte(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public uint m_rank;
      public byte m_camp;
      public ulong m_roleID;
      public string m_roleName = string.Empty;
      public uint m_roleLevel;
      public uint m_integral;
      public byte m_mapPos;
    }

    // 自己的玩法信息
    public class U2GS_SelfDarkness : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_SelfDarkness;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_SelfDarkness;
      }

      /// <summary>
      /// Carries nothing, so Serialize returns 0.
      /// </summary>
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }
    }

    // 阵营信息回复
    public class GS2U_DarknessCamp : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_DarknessCamp;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_DarknessCamp ret = new GS2U_DarknessCamp();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_DarknessCamp;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // A byte camp and an unsigned 32-bit integral, the same types DarknessPlayerRank uses for
        // m_camp and m_integral, sent here without the rest of that record.
        m_camp = MessageSerializer.Read_Byte(reader);
        m_integral = MessageSerializer.Read_UInt32(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public byte m_camp;
      public uint m_integral;
    }

    // 自己的玩法信息
    public class GS2U_SelfDarkness : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_SelfDarkness;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_SelfDarkness ret = new GS2U_SelfDarkness();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_SelfDarkness;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // A whole DarknessPlayerRank comes first. The offsets of m_isNeedSelectCamp, m_bossID and
        // m_syFreshTime therefore depend on how many bytes that record takes, including its
        // variable-length name.
        m_self = MessageSerializer.Read_DarknessPlayerRank(reader);
        m_isNeedSelectCamp = MessageSerializer.Read_Boolean(reader);
        m_bossID = MessageSerializer.Read_UInt32(reader);
        m_syFreshTime = MessageSerializer.Read_UInt32(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public DarknessPlayerRank m_self;
      public bool m_isNeedSelectCamp;
      public uint m_bossID;
      public uint m_syFreshTime;
    }

    public class U2GS_OpenSelectCamp : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_OpenSelectCamp;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_OpenSelectCamp;
      }

      /// <summary>
      /// Sends nothing beyond its MessageType.
      /// </summary>
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }
    }

    public class U2GS_SelectCamp : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_SelectCamp;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_SelectCamp;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        // One byte names the chosen camp, matching the byte width of m_camp in DarknessPlayerRank.
        MessageSerializer.Write_Byte(writer, m_camp);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public byte m_camp;
    }

    public class GS2U_SelectCamp : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_SelectCamp;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_SelectCamp ret = new GS2U_SelectCamp();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_SelectCamp;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // The layout interleaves each camp's list with its own UInt32: m_camp1, m_cam1Num,
        // m_camp2, m_cam2Num. The counts are separate wire fields and are not computed from the
        // lists here, so m_cam1Num may differ from m_camp1.Count. Reading both lists first and
        // both numbers after would misread the stream.
        m_camp1 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
        m_cam1Num = MessageSerializer.Read_UInt32(reader);
        m_camp2 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
        m_cam2Num = MessageSerializer.Read_UInt32(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public List<DarknessPlayerRank> m_camp1;
      public uint m_cam1Num;
      public List<DarknessPlayerRank> m_camp2;
      public uint m_cam2Num;
    }

    public class U2GS_DarknessRank : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_DarknessRank;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_DarknessRank;
      }

      /// <summary>
      /// An empty request, so Serialize returns 0.
      /// </summary>
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }
    }

    // 当前层的排行榜
    public class GS2U_DarknessRank : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_DarknessRank;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_DarknessRank ret = new GS2U_DarknessRank();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_DarknessRank;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // Two DarknessPlayerRank lists back to back, without the UInt32 that GS2U_SelectCamp
        // places between them, so the two messages cannot share a reader. Both lists stay null
        // until Deserialize runs.
        m_camp1 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
        m_camp2 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public List<DarknessPlayerRank> m_camp1;
      public List<DarknessPlayerRank> m_camp2;
    }
  }
}
