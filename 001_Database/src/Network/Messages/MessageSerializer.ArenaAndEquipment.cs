/*
 * Converts arena, ladder, activity, item and equipment message records to and from a binary stream
 * through static helpers, grouped by record type. A single-record reader builds a new instance and
 * lets the record's own Deserialize fill it. A single-record writer hands the record to its own
 * Serialize. The list helpers frame a sequence as a signed 16-bit count followed by the records
 * back to back. On reading, a count of zero or below gives null, and on writing, both null and
 * empty lists become count zero, so an empty list comes back as null. Nothing in the layout marks
 * where a record ends, so reads must follow exactly the order of the writes on the same stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	public partial class MessageSerializer
	{
	    /// <summary>
	    /// Writes a 16-bit count and then each member's serialized bytes in index order, with no
	    /// separators. For three members the stream holds the count 3 and then three records. A
	    /// reader takes the count back with BinaryReader.ReadInt16, so Write_Int16 must emit that
	    /// same two-byte form for the list to line up.
	    /// </summary>
	    public static void WriteList_ArenaTeamMemberInfo(BinaryWriter s, List<ArenaTeamMemberInfo> value)
	    {
	        // A null list is framed like an empty one, with only a zero count, so the receiving
	        // side cannot tell null from empty.
	        if (value != null)
	        {
	            // The count field is a signed 16-bit value, so a list written here is limited to
	            // 32767 entries. The explicit cast does not check the size.
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                // Elements go straight to their own Serialize rather than through a Write_
	                // helper. A null element raises NullReferenceException midway, after the count
	                // and the earlier records are already on the stream.
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Creates an ArenaRole with its parameterless constructor and lets the instance read its
	    /// own fields. How many bytes are consumed is decided entirely by ArenaRole.Deserialize.
	    /// </summary>
	    public static ArenaRole Read_ArenaRole(BinaryReader s)
	    {
	        ArenaRole value = new ArenaRole();
	        value.Deserialize(s);
	        return value;
	    }
	
	    /// <summary>
	    /// Reads the layout produced by WriteList_ArenaRole: a 16-bit count, then that many
	    /// records, each read in turn through Read_ArenaRole.
	    /// </summary>
	    public static List<ArenaRole> ReadList_ArenaRole(BinaryReader s)
	    {
	        Int16 count = s.ReadInt16();
	        // Zero and negative counts both return null and read nothing further, so callers must
	        // check for null before iterating.
	        if (count > 0)
	        {
	            // Capacity is preset from the count, which is at most 32767, so the list does not
	            // grow while records are added.
	            List<ArenaRole> value = new List<ArenaRole>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                // Records are added in stream order, so index i on the reading side matches
	                // index i on the writing side.
	                value.Add(Read_ArenaRole(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    /// <summary>
	    /// Writes one ArenaRole with no count or type tag, so the reader must know from context
	    /// that an ArenaRole comes next. Passing null throws NullReferenceException at the
	    /// Serialize call.
	    /// </summary>
	    public static void Write_ArenaRole(BinaryWriter s, ArenaRole value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_ArenaRole(BinaryWriter s, List<ArenaRole> value)
	    {
	        if (value != null)
	        {
	            // For two roles the stream gets the count 2 followed by two ArenaRole records.
	            // ReadList_ArenaRole reads back the 2 and then calls Read_ArenaRole twice.
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Each ArenaBattle is read from the current stream position. If its Deserialize consumes
	    /// more or fewer bytes than its Serialize wrote, every later field in the message is read
	    /// from the wrong offset.
	    /// </summary>
	    public static ArenaBattle Read_ArenaBattle(BinaryReader s)
	    {
	        ArenaBattle value = new ArenaBattle();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<ArenaBattle> ReadList_ArenaBattle(BinaryReader s)
	    {
	        // The count is read first, so the stream must sit exactly at the start of a list
	        // written by WriteList_ArenaBattle.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<ArenaBattle> value = new List<ArenaBattle>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_ArenaBattle(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_ArenaBattle(BinaryWriter s, ArenaBattle value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// This is the counterpart of ReadList_ArenaBattle: an empty list written here reads back
	    /// as null, and a list of n battles reads back as n battles in the same order.
	    /// </summary>
	    public static void WriteList_ArenaBattle(BinaryWriter s, List<ArenaBattle> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// If Deserialize throws partway, for example when the stream ends early, the exception
	    /// propagates and no partly filled record reaches the caller.
	    /// </summary>
	    public static CrosArenaBattleRank Read_CrosArenaBattleRank(BinaryReader s)
	    {
	        CrosArenaBattleRank value = new CrosArenaBattleRank();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<CrosArenaBattleRank> ReadList_CrosArenaBattleRank(BinaryReader s)
	    {
	        // A count of 1 reads one CrosArenaBattleRank and returns a one-element list. A count
	        // of 0 consumes only the two count bytes and returns null.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<CrosArenaBattleRank> value = new List<CrosArenaBattleRank>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_CrosArenaBattleRank(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    /// <summary>
	    /// A single record is written without a length prefix, unlike the list form. It can only be
	    /// read back by calling Read_CrosArenaBattleRank at the matching position.
	    /// </summary>
	    public static void Write_CrosArenaBattleRank(BinaryWriter s, CrosArenaBattleRank value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// The count and the records are written in one pass over the list. If the list changes
	    /// while this runs, the count already written may not match the records that follow.
	    /// </summary>
	    public static void WriteList_CrosArenaBattleRank(BinaryWriter s, List<CrosArenaBattleRank> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Every call returns a new instance, so records read in sequence never share state with
	    /// each other.
	    /// </summary>
	    public static CrosArenaBattleHighRank Read_CrosArenaBattleHighRank(BinaryReader s)
	    {
	        CrosArenaBattleHighRank value = new CrosArenaBattleHighRank();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<CrosArenaBattleHighRank> ReadList_CrosArenaBattleHighRank(BinaryReader s)
	    {
	        // A negative count also returns null and reads nothing more. Any records that follow
	        // it stay on the stream for whatever is read next.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<CrosArenaBattleHighRank> value = new List<CrosArenaBattleHighRank>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_CrosArenaBattleHighRank(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_CrosArenaBattleHighRank(BinaryWriter s, CrosArenaBattleHighRank value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// The list layout is the same as for every other list type here, so the bytes carry
	    /// nothing that identifies the element type. Reader and writer must agree on the type.
	    /// </summary>
	    public static void WriteList_CrosArenaBattleHighRank(BinaryWriter s, List<CrosArenaBattleHighRank> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Fills an AngelInvestmentData entirely through its own Deserialize. Any change to that
	    /// record's field order must be made in its Serialize as well.
	    /// </summary>
	    public static AngelInvestmentData Read_AngelInvestmentData(BinaryReader s)
	    {
	        AngelInvestmentData value = new AngelInvestmentData();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<AngelInvestmentData> ReadList_AngelInvestmentData(BinaryReader s)
	    {
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            // Preallocation uses the count as read. Building the list costs nothing extra
	            // beyond the records themselves.
	            List<AngelInvestmentData> value = new List<AngelInvestmentData>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_AngelInvestmentData(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    /// <summary>
	    /// Delegates fully to the record. This helper exists so that callers can write every type
	    /// through the same Write_ naming.
	    /// </summary>
	    public static void Write_AngelInvestmentData(BinaryWriter s, AngelInvestmentData value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_AngelInvestmentData(BinaryWriter s, List<AngelInvestmentData> value)
	    {
	        if (value != null)
	        {
	            // A list of 5 records is written as the count 5 and then records 0 to 4 in index
	            // order.
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Produces one SevenDayMissionData from the stream. The position after the call is just
	    /// past that record, where the next field begins.
	    /// </summary>
	    public static SevenDayMissionData Read_SevenDayMissionData(BinaryReader s)
	    {
	        SevenDayMissionData value = new SevenDayMissionData();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<SevenDayMissionData> ReadList_SevenDayMissionData(BinaryReader s)
	    {
	        // Read with BinaryReader.ReadInt16, so the count is two bytes in the reader's
	        // little-endian form.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<SevenDayMissionData> value = new List<SevenDayMissionData>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_SevenDayMissionData(s));
	            }
	            // The list returned here is new and owned by the caller. No reference to it is
	            // kept by the serializer.
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_SevenDayMissionData(BinaryWriter s, SevenDayMissionData value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// Null and empty lists give identical bytes: just the two-byte count 0.
	    /// </summary>
	    public static void WriteList_SevenDayMissionData(BinaryWriter s, List<SevenDayMissionData> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Same pattern as the other single-record readers. Nothing here checks that the stream
	    /// still has enough bytes, and that check is left to Deserialize.
	    /// </summary>
	    public static ActivityAnswerRankData Read_ActivityAnswerRankData(BinaryReader s)
	    {
	        ActivityAnswerRankData value = new ActivityAnswerRankData();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<ActivityAnswerRankData> ReadList_ActivityAnswerRankData(BinaryReader s)
	    {
	        // For a count of 4, this reads four ActivityAnswerRankData records one after another
	        // and returns them in that order.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<ActivityAnswerRankData> value = new List<ActivityAnswerRankData>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_ActivityAnswerRankData(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_ActivityAnswerRankData(BinaryWriter s, ActivityAnswerRankData value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// Because only the count precedes the records, a receiver cannot skip this list without
	    /// deserializing every element.
	    /// </summary>
	    public static void WriteList_ActivityAnswerRankData(BinaryWriter s, List<ActivityAnswerRankData> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one ActivityState through its own Deserialize, using the same rules as the other
	    /// record readers in this class.
	    /// </summary>
	    public static ActivityState Read_ActivityState(BinaryReader s)
	    {
	        ActivityState value = new ActivityState();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<ActivityState> ReadList_ActivityState(BinaryReader s)
	    {
	        // A list written empty arrives here as count 0 and leaves as null. Code that needs an
	        // empty list must substitute one.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<ActivityState> value = new List<ActivityState>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_ActivityState(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_ActivityState(BinaryWriter s, ActivityState value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_ActivityState(BinaryWriter s, List<ActivityState> value)
	    {
	        if (value != null)
	        {
	            // The count is taken from value.Count before the loop, and the loop uses the same
	            // Count. For an unchanged list, the count and the number of records written are
	            // equal.
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// The type name is used exactly as declared. Reading it builds a new instance through the
	    /// parameterless constructor.
	    /// </summary>
	    public static collectionWords_State Read_collectionWords_State(BinaryReader s)
	    {
	        collectionWords_State value = new collectionWords_State();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<collectionWords_State> ReadList_collectionWords_State(BinaryReader s)
	    {
	        // The list has a 32767-entry ceiling because the count is an Int16, whatever the
	        // element type.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<collectionWords_State> value = new List<collectionWords_State>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_collectionWords_State(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    /// <summary>
	    /// Writing one record leaves the stream just past that record's own bytes, ready for the
	    /// next field.
	    /// </summary>
	    public static void Write_collectionWords_State(BinaryWriter s, collectionWords_State value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_collectionWords_State(BinaryWriter s, List<collectionWords_State> value)
	    {
	        if (value != null)
	        {
	            // For three word states the output is the count 3 and then three Serialize outputs
	            // in index order.
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Builds one itemIdAndCount using the same create-then-Deserialize pattern as the other
	    /// record readers.
	    /// </summary>
	    public static itemIdAndCount Read_itemIdAndCount(BinaryReader s)
	    {
	        itemIdAndCount value = new itemIdAndCount();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<itemIdAndCount> ReadList_itemIdAndCount(BinaryReader s)
	    {
	        // A count of 0 returns null, so an inventory message with no items yields a null list
	        // rather than an empty one.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<itemIdAndCount> value = new List<itemIdAndCount>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_itemIdAndCount(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_itemIdAndCount(BinaryWriter s, itemIdAndCount value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// Item lists follow the same framing as the other lists here. Their element order on the
	    /// stream is the list's index order.
	    /// </summary>
	    public static void WriteList_itemIdAndCount(BinaryWriter s, List<itemIdAndCount> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Each reward configuration read is independent of the one before it. State is carried
	    /// only by the stream position.
	    /// </summary>
	    public static collectionWords_RewardCfg Read_collectionWords_RewardCfg(BinaryReader s)
	    {
	        collectionWords_RewardCfg value = new collectionWords_RewardCfg();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<collectionWords_RewardCfg> ReadList_collectionWords_RewardCfg(BinaryReader s)
	    {
	        // The count is checked before any allocation, so a zero or negative count allocates
	        // nothing.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<collectionWords_RewardCfg> value = new List<collectionWords_RewardCfg>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_collectionWords_RewardCfg(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_collectionWords_RewardCfg(BinaryWriter s, collectionWords_RewardCfg value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// An element that is null raises NullReferenceException at its Serialize call, after the
	    /// earlier elements are already written.
	    /// </summary>
	    public static void WriteList_collectionWords_RewardCfg(BinaryWriter s, List<collectionWords_RewardCfg> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one Picture_notice. The record's own Deserialize fixes how much of the stream it
	    /// consumes.
	    /// </summary>
	    public static Picture_notice Read_Picture_notice(BinaryReader s)
	    {
	        Picture_notice value = new Picture_notice();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<Picture_notice> ReadList_Picture_notice(BinaryReader s)
	    {
	        // For a count of 2, this returns a list holding two Picture_notice records read in
	        // order.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<Picture_notice> value = new List<Picture_notice>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_Picture_notice(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_Picture_notice(BinaryWriter s, Picture_notice value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_Picture_notice(BinaryWriter s, List<Picture_notice> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one LadderTargetInfo from the current position, with the same ordering requirement
	    /// as the other single-record readers.
	    /// </summary>
	    public static LadderTargetInfo Read_LadderTargetInfo(BinaryReader s)
	    {
	        LadderTargetInfo value = new LadderTargetInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<LadderTargetInfo> ReadList_LadderTargetInfo(BinaryReader s)
	    {
	        // Zero or negative counts return null, so an empty target list read here comes back as
	        // null.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<LadderTargetInfo> value = new List<LadderTargetInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_LadderTargetInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_LadderTargetInfo(BinaryWriter s, LadderTargetInfo value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// Writes the count, then each target through its Serialize in index order, with no framing
	    /// between records.
	    /// </summary>
	    public static void WriteList_LadderTargetInfo(BinaryWriter s, List<LadderTargetInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Returns a new SelfBattleInfo filled by its own Deserialize.
	    /// </summary>
	    public static SelfBattleInfo Read_SelfBattleInfo(BinaryReader s)
	    {
	        SelfBattleInfo value = new SelfBattleInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<SelfBattleInfo> ReadList_SelfBattleInfo(BinaryReader s)
	    {
	        // For a count of 1, this returns a one-element list. Anything at or below 0 returns
	        // null.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<SelfBattleInfo> value = new List<SelfBattleInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_SelfBattleInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_SelfBattleInfo(BinaryWriter s, SelfBattleInfo value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_SelfBattleInfo(BinaryWriter s, List<SelfBattleInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one KingRole in place. Its bytes must begin exactly where the previous field
	    /// ended.
	    /// </summary>
	    public static KingRole Read_KingRole(BinaryReader s)
	    {
	        KingRole value = new KingRole();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<KingRole> ReadList_KingRole(BinaryReader s)
	    {
	        // The two count bytes are always consumed, even when the method returns null.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<KingRole> value = new List<KingRole>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_KingRole(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_KingRole(BinaryWriter s, KingRole value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// Null and empty KingRole lists both write only the count 0.
	    /// </summary>
	    public static void WriteList_KingRole(BinaryWriter s, List<KingRole> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Builds a LadderLS with its parameterless constructor and fills it through Deserialize.
	    /// </summary>
	    public static LadderLS Read_LadderLS(BinaryReader s)
	    {
	        LadderLS value = new LadderLS();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<LadderLS> ReadList_LadderLS(BinaryReader s)
	    {
	        // Records are read in sequence with no length per record, so each Read_LadderLS must
	        // consume exactly what was written.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<LadderLS> value = new List<LadderLS>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_LadderLS(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_LadderLS(BinaryWriter s, LadderLS value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_LadderLS(BinaryWriter s, List<LadderLS> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one LadderMatchInfo. An exception in Deserialize propagates to the caller
	    /// unchanged.
	    /// </summary>
	    public static LadderMatchInfo Read_LadderMatchInfo(BinaryReader s)
	    {
	        LadderMatchInfo value = new LadderMatchInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<LadderMatchInfo> ReadList_LadderMatchInfo(BinaryReader s)
	    {
	        // A count of 3 produces a three-element list in stream order, and a count of 0
	        // produces null.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<LadderMatchInfo> value = new List<LadderMatchInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_LadderMatchInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_LadderMatchInfo(BinaryWriter s, LadderMatchInfo value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_LadderMatchInfo(BinaryWriter s, List<LadderMatchInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one NormalItemInfo through the record's own Deserialize.
	    /// </summary>
	    public static NormalItemInfo Read_NormalItemInfo(BinaryReader s)
	    {
	        NormalItemInfo value = new NormalItemInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<NormalItemInfo> ReadList_NormalItemInfo(BinaryReader s)
	    {
	        // Capacity is taken from the count read from the stream, so the size is bounded by the
	        // Int16 range.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<NormalItemInfo> value = new List<NormalItemInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_NormalItemInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_NormalItemInfo(BinaryWriter s, NormalItemInfo value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_NormalItemInfo(BinaryWriter s, List<NormalItemInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Creates an EquipPropInfo and lets it read its own fields.
	    /// </summary>
	    public static EquipPropInfo Read_EquipPropInfo(BinaryReader s)
	    {
	        EquipPropInfo value = new EquipPropInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<EquipPropInfo> ReadList_EquipPropInfo(BinaryReader s)
	    {
	        // An equipment property list with no entries arrives as null.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<EquipPropInfo> value = new List<EquipPropInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_EquipPropInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_EquipPropInfo(BinaryWriter s, EquipPropInfo value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// Properties are written in index order, so their order on the stream matches their order
	    /// in the list.
	    /// </summary>
	    public static void WriteList_EquipPropInfo(BinaryWriter s, List<EquipPropInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one EquipItemInfo. A record's nested data, if any, is consumed inside its own
	    /// Deserialize, not by this helper.
	    /// </summary>
	    public static EquipItemInfo Read_EquipItemInfo(BinaryReader s)
	    {
	        EquipItemInfo value = new EquipItemInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<EquipItemInfo> ReadList_EquipItemInfo(BinaryReader s)
	    {
	        // The count comes first, and then exactly that many EquipItemInfo records are read.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<EquipItemInfo> value = new List<EquipItemInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_EquipItemInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_EquipItemInfo(BinaryWriter s, EquipItemInfo value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_EquipItemInfo(BinaryWriter s, List<EquipItemInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one RecycleItem with the same construct-then-Deserialize pattern.
	    /// </summary>
	    public static RecycleItem Read_RecycleItem(BinaryReader s)
	    {
	        RecycleItem value = new RecycleItem();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<RecycleItem> ReadList_RecycleItem(BinaryReader s)
	    {
	        // For a count of 6, this returns six RecycleItem records. A count of 0 or below
	        // returns null.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<RecycleItem> value = new List<RecycleItem>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_RecycleItem(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_RecycleItem(BinaryWriter s, RecycleItem value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_RecycleItem(BinaryWriter s, List<RecycleItem> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one RecycleEquip through its own Deserialize.
	    /// </summary>
	    public static RecycleEquip Read_RecycleEquip(BinaryReader s)
	    {
	        RecycleEquip value = new RecycleEquip();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<RecycleEquip> ReadList_RecycleEquip(BinaryReader s)
	    {
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<RecycleEquip> value = new List<RecycleEquip>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_RecycleEquip(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_RecycleEquip(BinaryWriter s, RecycleEquip value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_RecycleEquip(BinaryWriter s, List<RecycleEquip> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one BagSlot from the current position.
	    /// </summary>
	    public static BagSlot Read_BagSlot(BinaryReader s)
	    {
	        BagSlot value = new BagSlot();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<BagSlot> ReadList_BagSlot(BinaryReader s)
	    {
	        // Bag slot lists come back in stream order, so slot positions are kept only through
	        // list index.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<BagSlot> value = new List<BagSlot>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_BagSlot(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_BagSlot(BinaryWriter s, BagSlot value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// An empty bag list writes only the count 0 and is read back as null.
	    /// </summary>
	    public static void WriteList_BagSlot(BinaryWriter s, List<BagSlot> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one EquipEnhancedProp through its own Deserialize.
	    /// </summary>
	    public static EquipEnhancedProp Read_EquipEnhancedProp(BinaryReader s)
	    {
	        EquipEnhancedProp value = new EquipEnhancedProp();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<EquipEnhancedProp> ReadList_EquipEnhancedProp(BinaryReader s)
	    {
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<EquipEnhancedProp> value = new List<EquipEnhancedProp>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_EquipEnhancedProp(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_EquipEnhancedProp(BinaryWriter s, EquipEnhancedProp value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_EquipEnhancedProp(BinaryWriter s, List<EquipEnhancedProp> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one RecastPropInfo. Byte consumption is set entirely by the record type.
	    /// </summary>
	    public static RecastPropInfo Read_RecastPropInfo(BinaryReader s)
	    {
	        RecastPropInfo value = new RecastPropInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<RecastPropInfo> ReadList_RecastPropInfo(BinaryReader s)
	    {
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<RecastPropInfo> value = new List<RecastPropInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_RecastPropInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_RecastPropInfo(BinaryWriter s, RecastPropInfo value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_RecastPropInfo(BinaryWriter s, List<RecastPropInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one RecastPosInfo using the same create-then-Deserialize pattern as the other
	    /// single-record readers.
	    /// </summary>
	    public static RecastPosInfo Read_RecastPosInfo(BinaryReader s)
	    {
	        RecastPosInfo value = new RecastPosInfo();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<RecastPosInfo> ReadList_RecastPosInfo(BinaryReader s)
	    {
	        // Zero or negative counts return null after consuming only the two count bytes.
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<RecastPosInfo> value = new List<RecastPosInfo>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_RecastPosInfo(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_RecastPosInfo(BinaryWriter s, RecastPosInfo value)
	    {
	        value.Serialize(s);
	    }
	    public static void WriteList_RecastPosInfo(BinaryWriter s, List<RecastPosInfo> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one EquipRefineLevel through its own Deserialize.
	    /// </summary>
	    public static EquipRefineLevel Read_EquipRefineLevel(BinaryReader s)
	    {
	        EquipRefineLevel value = new EquipRefineLevel();
	        value.Deserialize(s);
	        return value;
	    }
	
	    public static List<EquipRefineLevel> ReadList_EquipRefineLevel(BinaryReader s)
	    {
	        Int16 count = s.ReadInt16();
	        if (count > 0)
	        {
	            List<EquipRefineLevel> value = new List<EquipRefineLevel>(count);
	            for (int i = 0; i < count; ++i)
	            {
	                value.Add(Read_EquipRefineLevel(s));
	            }
	            return value;
	        }
	        else
	        {
	            return null;
	        }
	    }
	
	    public static void Write_EquipRefineLevel(BinaryWriter s, EquipRefineLevel value)
	    {
	        value.Serialize(s);
	    }
	    /// <summary>
	    /// Refine levels are written as a 16-bit count followed by each level's Serialize output in
	    /// index order.
	    /// </summary>
	    public static void WriteList_EquipRefineLevel(BinaryWriter s, List<EquipRefineLevel> value)
	    {
	        if (value != null)
	        {
	            Write_Int16(s, (Int16)value.Count);
	            for (int i = 0; i < value.Count; ++i)
	            {
	                value[i].Serialize(s);
	            }
	        }
	        else
	        {
	            Write_Int16(s, (Int16)0);
	        }
	    }
	    /// <summary>
	    /// Reads one EquipStarLevel by creating a new instance and letting it fill itself from the
	    /// stream.
	    /// </summary>
	    public static EquipStarLevel Read_EquipStarLevel(BinaryReader s)
	    {
	        EquipStarLevel value = new EquipStarLevel();
	        value.Deserialize(s);
	        return value;
	    }
	}
}
