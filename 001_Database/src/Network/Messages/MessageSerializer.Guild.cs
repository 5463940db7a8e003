/*
 * Converts guild, expedition, ride, supplication, home and visit records to and from binary
 * streams as static helpers on the MessageSerializer partial class. Most record types get four
 * helpers: a reader that builds a new instance and lets its Deserialize fill it, a list reader
 * that takes a 16-bit count and then that many records, a writer that hands off to the record's
 * Serialize, and a list writer that emits the count and then each record. Records carry no tags,
 * so the reader must call the matching helpers in the writer's order. A null list and an empty
 * list both read back as null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Network.Messages;

namespace Network.Messages
{
	
	public partial class MessageSerializer
	{	
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildWarInfoIntegral> ReadList_GuildWarInfoIntegral(BinaryReader s)
		{
			// BinaryReader.ReadInt16 takes two bytes in little-endian order and throws
			// EndOfStreamException when fewer remain, so a truncated message fails here before any
			// record is built.
			short count = s.ReadInt16();
			// A count of zero or below stops the read at once with null, consuming only the two
			// count bytes. The list writer emits 0 for both a null and an empty list, so callers
			// receive null in either case and must check for it before iterating.
			if(count <= 0) return null;
			// The list is sized to count up front, and the loop then appends records in stream
			// order, so index 0 is the first record after the count.
			var list = new List<GuildWarInfoIntegral>(count);
			for(int i=0; i<count; i++)
			{
				// Read_GuildWarInfoIntegral must consume exactly the bytes its Serialize produced.
				// The next record starts wherever it leaves the reader, so a mismatch shifts every
				// later record and field.
				list.Add(Read_GuildWarInfoIntegral(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildWarInfoIntegral(BinaryWriter s,GuildWarInfoIntegral value)
		{
			// Only the record's own Serialize output is written, with no length or type prefix. A
			// null value throws NullReferenceException before any byte is written.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildWarInfoIntegral(BinaryWriter s,List<GuildWarInfoIntegral> value)
		{
			// A null list is written as a bare count of 0 with no records, which the matching list
			// reader turns back into null.
			if(value != null)
			{
				// For a round trip the count must stay within 0 to 32767, because the cast keeps
				// only 16 bits. For example, 40000 becomes -25536, which the list reader treats as
				// no list.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					// Elements go straight through the instance Serialize rather than
					// Write_GuildWarInfoIntegral, which produces the same bytes. A null element
					// throws here after the count and any earlier elements are already in the
					// stream.
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildWarInfo Read_GuildWarInfo(BinaryReader s)
		{
			// A new GuildWarInfo is created on every call through its parameterless constructor,
			// so returned objects are never shared between reads.
			GuildWarInfo nMessage = new GuildWarInfo();
			// Deserialize fills the new record from the current reader position, and whatever it
			// reads advances the shared reader for the next value.
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildWarInfo> ReadList_GuildWarInfo(BinaryReader s)
		{
			// Example: the bytes 02 00 at the reader position give count 2, so two GuildWarInfo
			// records are read next. The bytes FF FF give -1 and return null without reading any
			// record.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildWarInfo>(count);
			for(int i=0; i<count; i++)
			{
				// Elements are parsed by Read_GuildWarInfo, so a list entry is built exactly like
				// a standalone record, with a fresh instance per element.
				list.Add(Read_GuildWarInfo(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildWarInfo(BinaryWriter s,GuildWarInfo value)
		{
			// No identifying byte is written, so the reading side must already know that a
			// GuildWarInfo comes next at this point in the message.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildWarInfo(BinaryWriter s,List<GuildWarInfo> value)
		{
			if(value != null)
			{
				// A list of three GuildWarInfo records becomes the count 3 followed by three
				// serialized records. These are the same bytes as three Write_GuildWarInfo calls
				// made after the count.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildWarReward_item Read_GuildWarReward_item(BinaryReader s)
		{
			// The returned GuildWarReward_item is a new object owned by the caller. These helpers
			// keep no reference to it and hold no state of their own between calls.
			GuildWarReward_item nMessage = new GuildWarReward_item();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildWarReward_item> ReadList_GuildWarReward_item(BinaryReader s)
		{
			short count = s.ReadInt16();
			// For GuildWarReward_item lists, the caller cannot tell an empty list from an absent
			// one after reading, because both arrive as count 0 and come back as null.
			if(count <= 0) return null;
			var list = new List<GuildWarReward_item>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildWarReward_item(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildWarReward_item(BinaryWriter s,GuildWarReward_item value)
		{
			// A single record is written with no count, so it must be read back with
			// Read_GuildWarReward_item. The list reader would take the record's first two bytes as
			// a count.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildWarReward_item(BinaryWriter s,List<GuildWarReward_item> value)
		{
			// An empty non-null list also takes this branch and writes count 0 with no records,
			// the same two bytes as the null branch.
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildWarReward_coin Read_GuildWarReward_coin(BinaryReader s)
		{
			// Deserialize is called on the new GuildWarReward_coin before it is returned, so the
			// caller never gets an unfilled instance from this path.
			GuildWarReward_coin nMessage = new GuildWarReward_coin();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildWarReward_coin> ReadList_GuildWarReward_coin(BinaryReader s)
		{
			// If the stream ends before the count, ReadInt16 throws and no list is produced.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildWarReward_coin>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildWarReward_coin(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildWarReward_coin(BinaryWriter s,GuildWarReward_coin value)
		{
			// The writer adds nothing around the coin record, so its size on the wire is exactly
			// what its Serialize writes.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildWarReward_coin(BinaryWriter s,List<GuildWarReward_coin> value)
		{
			if(value != null)
			{
				// The count is written before any element, so the reader can size its list before
				// reading the elements.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildSkill Read_GuildSkill(BinaryReader s)
		{
			GuildSkill nMessage = new GuildSkill();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildSkill> ReadList_GuildSkill(BinaryReader s)
		{
			// After this method the reader sits two bytes past the start for a null result, or
			// past the last GuildSkill record otherwise.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildSkill>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildSkill(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildSkill(BinaryWriter s,GuildSkill value)
		{
			// A null GuildSkill throws NullReferenceException on the Serialize call. Callers who
			// need to send an absent skill must use the list form, where null is encoded as count
			// 0.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildSkill(BinaryWriter s,List<GuildSkill> value)
		{
			// Null and non-null lists both start with exactly two count bytes, so the layout has
			// the same shape whichever branch runs.
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildBuff Read_GuildBuff(BinaryReader s)
		{
			// Read_GuildBuff and Write_GuildBuff form a pair. Whatever fields Serialize writes,
			// Deserialize must read in the same order and widths for the stream to stay aligned.
			GuildBuff nMessage = new GuildBuff();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildBuff> ReadList_GuildBuff(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			// Capacity equals the count read, which is at most 32767 because count is a short that
			// passed the positive check.
			var list = new List<GuildBuff>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildBuff(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildBuff(BinaryWriter s,GuildBuff value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildBuff(BinaryWriter s,List<GuildBuff> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					// If Serialize throws for one buff, the count and the earlier buffs stay in
					// the writer, so the stream holds a partial list.
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildBuffRole Read_GuildBuffRole(BinaryReader s)
		{
			GuildBuffRole nMessage = new GuildBuffRole();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildBuffRole> ReadList_GuildBuffRole(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildBuffRole>(count);
			for(int i=0; i<count; i++)
			{
				// Records are appended in stream order, so the list order matches the order in
				// which WriteList_GuildBuffRole walked its input.
				list.Add(Read_GuildBuffRole(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildBuffRole(BinaryWriter s,GuildBuffRole value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildBuffRole(BinaryWriter s,List<GuildBuffRole> value)
		{
			if(value != null)
			{
				// Example: for ten roles, the count 10 goes first and the loop then serializes
				// indexes 0 through 9 in that order.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildTask Read_GuildTask(BinaryReader s)
		{
			// Each call allocates exactly one GuildTask, so reading a list of n tasks allocates n
			// of them plus the list itself.
			GuildTask nMessage = new GuildTask();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildTask> ReadList_GuildTask(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildTask>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildTask(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildTask(BinaryWriter s,GuildTask value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildTask(BinaryWriter s,List<GuildTask> value)
		{
			// Callers may pass null for no tasks. The list reader will then return null, not an
			// empty list.
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static ExpeditionMapInfo Read_ExpeditionMapInfo(BinaryReader s)
		{
			// The result reflects only the bytes consumed by Deserialize. This method does not
			// rewind the reader on failure, so a caller that retries must reposition the stream
			// itself.
			ExpeditionMapInfo nMessage = new ExpeditionMapInfo();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<ExpeditionMapInfo> ReadList_ExpeditionMapInfo(BinaryReader s)
		{
			// A negative count, such as -5 from corrupted bytes, is treated like zero: null comes
			// back and no map records are read.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<ExpeditionMapInfo>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_ExpeditionMapInfo(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_ExpeditionMapInfo(BinaryWriter s,ExpeditionMapInfo value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_ExpeditionMapInfo(BinaryWriter s,List<ExpeditionMapInfo> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static ExpeditionGlobalMapInfo Read_ExpeditionGlobalMapInfo(BinaryReader s)
		{
			// ReadList_ExpeditionGlobalMapInfo uses this method for each element, so single reads
			// and list reads share one parsing path.
			ExpeditionGlobalMapInfo nMessage = new ExpeditionGlobalMapInfo();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<ExpeditionGlobalMapInfo> ReadList_ExpeditionGlobalMapInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<ExpeditionGlobalMapInfo>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_ExpeditionGlobalMapInfo(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_ExpeditionGlobalMapInfo(BinaryWriter s,ExpeditionGlobalMapInfo value)
		{
			// Nothing is written before the record, so two consecutive global map records are
			// simply their Serialize outputs placed end to end.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_ExpeditionGlobalMapInfo(BinaryWriter s,List<ExpeditionGlobalMapInfo> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static ExpeditionGuildBattleInfo Read_ExpeditionGuildBattleInfo(BinaryReader s)
		{
			ExpeditionGuildBattleInfo nMessage = new ExpeditionGuildBattleInfo();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<ExpeditionGuildBattleInfo> ReadList_ExpeditionGuildBattleInfo(BinaryReader s)
		{
			// Returns null for a zero or negative count, and otherwise reads exactly count battle
			// records.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			// List capacity is set to the count, so the list never has to grow while the battle
			// records are appended.
			var list = new List<ExpeditionGuildBattleInfo>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_ExpeditionGuildBattleInfo(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_ExpeditionGuildBattleInfo(BinaryWriter s,ExpeditionGuildBattleInfo value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_ExpeditionGuildBattleInfo(BinaryWriter s,List<ExpeditionGuildBattleInfo> value)
		{
			if(value != null)
			{
				// Count and records are written in one pass, and a reader of this output expects
				// the count bytes immediately before the first battle record.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static ExpeditionPointInfo Read_ExpeditionPointInfo(BinaryReader s)
		{
			// This path and the list reader both construct point records through the parameterless
			// constructor before Deserialize fills them.
			ExpeditionPointInfo nMessage = new ExpeditionPointInfo();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<ExpeditionPointInfo> ReadList_ExpeditionPointInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<ExpeditionPointInfo>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_ExpeditionPointInfo(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_ExpeditionPointInfo(BinaryWriter s,ExpeditionPointInfo value)
		{
			// This is equivalent to the per-element step inside WriteList_ExpeditionPointInfo,
			// which calls Serialize directly.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_ExpeditionPointInfo(BinaryWriter s,List<ExpeditionPointInfo> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static ExpeditionFinalInfo Read_ExpeditionFinalInfo(BinaryReader s)
		{
			ExpeditionFinalInfo nMessage = new ExpeditionFinalInfo();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<ExpeditionFinalInfo> ReadList_ExpeditionFinalInfo(BinaryReader s)
		{
			// Two bytes are consumed here even when the result is null, so the reader ends past
			// the count whenever this call does not throw.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<ExpeditionFinalInfo>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_ExpeditionFinalInfo(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_ExpeditionFinalInfo(BinaryWriter s,ExpeditionFinalInfo value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_ExpeditionFinalInfo(BinaryWriter s,List<ExpeditionFinalInfo> value)
		{
			if(value != null)
			{
				// For a round trip, the final info list must hold at most 32767 entries, the
				// largest value the short count can carry.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static Ride Read_Ride(BinaryReader s)
		{
			// Each Ride comes back as a separate new instance, so changing one returned ride never
			// affects another read.
			Ride nMessage = new Ride();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<Ride> ReadList_Ride(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<Ride>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_Ride(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_Ride(BinaryWriter s,Ride value)
		{
			// A null Ride throws on Serialize, and nothing reaches the writer for that call.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_Ride(BinaryWriter s,List<Ride> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static RideRole Read_RideRole(BinaryReader s)
		{
			RideRole nMessage = new RideRole();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<RideRole> ReadList_RideRole(BinaryReader s)
		{
			// Reads count role records in sequence after the count.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<RideRole>(count);
			for(int i=0; i<count; i++)
			{
				// Each role record is handed to Read_RideRole in turn, and the reader moves past
				// one record before the next begins.
				list.Add(Read_RideRole(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_RideRole(BinaryWriter s,RideRole value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_RideRole(BinaryWriter s,List<RideRole> value)
		{
			if(value != null)
			{
				// Ride roles are written in index order, and the list reader rebuilds them in the
				// same order.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static Supplication Read_Supplication(BinaryReader s)
		{
			// Read_Supplication expects the reader to sit at the first byte of a Supplication
			// record. It does not look for or skip a count.
			Supplication nMessage = new Supplication();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<Supplication> ReadList_Supplication(BinaryReader s)
		{
			// After a null return only the count bytes have been read, so whatever follows in the
			// message is read next.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<Supplication>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_Supplication(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_Supplication(BinaryWriter s,Supplication value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_Supplication(BinaryWriter s,List<Supplication> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static SuppHistory Read_SuppHistory(BinaryReader s)
		{
			SuppHistory nMessage = new SuppHistory();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<SuppHistory> ReadList_SuppHistory(BinaryReader s)
		{
			// SuppHistory lists use the same layout as the other lists here: a short count, then
			// the records back to back with nothing between them.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<SuppHistory>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_SuppHistory(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_SuppHistory(BinaryWriter s,SuppHistory value)
		{
			// The SuppHistory record is written without framing, so only its Serialize output
			// determines where the next value begins.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_SuppHistory(BinaryWriter s,List<SuppHistory> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static SuppHistory2 Read_SuppHistory2(BinaryReader s)
		{
			// Returns the new SuppHistory2 after Deserialize has advanced the reader past it.
			SuppHistory2 nMessage = new SuppHistory2();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<SuppHistory2> ReadList_SuppHistory2(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<SuppHistory2>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_SuppHistory2(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_SuppHistory2(BinaryWriter s,SuppHistory2 value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_SuppHistory2(BinaryWriter s,List<SuppHistory2> value)
		{
			// Null and empty SuppHistory2 lists produce the same two-byte zero count.
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static NameTable2 Read_NameTable2(BinaryReader s)
		{
			NameTable2 nMessage = new NameTable2();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<NameTable2> ReadList_NameTable2(BinaryReader s)
		{
			// For NameTable2 lists, a count of 1 reads a single record and still returns a list,
			// not the bare record.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<NameTable2>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_NameTable2(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_NameTable2(BinaryWriter s,NameTable2 value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_NameTable2(BinaryWriter s,List<NameTable2> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildHurtList Read_GuildHurtList(BinaryReader s)
		{
			// Reads one GuildHurtList record. The outer count belongs only to
			// ReadList_GuildHurtList.
			GuildHurtList nMessage = new GuildHurtList();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildHurtList> ReadList_GuildHurtList(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildHurtList>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildHurtList(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildHurtList(BinaryWriter s,GuildHurtList value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildHurtList(BinaryWriter s,List<GuildHurtList> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					// Records are serialized in index order from 0 to Count-1, matching the order
					// in which the list reader appends them.
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildFastrecord Read_GuildFastrecord(BinaryReader s)
		{
			GuildFastrecord nMessage = new GuildFastrecord();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildFastrecord> ReadList_GuildFastrecord(BinaryReader s)
		{
			// A stream holding the count 0 followed by more data returns null here and leaves that
			// data for the next read.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildFastrecord>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildFastrecord(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildFastrecord(BinaryWriter s,GuildFastrecord value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildFastrecord(BinaryWriter s,List<GuildFastrecord> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildLoopTask_Get Read_GuildLoopTask_Get(BinaryReader s)
		{
			// Creates and fills one GuildLoopTask_Get. ReadList_GuildLoopTask_Get calls this once
			// per counted record.
			GuildLoopTask_Get nMessage = new GuildLoopTask_Get();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildLoopTask_Get> ReadList_GuildLoopTask_Get(BinaryReader s)
		{
			// Reads count loop task records, or returns null when the count is not positive.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildLoopTask_Get>(count);
			for(int i=0; i<count; i++)
			{
				// Read order follows the stream exactly, so the task at index i is the i-th record
				// after the count.
				list.Add(Read_GuildLoopTask_Get(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildLoopTask_Get(BinaryWriter s,GuildLoopTask_Get value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildLoopTask_Get(BinaryWriter s,List<GuildLoopTask_Get> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildLoopTaskGiveHistory Read_GuildLoopTaskGiveHistory(BinaryReader s)
		{
			GuildLoopTaskGiveHistory nMessage = new GuildLoopTaskGiveHistory();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildLoopTaskGiveHistory> ReadList_GuildLoopTaskGiveHistory(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildLoopTaskGiveHistory>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildLoopTaskGiveHistory(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildLoopTaskGiveHistory(BinaryWriter s,GuildLoopTaskGiveHistory value)
		{
			// As with the other single writers, the caller must not pass null, because Serialize
			// is invoked on the value directly.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildLoopTaskGiveHistory(BinaryWriter s,List<GuildLoopTaskGiveHistory> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static GuildLoopTaskGiveHistory2 Read_GuildLoopTaskGiveHistory2(BinaryReader s)
		{
			GuildLoopTaskGiveHistory2 nMessage = new GuildLoopTaskGiveHistory2();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<GuildLoopTaskGiveHistory2> ReadList_GuildLoopTaskGiveHistory2(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<GuildLoopTaskGiveHistory2>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_GuildLoopTaskGiveHistory2(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_GuildLoopTaskGiveHistory2(BinaryWriter s,GuildLoopTaskGiveHistory2 value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_GuildLoopTaskGiveHistory2(BinaryWriter s,List<GuildLoopTaskGiveHistory2> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static HomeArea Read_HomeArea(BinaryReader s)
		{
			// The caller continues reading the rest of the message from wherever Deserialize
			// leaves the reader.
			HomeArea nMessage = new HomeArea();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<HomeArea> ReadList_HomeArea(BinaryReader s)
		{
			// Example: a count of 4 reads four HomeArea records and returns a four-element list,
			// while a count of 0 returns null after two bytes.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<HomeArea>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_HomeArea(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_HomeArea(BinaryWriter s,HomeArea value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_HomeArea(BinaryWriter s,List<HomeArea> value)
		{
			if(value != null)
			{
				// Home areas are written in list order after the count, with no per-record length,
				// so each record's size comes only from its Serialize output.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static UpgradeHomeData Read_UpgradeHomeData(BinaryReader s)
		{
			UpgradeHomeData nMessage = new UpgradeHomeData();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<UpgradeHomeData> ReadList_UpgradeHomeData(BinaryReader s)
		{
			// Returns null for zero or a negative count, and otherwise reads count records.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<UpgradeHomeData>(count);
			for(int i=0; i<count; i++)
			{
				// Each element comes from Read_UpgradeHomeData, so the list holds distinct new
				// objects and never repeated references.
				list.Add(Read_UpgradeHomeData(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_UpgradeHomeData(BinaryWriter s,UpgradeHomeData value)
		{
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_UpgradeHomeData(BinaryWriter s,List<UpgradeHomeData> value)
		{
			if(value != null)
			{
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static HomeVisit Read_HomeVisit(BinaryReader s)
		{
			// Builds one HomeVisit per call; this helper does no caching or reuse of earlier
			// results.
			HomeVisit nMessage = new HomeVisit();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<HomeVisit> ReadList_HomeVisit(BinaryReader s)
		{
			short count = s.ReadInt16();
			if(count <= 0) return null;
			var list = new List<HomeVisit>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_HomeVisit(s));
			}
			return list;
		}
		//---------------------Serializer-------------------------
		public static void Write_HomeVisit(BinaryWriter s,HomeVisit value)
		{
			// Write_HomeVisit emits only the record, so a single visit must be read back with
			// Read_HomeVisit rather than ReadList_HomeVisit.
			value.Serialize(s);
			
		}
		//---------------------List<T> Serializer-------------------------
		public static void WriteList_HomeVisit(BinaryWriter s,List<HomeVisit> value)
		{
			if(value != null)
			{
				// Visits are written in index order, so the list reader restores them in the same
				// sequence.
				Write_Int16(s, (short)value.Count);
				for(int i=0; i<value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
			else
				Write_Int16(s, (short)0);
		}
		//---------------------Deserializer-------------------------
		public static VisitRecord Read_VisitRecord(BinaryReader s)
		{
			// Expects the reader to be positioned at the first byte of a VisitRecord, since no
			// count or tag comes before a single record.
			VisitRecord nMessage = new VisitRecord();
			nMessage.Deserialize(s);
			return nMessage;
		}
		//---------------------List<T> Deserializer-------------------------
		public static List<VisitRecord> ReadList_VisitRecord(BinaryReader s)
		{
			// Null is returned for a non-positive count. Otherwise exactly count visit records are
			// read.
			short count = s.ReadInt16();
			if(count <= 0) return null;
			// The list is sized to the count and filled in stream order. The caller owns the
			// returned list and may modify it freely.
			var list = new List<VisitRecord>(count);
			for(int i=0; i<count; i++)
			{
				list.Add(Read_VisitRecord(s));
			}
			return list;
		}
	}
}
