/*
 * Defines the task messages that travel between client and game server, judging by their prefixes
 * and comments. The U2GS classes only implement Serialize and write their fields out, while the
 * GS2U classes only implement Deserialize and are built from incoming bytes by their static Create
 * factory. The record types derived from SerializeAble implement both directions and are nested
 * inside messages through MessageSerializer helpers such as Read_taskInfo and
 * ReadList_acceptedBaseTask. Every Serialize and Deserialize notes the stream position first and
 * returns how far the stream moved, so the stream must support Position. The order of the calls in
 * each method is the wire layout.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    // 客户端发送接受日常任务请求;
    public class U2GS_RequestAcceptTask : BaseMessage
    {
        /// <summary>
        /// Mirrors the value GetId returns, so code can name this message's type without an
        /// instance; the constant and GetId must stay equal.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_RequestAcceptTask;
        public Int32 m_taskID; // 任务id;
        public UInt64 m_code; // npc ID;
        /// <summary>
        /// Returns the enum value written out again rather than ID; if the two ever differed, GetId
        /// and ID would name different message types.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestAcceptTask;
        }

        /// <summary>
        /// Writes the task ID and then the NPC code. The task ID here is a full Int32, unlike the
        /// 16-bit task IDs in U2GS_RequestHandIn and LoopTaskState.
        /// </summary>
        public override Int32 Serialize( BinaryWriter writer )
        {
            // Taken before any write so the returned count covers only this message's fields, even
            // when the stream already holds a header or earlier data.
            Int64 beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );
            MessageSerializer.Write_UInt64( writer,m_code );

            // The difference of two Int64 positions is cast down to Int32, which is exact for any
            // body smaller than 2^31 bytes.
            return (Int32)( writer.BaseStream.Position - beginPos );
        }
    }

    // 客户端发送提交日常任务请求;
    public class U2GS_RequestHandIn : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestHandIn;
        /// <summary>
        /// Task and item IDs are UInt16 in this message, so only values from 0 to 65535 can be
        /// sent.
        /// </summary>
        public UInt16 m_taskID; // 任务id;
        public UInt16 m_itemID; // 物品id;
        public UInt32 m_itemCount; // 物品数量;
        public UInt64 m_npcCode; // npc code;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestHandIn;
        }

        /// <summary>
        /// Layout is task ID, item ID, item count, NPC code, in that order. If each helper writes
        /// its type's natural width, the result is 2 + 2 + 4 + 8 = 16.
        /// </summary>
        public override Int32 Serialize( BinaryWriter writer )
        {
            Int64 beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16( writer,m_taskID );
            MessageSerializer.Write_UInt16( writer,m_itemID );
            MessageSerializer.Write_UInt32( writer,m_itemCount );
            MessageSerializer.Write_UInt64( writer,m_npcCode );

            return (Int32)( writer.BaseStream.Position - beginPos );
        }
    }

    // 日常任务状态;
    public class LoopTaskState : SerializeAble
    {
        /// <summary>
        /// A UInt16 on the wire, while the nested m_task carries its own Int32 m_taskID; the two
        /// are separate fields and nothing here keeps them equal.
        /// </summary>
        public UInt16 m_taskID; // 任务ID;
        public Byte m_state; // 任务状态;
        public taskInfo m_task; // 当前任务信息;

        /// <summary>
        /// Writes the same three fields in the same order that Deserialize reads them, which is
        /// what lets a LoopTaskState round-trip.
        /// </summary>
        public override Int32 Serialize( BinaryWriter writer )
        {
            Int64 beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16( writer,m_taskID );
            MessageSerializer.Write_Byte( writer,m_state );
            // The nested task is written by a MessageSerializer helper, so the returned count
            // includes whatever that helper writes for m_task.
            MessageSerializer.Write_taskInfo( writer,m_task );

            return (Int32)( writer.BaseStream.Position - beginPos );
        }

        /// <summary>
        /// Overwrites all three fields from the reader and returns the bytes consumed. m_task is
        /// reassigned to whatever Read_taskInfo returns rather than being filled in place.
        /// </summary>
        public override Int32 Deserialize( BinaryReader reader )
        {
            Int64 beginPos = reader.BaseStream.Position;

            m_taskID = MessageSerializer.Read_UInt16( reader );
            m_state = MessageSerializer.Read_Byte( reader );
            m_task = MessageSerializer.Read_taskInfo( reader );

            return (Int32)( reader.BaseStream.Position - beginPos );
        }
    }

    // 服务器发送所有日常任务的状态;
    public class GS2U_SyncStateLoopTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SyncStateLoopTask;
        public List<LoopTaskState> m_list; // 任务列表;
        public Byte m_state; // 任务状态;
        public Byte m_allFive; // 0: 十个日常;  1: 五个日常;

        /// <summary>
        /// Builds an empty message, lets Deserialize fill it from the reader's current position and
        /// returns it as a BaseMessage. The byte count from Deserialize is dropped, and the reader
        /// is left just past this message's fields.
        /// </summary>
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_SyncStateLoopTask newMsg = new GS2U_SyncStateLoopTask();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SyncStateLoopTask;
        }

        /// <summary>
        /// Reads the list first and then the two status bytes. The list can hold any number of
        /// entries, so m_state and m_allFive sit at a varying offset and can only be reached after
        /// the whole list has been read.
        /// </summary>
        public override Int32 Deserialize( BinaryReader reader )
        {
            Int64 beginPos = reader.BaseStream.Position;

            m_list = MessageSerializer.ReadList_LoopTaskState( reader );
            m_state = MessageSerializer.Read_Byte( reader );
            m_allFive = MessageSerializer.Read_Byte( reader );

            return (Int32)( reader.BaseStream.Position - beginPos );
        }
    }

    // 客户端请求接受日常任务;
    public class U2GS_RequestAcceptLoopTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestAcceptLoopTask;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestAcceptLoopTask;
        }

        /// <summary>
        /// Writes no body, so it returns 0; the message is told apart from others only by its type.
        /// </summary>
        public override Int32 Serialize( BinaryWriter writer )
        {
            Int64 beginPos = writer.BaseStream.Position;

            return (Int32)( writer.BaseStream.Position - beginPos );
        }
    }

    // 客户端发送玩家操作日常任务;
    public class U2GS_RequestOperateLoopTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestOperateLoopTask;
        public UInt16 m_taskID; // 任务ID
        public Byte m_opType; // 操作类型,0 -- 取消任务 1 -- 自动接下一个任务

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestOperateLoopTask;
        }

        /// <summary>
        /// Writes the task ID and then the operation byte. Nothing here checks m_opType, so values
        /// other than 0 and 1 are sent as they are.
        /// </summary>
        public override Int32 Serialize( BinaryWriter writer )
        {
            Int64 beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16( writer,m_taskID );
            MessageSerializer.Write_Byte( writer,m_opType );

            return (Int32)( writer.BaseStream.Position - beginPos );
        }
    }

    // 当前接受的任务单项目标;
    public class acceptedAimTask : SerializeAble
    {
        public Int32 m_aimType; // 目标类型, 0,捡 -1,杀   1, 交   2,杀+交  3,捡+交  4,捡+杀;
        public Int32 m_aimIndex; // 具体目标索引;
        public Int32 m_aimCurCount; // 当前完成数量;
        /// <summary>
        /// Writes type, index and current count as three Int32 values in that order, matching
        /// Deserialize field for field.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_aimType );
            MessageSerializer.Write_Int32( writer,m_aimIndex );
            MessageSerializer.Write_Int32( writer,m_aimCurCount );

            return (int)( writer.BaseStream.Position - beginPos );
        }

        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;
            m_aimType = MessageSerializer.Read_Int32( reader );
            m_aimIndex = MessageSerializer.Read_Int32( reader );
            m_aimCurCount = MessageSerializer.Read_Int32( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 已经接受的任务;
    public class acceptedBaseTask : SerializeAble
    {
        public int m_taskID; // 任务ID;
        /// <summary>
        /// Written after m_taskID with WriteList_acceptedAimTask and read back with
        /// ReadList_acceptedAimTask, so the two list helpers must agree on the list layout.
        /// </summary>
        public List<acceptedAimTask> m_taskProcess; // 任务目标;

        /// <summary>
        /// Task ID first, then the objective list. The returned count includes every byte the list
        /// helper writes, so it grows with the number of objectives.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );
            MessageSerializer.WriteList_acceptedAimTask( writer, m_taskProcess );

            return (int)( writer.BaseStream.Position - beginPos );
        }

        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_taskID = MessageSerializer.Read_Int32( reader );
            m_taskProcess = MessageSerializer.ReadList_acceptedAimTask( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 新的接受任务;
    public class GS2U_AddNewAcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddNewAcceptTask;
        public int m_taskID;
        public int m_result;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_AddNewAcceptTask newMsg = new GS2U_AddNewAcceptTask();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddNewAcceptTask;
        }

        /// <summary>
        /// Reads task ID before result. GS2U_AddNewCompleteTask uses the reverse order (result
        /// first), so each class must keep its own order.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_taskID = MessageSerializer.Read_Int32( reader );
            m_result = MessageSerializer.Read_Int32( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 刷新已接受任务的信息;
    public class GS2U_UpdateAcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateAcceptTask;
        public int m_result;
        public acceptedBaseTask m_acceptTaskInfo;

        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_UpdateAcceptTask newMsg = new GS2U_UpdateAcceptTask();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateAcceptTask;
        }

        /// <summary>
        /// Reads the result code and then one whole acceptedBaseTask with its objective list, so
        /// this message's length depends on how many objectives the server sends.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_result = MessageSerializer.Read_Int32( reader );
            m_acceptTaskInfo = MessageSerializer.Read_acceptedBaseTask( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 完成新的任务;
    public class GS2U_AddNewCompleteTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddNewCompleteTask;
        public int m_result; // 完成结果;
        public int m_taskID; // 完成任务ID;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_AddNewCompleteTask newMsg = new GS2U_AddNewCompleteTask();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddNewCompleteTask;
        }

        /// <summary>
        /// Result comes before task ID here, the opposite of GS2U_AddNewAcceptTask and
        /// GS2U_DeleteAcceptTask. Swapping the reads would quietly exchange the two values, because
        /// both are Int32.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_result = MessageSerializer.Read_Int32( reader );
            m_taskID = MessageSerializer.Read_Int32( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 已经接受的任务列表;
    public class GS2U_AcceptTaskList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AcceptTaskList;
        public List<acceptedBaseTask> m_list; // 任务列表;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_AcceptTaskList newMsg = new GS2U_AcceptTaskList();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AcceptTaskList;
        }

        /// <summary>
        /// The accepted-task list is the whole body; nothing is read after it.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_list = MessageSerializer.ReadList_acceptedBaseTask( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 发送和npc对话开始任务;
    public class U2GS_TalkToNpc : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TalkToNpc;
        public UInt64 m_code;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TalkToNpc;
        }

        /// <summary>
        /// The body is one UInt64 code. It has the same layout as U2GS_CollectObj and
        /// U2GS_UseItemObj, which differ only in message type.
        /// </summary>
        public override Int32 Serialize( BinaryWriter writer )
        {
            Int64 beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64( writer,m_code );

            return (Int32)( writer.BaseStream.Position - beginPos );
        }
    }

    // 发送客户端与NPC对话结果;
    public class GS2U_TalkToNpcResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TalkToNpcResult;
        public Int32 m_result;
        public UInt64 m_code;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_TalkToNpcResult newMsg = new GS2U_TalkToNpcResult();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TalkToNpcResult;
        }

        /// <summary>
        /// Result precedes the code on the wire. The two fields have different widths, so reading
        /// them in the other order would misplace every byte after the first field.
        /// </summary>
        public override Int32 Deserialize( BinaryReader reader )
        {
            Int64 beginPos = reader.BaseStream.Position;

            m_result = MessageSerializer.Read_Int32( reader );
            m_code = MessageSerializer.Read_UInt64( reader );

            return (Int32)( reader.BaseStream.Position - beginPos );
        }
    }

    // 采集物体;
    public class U2GS_CollectObj : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CollectObj;
        public UInt64 m_code;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_CollectObj;
        }

        /// <summary>
        /// Sends only the UInt64 code, the same body as U2GS_TalkToNpc and U2GS_UseItemObj.
        /// </summary>
        public override Int32 Serialize( BinaryWriter writer )
        {
            Int64 beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64( writer,m_code );

            return (Int32)( writer.BaseStream.Position - beginPos );
        }
    }

    // 采集失败的情况;
    public class GS2U_CollectObj_Failed : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CollectObj_Failed;
        public UInt64 m_code;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_CollectObj_Failed newMsg = new GS2U_CollectObj_Failed();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CollectObj_Failed;
        }

        /// <summary>
        /// Only the code is read back; this message carries no result or reason field.
        /// </summary>
        public override Int32 Deserialize( BinaryReader reader )
        {
            Int64 beginPos = reader.BaseStream.Position;

            m_code = MessageSerializer.Read_UInt64( reader );

            return (Int32)( reader.BaseStream.Position - beginPos );
        }
    }

    // 使用物体的情况;
    public class U2GS_UseItemObj : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UseItemObj;
        public UInt64 m_code;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UseItemObj;
        }

        public override Int32 Serialize( BinaryWriter writer )
        {
            Int64 beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64( writer,m_code );

            return (Int32)( writer.BaseStream.Position - beginPos );
        }
    }

    // 发送刷新目标任务;
    // 处理任务相关逻辑;
    public class U2GS_ResetTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResetTask;

        public int m_taskID; // 任务ID;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ResetTask;
        }

        /// <summary>
        /// Writes the Int32 task ID and nothing else.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }

    // 主角任务信息列表;
    public class GS2U_TaskList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TaskList;
        public List<taskInfo> m_list; // 任务列表;

        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_TaskList newMsg = new GS2U_TaskList();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TaskList;
        }

        /// <summary>
        /// Replaces m_list with the list returned by ReadList_taskInfo; the body holds nothing
        /// more.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_list = MessageSerializer.ReadList_taskInfo( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }
    // 发送接受任务请求;
    public class U2GS_AcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AcceptTask;
        public int m_taskID; // 任务ID;
        public UInt64 m_npcCode; // ＮＰＣ的ｔｏｃ码;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AcceptTask;
        }

        /// <summary>
        /// Task ID and then NPC code. This is the same layout as U2GS_RequestAcceptTask and
        /// U2GS_SumbitTask, which differ only in message type.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );
            MessageSerializer.Write_UInt64( writer, m_npcCode );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }

    // 返回接受任务请求;
    public class GS2U_AcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AcceptTask;
        public taskInfo m_info; // 新任务的信息;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_AcceptTask newMsg = new GS2U_AcceptTask();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AcceptTask;
        }

        /// <summary>
        /// The body is a single taskInfo, the same as GS2U_UpdateTask, so only the message type
        /// tells the two apart.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_info = MessageSerializer.Read_taskInfo( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 任务信息更新;
    public class GS2U_UpdateTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateTask;
        public taskInfo m_info; // 更新的任务;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_UpdateTask newMsg = new GS2U_UpdateTask();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateTask;
        }

        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_info = MessageSerializer.Read_taskInfo( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 客户端请求玩家提交任务;
    public class U2GS_SumbitTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SumbitTask;
        public int m_taskID; // 交纳任务ID;
        public UInt64 m_code; // 交纳给NP的CODE;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SumbitTask;
        }

        /// <summary>
        /// Task ID as Int32 followed by the UInt64 code, in the same layout as U2GS_AcceptTask.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );
            MessageSerializer.Write_UInt64( writer,m_code );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }
    // 客户端主动放弃任务;
    public class U2GS_DropTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DropTask;
        public int m_taskID; // 任务ID;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DropTask;
        }

        /// <summary>
        /// The body is only the Int32 task ID, as in U2GS_ResetTask and U2GS_TriggerTaskBuff.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }

    // 触发任务BUFF;
    public class U2GS_TriggerTaskBuff : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TriggerTaskBuff;
        public int m_taskID; // 任务ＩＤ;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TriggerTaskBuff;
        }

        /// <summary>
        /// Writes just the Int32 task ID.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }

    // 删除已接受的任务;
    public class GS2U_DeleteAcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DeleteAcceptTask;
        public int m_taskID; // 任务ＩＤ;
        public int m_result;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_DeleteAcceptTask newMsg = new GS2U_DeleteAcceptTask();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DeleteAcceptTask;
        }

        /// <summary>
        /// Task ID and then result, the same order as GS2U_AddNewAcceptTask.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_taskID = MessageSerializer.Read_Int32( reader );
            m_result = MessageSerializer.Read_Int32( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 玩家从某个NPC处提交任务情况;
    public class SubmittedTaskInfo : SerializeAble
    {
        public UInt16 m_slot;
        public UInt64 m_value;
        /// <summary>
        /// Writes slot and then value; Deserialize reads them back in that same order and at the
        /// same widths.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16( writer, m_slot );
            MessageSerializer.Write_UInt64( writer, m_value );

            return (int)( writer.BaseStream.Position - beginPos );
        }

        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;
            m_slot = MessageSerializer.Read_UInt16( reader );
            m_value = MessageSerializer.Read_UInt64( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    // 已完成任务列表;
    public class GS2U_CompleteTaskList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CompleteTaskList;
        public List<SubmittedTaskInfo> m_list; // 完成任务列表;
        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_CompleteTaskList newMsg = new GS2U_CompleteTaskList();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CompleteTaskList;
        }

        /// <summary>
        /// The submitted-task list is the whole body; each entry is read as one SubmittedTaskInfo.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_list = MessageSerializer.ReadList_SubmittedTaskInfo( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }
}
